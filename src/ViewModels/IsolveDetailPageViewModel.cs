/*
 * Backs the detail page of a single approval request. It holds the selected request, the chosen
 * Action and the user's Comments. SetIsolveApproval builds the request body with
 * GetIsolveApproval, posts it, and turns the reply into Result text with FormatResult. On success
 * it updates the pending-ticket count, gets the time from the server, and adds a record to a JSON
 * list kept in secure storage under "islovesubmitlist". SetImages shows a locally stored
 * background first and replaces it with a downloaded one when a path comes back.
 * OperationInProgress, inherited from BaseViewModel, marks the request and time calls as busy.
 */
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class IsolveDetailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// This screen id is the key for the local image lookup and also the secure-storage key
        /// that holds the last stored image path.
        /// </summary>
        public const string ScreenID_for_bg = "6";

        #region [Fields]

        private string _result;
        /// <summary>
        /// Starts as an empty string, so the approval body sends "" rather than null when the user
        /// types no comment.
        /// </summary>
        private string _comments = "";
        private string _action;

        private bool _imageoperations;
        private string _errormessage;
        private ImageSource _background;
        /// <summary>
        /// Both objects are created up front, so bindings and GetIsolveApproval read fields of an
        /// existing object before a request is assigned.
        /// </summary>
        private Results _IsolveRequests = new Results();
        private Sysapproval _Sysapproval = new Sysapproval();
        #endregion


        #region [Properties]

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
        public Sysapproval sysapproval
        {
            get { return _Sysapproval; }
            set
            {
                if (_Sysapproval != value)
                {
                    _Sysapproval = value;
                    OnPropertyChanged("sysapproval");
                }
            }
        }

        public Results IsolveRequests
        {
            get { return _IsolveRequests; }
            set
            {
                if (_IsolveRequests != value)
                {
                    _IsolveRequests = value;
                    OnPropertyChanged("IsolveRequests");
                }
            }
        }
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }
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
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        #endregion

        #region [IsolveDetailPage Constructor]
        public void IsolveDetailPage()
        {

        }

        public async void InitialiseViewModel()
        {
        }
        #endregion


        /// <summary>
        /// There are three steps: show the local image only if no background is set yet, check the
        /// stored images for inconsistency, then let a non-empty downloaded path replace the
        /// background. Any exception ends the method quietly and keeps whatever background is
        /// already shown.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                //set local background
                string imgpath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(imgpath) && Background == null)
                {
                    Background = ImageSource.FromFile(imgpath);
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string webimgpath = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(webimgpath))
                {
                    Background = ImageSource.FromFile(webimgpath);
                }
            }
            catch (Exception)
            {
                return;
            }

        }
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // The previous path is read under the screen id key, or "" when absent, and is
                // passed along with app id, version and scale.
                string oldimgpath = (CrossSecureStorage.Current.HasKey(screenid)) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, oldimgpath, Config.Scale);
            }
            catch
            {
                // Any failure in the download falls back to the app's default background path.
                return App.BgAppReportDetails();
            }
        }



        /// <summary>
        /// Maps the view model into the request body: document_id_number becomes sysapproval,
        /// u_approver_id becomes approverid, the profile email becomes approveremail, Action
        /// becomes state, and Comments are added. If building throws, the error is logged and null
        /// is returned.
        /// </summary>
        public IsolveApproval GetIsolveApproval()
        {
            try
            {
                return new IsolveApproval
                {
                    isolveprocess = new isolveprocess
                    {
                        consumer = "JalveTo",
                        request = new request
                        {
                            sysapproval = IsolveRequests.document_id_number,
                            approverid = IsolveRequests.u_approver_id,
                            approveremail = Models.EmpProfile.MyProfile.email,
                            state = Action,
                            comments = Comments
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("iSloveDetailPageViewModel", ex.Message, "", "", "iSolveDetailPage", "");
                return null;
            }
        }





        public async Task SetIsolveApproval()
        {
            OperationInProgress = true;
            string isolveapproveURL = Config.SetIsolveApproval;
            StringBuilder message = new StringBuilder();
            // The body is serialised with Common.Serialise, and the message builder collects any
            // error text that the HTTP service reports.
            IsolveResult result = await ServiceProvider.GetHttpService().PostAsync<IsolveResult>(HttpMethod.Post, Common.Serialise(GetIsolveApproval()), isolveapproveURL, message, true, true);
            // A null or wrongly typed reply takes the else branch, which shows the collected error
            // text as Result.
            if (result != null && result.GetType() == typeof(IsolveResult))
            {
                // Result is set before the success check, so the user sees a message whether the
                // server accepted the request or refused it.
                FormatResult(result);
                if (result.response != null && result.response.Success == true)
                {
                    // Reports one processed ticket in the iSlove category to the ticket count
                    // service.
                    DependencyService.Get<ITicketCountService>()
                                    .UpdatePendingTickets(ApprovalCategory.iSlove, 1);
                    // The submission is stamped with server time, or with device time if that call
                    // fails.
                    DateTime curr_time = await GetCurrentLocalTime();
                    var approverequest = new iSloveRequestApprovalTemp
                    {
                        RequestId = GetIsolveApproval().isolveprocess.request.sysapproval,
                        SubmitedDate = curr_time.ToLocalTime()
                    };
                    // Adds this submission to the persisted list of approved or rejected requests.
                    GetCacheIsloveList(curr_time, approverequest);
                }
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }
            OperationInProgress = false;
        }
        #region [ISlove Detail Approve/Reject]
        private ObservableCollection<iSloveRequestApprovalTemp> _iSloveApproveRejectTempList = new ObservableCollection<iSloveRequestApprovalTemp>();
        public ObservableCollection<iSloveRequestApprovalTemp> ISloveApproveRejectTempList
        {
            get
            {
                return _iSloveApproveRejectTempList;
            }

            set
            {
                if (_iSloveApproveRejectTempList != value)
                {
                    _iSloveApproveRejectTempList = value;
                    OnPropertyChanged(nameof(ISloveApproveRejectTempList));
                }
            }
        }
        /// <summary>
        /// Handles three cases. If the key holds non-empty JSON, the in-memory list is replaced by
        /// the stored one; a given obj is then added and the list is saved again, so two stored
        /// entries plus obj saves three. If the key holds an empty value, the in-memory list is
        /// returned unchanged. If there is no key, obj is added to the in-memory list and saved,
        /// which creates the key. Errors are logged and the current list is returned.
        /// </summary>
        private ObservableCollection<iSloveRequestApprovalTemp> GetCacheIsloveList(DateTime saveTime, iSloveRequestApprovalTemp obj = null)
        {
            try
            {
                if (CrossSecureStorage.Current.HasKey("islovesubmitlist"))
                {
                    string alreadySavedItems = CrossSecureStorage.Current.GetValue("islovesubmitlist");
                    if (!string.IsNullOrEmpty(alreadySavedItems))
                    {
                        ISloveApproveRejectTempList = JsonConvert.DeserializeObject<ObservableCollection<iSloveRequestApprovalTemp>>(alreadySavedItems);
                        if (obj != null)
                        {
                            // The old value is deleted before SetValue writes the grown list back.
                            CrossSecureStorage.Current.DeleteKey("islovesubmitlist");
                            ISloveApproveRejectTempList.Add(obj);
                            var val = JsonConvert.SerializeObject(ISloveApproveRejectTempList);
                            CrossSecureStorage.Current.SetValue("islovesubmitlist", val);
                            return ISloveApproveRejectTempList;
                        }
                    }
                    return ISloveApproveRejectTempList;
                }
                else
                {
                    ISloveApproveRejectTempList.Add(obj);
                    var val = JsonConvert.SerializeObject(ISloveApproveRejectTempList);
                    CrossSecureStorage.Current.SetValue("islovesubmitlist", val);
                    return ISloveApproveRejectTempList;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("iSloveDetailPageViewModel", ex.Message, "", "", "iSolveDetailPage", "");
                return ISloveApproveRejectTempList;
            }
        }

        /// <summary>
        /// Gets the current time from the server with an empty query string. On an exception it
        /// logs and returns the device's local time. The finally block clears OperationInProgress
        /// on both paths.
        /// </summary>
        public async Task<DateTime> GetCurrentLocalTime()
        {
            try
            {
                OperationInProgress = true;
                var URIcurrrtime = Config.GetCurrentLocalTime;
                string queryString = "";
                StringBuilder errors = new StringBuilder();
                return await ServiceProvider.GetHttpService().GetAsync<DateTime>(queryString, URIcurrrtime, errors);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("iSloveDetailPageViewModel", ex.Message, "", "", "iSolveDetailPage", "");
                return DateTime.UtcNow.ToLocalTime();
            }
            finally
            {
                OperationInProgress = false;
            }
        }


        /// <summary>
        /// A successful reply with Action "approve" or "reject" gives a confirmation with the
        /// creator and document id. A successful reply with any other Action leaves Result
        /// unchanged. A null result, a null response or an unsuccessful reply gives the failure
        /// text, e.g. "X's Claim for D1 Failed".
        /// </summary>
        private void FormatResult(IsolveResult isolveResult)
        {
            if (isolveResult != null)
            {
                if (isolveResult.response != null)
                {

                    if (isolveResult.response.Success == true)
                    {

                        // The comparison is case-sensitive and exact, so "Approve" matches neither
                        // branch.
                        if (Action == "approve")
                        {
                            Result = "Your approval has been registered and the records will be updated in the next couple of mins\n" +
                                "Created By :" + IsolveRequests.sys_created_by + "\n" +
                                "Document ID:" + IsolveRequests.document_id_number;
                        }
                        else if (Action == "reject")
                        {
                            Result = "Your reject has been registered and the records will be updated in the next couple of mins\n" +
                                "Created By :" + IsolveRequests.sys_created_by + "\n" +
                                "Document ID:" + IsolveRequests.document_id_number;
                        }
                    }
                    else
                    {
                        Result = $"{IsolveRequests.sys_created_by}'s Claim for {IsolveRequests.document_id_number} Failed";
                    }
                }
                else
                {
                    Result = $"{IsolveRequests.sys_created_by}'s Claim for {IsolveRequests.document_id_number} Failed";
                }
            }
            else
            {
                Result = $"{IsolveRequests.sys_created_by}'s Claim for {IsolveRequests.document_id_number} Failed";
            }
        }



        #endregion
        private void Handle_Focused(object sender, FocusEventArgs e)
        {

        }

        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {

        }
    }
}
