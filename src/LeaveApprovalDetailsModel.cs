/*
 * Backs the detail view of one pending leave request held in Leave. The approver's Comments and
 * Action go into the request that GetLeaveApproval builds, and SetLeaveApproval serialises and
 * posts it to the leave approval service. FormatResult turns the reply into a Result string and,
 * on success, updates the pending ticket count. GetAttachmentStream fetches a named attachment
 * through its own endpoint, and InitialiseViewModel loads the same screen 9 background that the
 * list screen uses. Failures from the HTTP service surface through ErrorMessage and Result.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using JalveTo.Tasks;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalveTo.Services;
using JalveTo.Models;
using System.Text;
using System.Net.Http;


namespace JalveTo
{
    public class LeaveApprovalDetailsModel : BaseViewModel
    {
        /// <summary>
        /// Same screen id as LeaveAppViewModel, so this screen reads and refreshes the same stored
        /// background and eTag.
        /// </summary>
        public const string ScreenID_for_bg = "9";

        public string Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        private bool _imageoperations;
        /// <summary>
        /// Action defaults to approve and is sent as the request status. FormatResult treats
        /// exactly "APP" as approval and any other value as rejection.
        /// </summary>
        private string _action = "APP";
        private string _comments = "";

        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }

        private string _errormessage;
        public string ErrorMessage
        {
            get { return _errormessage; }

            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }
        private ImageSource _background;
        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        private LeavePendingRequest _leave = new LeavePendingRequest();
        public LeavePendingRequest Leave
        {
            get => _leave;
            set
            {
                if (_leave != value)
                {
                    _leave = value;
                    OnPropertyChanged("Leave");
                }
            }
        }

        public LeaveApprovalDetailsModel()
        {
        }

        /// <summary>
        /// SetImages is started without being awaited, so this method returns before the background
        /// has loaded.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();

        }

        /// <summary>
        /// Uses the same two-step load as the list screen. The stored local image is shown if
        /// nothing is set yet, then a newer copy from the image service replaces it when a
        /// non-empty path comes back. An exception leaves the current background in place.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string storelocation = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(storelocation) && Background == null)
                {
                    Background = ImageSource.FromFile(storelocation);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var path = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(path))
                {
                    Background = ImageSource.FromFile(path);
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Builds one request from three sources: the fields the approval service needs from Leave,
        /// the current user as supervisor, and the typed Comments and Action. Numeric fields are
        /// sent as strings, so transactionnbr 42 becomes "42". Returns null if building throws, for
        /// example when Leave is null.
        /// </summary>
        public LeaveApprovalObject GetLeaveApproval()
        {
            try
            {
                LeaveApprovalObject eaObject = new LeaveApprovalObject
                {
                    absenceprocessrequest = new Absenceprocessrequest()
                    {
                        supervisorid = User.Id,
                        employeeid = Leave.emplid,
                        begindate = Leave.BEGIN_DATE_ToService,
                        enddate = Leave.END_DATE_ToService,
                        emplrcd = Leave.emplrcd.ToString(),
                        pintakenum = Leave.pintakenum.ToString(),
                        transactionnbr = Leave.transactionnbr.ToString(),
                        comments = Comments,
                        status = Action,
                        consumer = "JalveTo"
                    }
                };

                return eaObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the attachment endpoint for a file by name under module "EA". A typed File reply
        /// returns its Attachment. Otherwise the HTTP service's message is copied into both
        /// ErrorMessage and Result, and null is returned.
        /// </summary>
        public async Task<Attachment> GetAttachmentStream(string filename)
        {
            var endpoint = Config.GetAttachment;
            StringBuilder message = new StringBuilder();
            CFile Cfile = new CFile();
            Cfile.File = new CAttachment()
            {
                FileName = filename,
                Module = "EA",
            };
            var content = Common.Serialise(Cfile);
            var attachmentResponse = await ServiceProvider.GetHttpService().PostAsync<File>(HttpMethod.Post, content, endpoint, message, true, true);

            if (attachmentResponse != null && attachmentResponse.GetType() == typeof(File))
            {
                return attachmentResponse.Attachment;
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }
            return null;
        }
        /// <summary>
        /// Posts the serialised approval object to the same URL that LeaveAppViewModel reads the
        /// pending list from. On a typed reply, Result first takes the server's message and
        /// FormatResult then replaces it; on failure, Result mirrors ErrorMessage.
        /// OperationInProgress is cleared only after the reply has been handled.
        /// </summary>
        public async Task SetLeaveApproval()
        {
            OperationInProgress = true;
            var endpoint = Config.getLeaveApprovalListUrl;
            StringBuilder message = new StringBuilder();
            LeaveResponse approvalResponse = await ServiceProvider.GetHttpService().PostAsync<LeaveResponse>(HttpMethod.Post, Common.Serialise(GetLeaveApproval()), endpoint, message, true, true);
            if (approvalResponse != null && approvalResponse.GetType() == typeof(LeaveResponse))
            {
                Result = approvalResponse.hrmsresponse.message;
                FormatResult(approvalResponse);
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }
            OperationInProgress = false;
        }

        /// <summary>
        /// Sets App.IsFirstTime on every reply, successful or not. A successful reply reports
        /// approval or rejection according to Action and passes one leave approval item to the
        /// ticket count service. A failed reply names the employee and transaction: namedisplay X
        /// and transactionnbr 42 give "X's request for 42 has failed".
        /// </summary>
        private void FormatResult(LeaveResponse leaveresult)
        {
            App.IsFirstTime = true;
            if (leaveresult.hrmsresponse.success == true)
            {

                if (Action == "APP")
                {
                    Result = "Leave request has been approved sucessfully ";
                }
                else
                {
                    Result = "Leave request has been rejected";
                }
                DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.LeaveApproval, 1);
            }
            else
            {
                Result = Leave.namedisplay + "'s" + " request for " + Leave.transactionnbr.ToString() + " has failed";
            }
        }
        /// <summary>
        /// Passes the image service the eTag stored under the screen id, or an empty string if none
        /// is stored. On an exception it returns App.BgAppReportDetails rather than the list
        /// screen's fallback.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string eTag = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ?
                         Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, eTag, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReportDetails();
            }
        }
        private string status;
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private string _result;
        /// <summary>
        /// Holds the outcome text of the approval and attachment calls. Within SetLeaveApproval it
        /// is written twice, and the last write is the one kept.
        /// </summary>
        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }

    }

}
