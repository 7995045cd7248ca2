/*
 * Backs the detail screen for one purchase request. The caller sets PRRequests, Action and
 * Comments, and this class turns them into an approve or deny call and a readable outcome message.
 * SetPRApproval sends the body from GetPRApproval, then FormatResult writes Result and updates the
 * pending ticket count; on a failed call, Result carries the service's error text instead.
 * GetAttachmentStream fetches a named attachment for the PR module. InitialiseViewModel only
 * starts the background image load, which raises ImageOperationInProgress while an untagged
 * download runs.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Plugin.SecureStorage;

namespace JalveTo
{
public class PurchaseRequestDetailViewModel : BaseViewModel
    {

        /// <summary>
        /// Key for this screen's background in the local image store and in secure storage.
        /// </summary>
        public const string ScreenID_for_bg = "6";

        /// <summary>
        /// Chooses the flags set in GetPRApproval and the wording in FormatResult. "APR" approves
        /// and "DNY" denies.
        /// </summary>
        private string _action = "APR";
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
        private string _comments = "";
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
        private string _result;
        public string Result
        {
            get
            {
                return _result;
            }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        /// <summary>
        /// Starts as an empty object so ListHeight, TOTAL_AMT and the bindings have something to
        /// read before the caller assigns the real request.
        /// </summary>
        private PurchaseRequestOutput _prRequest=new PurchaseRequestOutput();
        public PurchaseRequestOutput PRRequests
        {
            get { return _prRequest; }
            set
            {
                if (_prRequest != value)
                {
                    _prRequest = value;
                    OnPropertyChanged("PRRequests");
                    // ListHeight is computed from this object, so its change is announced here as
                    // well.
                    OnPropertyChanged("ListHeight");
                }
            }
        }
        /// <summary>
        /// Allows a fixed 57 units per line item, or 0 when there is no request or no line list.
        /// For example, 3 lines give 171.
        /// </summary>
        public int ListHeight
        {
            get
            {
                if (PRRequests == null)
                    return 0;
                if (PRRequests.purchaseReq_line == null)
                    return 0;

                return PRRequests.purchaseReq_line.Count * 57;

            }
        }
        /// <summary>
        /// Currency code, two spaces, then the total. For example, "USD" and 120 give "USD  120".
        /// </summary>
        public string TOTAL_AMT
        {
            get { return PRRequests.CURRENCY_CD + "  " + PRRequests.REQ_TOTAL.ToString(); }
        }

        /// <summary>
        /// Returns at once, because SetImages is async void and is not awaited. The background may
        /// therefore arrive after the screen is shown.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();
        }
        /// <summary>
        /// The cached local file is used only while Background is still null; the remote image then
        /// replaces it when a path comes back. Failures are logged rather than thrown, since no
        /// caller can await this method.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(image))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(image);
                    }
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string image2 = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(image2))
                {
                    Background = ImageSource.FromFile(image2);
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SetImages", e.Message, "", "",
"PurchaseRequestDetailViewModel", "");
            }
        }
        /// <summary>
        /// Loads the stored e-tag for the screen, if any. With no tag, ImageOperationInProgress is
        /// raised until GetImage returns; with a tag, the flag is left alone. On an exception, the
        /// flag is cleared, the error logged and the App.BgAppReportDetails path returned. The
        /// finally block also clears OperationInProgress on every path.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                string scale = Config.Scale;
                string e_tag = string.Empty;

                if (CrossSecureStorage.Current.HasKey(screenid))
                {
                    e_tag = CrossSecureStorage.Current.GetValue(screenid);
                }

                if (e_tag == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                string result = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, e_tag, scale);

                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return result;
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("GetBackgroundImage", e.Message, "", "",
"PurchaseRequestDetailViewModel", "");
                ImageOperationInProgress = false;
                return App.BgAppReportDetails();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        /// <summary>
        /// Wraps the file name in a CAttachment tagged with module "PR" and posts it to
        /// Config.GetAttachment. A typed reply yields its Attachment; otherwise the service message
        /// goes to both ErrorMessage and Result and null is returned. Exceptions from the HTTP call
        /// are not caught here and reach the caller.
        /// </summary>
        public async Task<Attachment> GetAttachmentStream(string filename)
        {

            string request_url = Config.GetAttachment;
            StringBuilder message = new StringBuilder();
            CAttachment ExtrRef = new CAttachment() { FileName = filename, Module = "PR" };
            CFile file = new CFile() { File = ExtrRef };
            File c = await ServiceProvider.GetHttpService().PostAsync<File>(HttpMethod.Post, Common.Serialise(file),
                request_url, message, true, true);

            if (c != null && c.GetType() == typeof(File))
            {
                return c.Attachment;
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
                return null;
            }
        }
        /// <summary>
        /// Sends the GetPRApproval body with HttpMethod.Delete to Config.GetPurchaseRequestList
        /// while OperationInProgress is raised. A typed reply goes to FormatResult whatever its
        /// Success value; otherwise ErrorMessage and Result both get the service message.
        /// Exceptions are not caught here.
        /// </summary>
        public async Task SetPRApproval()
        {
            OperationInProgress = true;

            string request_url = Config.GetPurchaseRequestList;
            StringBuilder message = new StringBuilder();
            PurchaseRequestResult c = await
                ServiceProvider.GetHttpService().PostAsync<PurchaseRequestResult>(HttpMethod.Delete, Common.Serialise(GetPRApproval())
                , request_url, message, true, true);
            if (c != null && c.GetType() == typeof(PurchaseRequestResult))
            {
                FormatResult(c);
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }
            OperationInProgress = false;
        }
        /// <summary>
        /// Sets App.IsFirstTime on every outcome. On success with Action "APR", NAME_DISPLAY "Sam"
        /// and REQ_TOTAL 250 give "Sam's Claim for 250 is approved"; any other Action reads "is
        /// rejected". Only a successful result calls UpdatePendingTickets for the purchase request
        /// category with 1.
        /// </summary>
        private void FormatResult(PurchaseRequestResult PRresult)
        {
            App.IsFirstTime = true;
            if (PRresult.Success)
            {
                if (Action == "APR")
                {
                    Result = PRRequests.NAME_DISPLAY + "'s Claim for " +PRRequests.REQ_TOTAL.ToString()+" is approved";
                }
                else
                {
                    Result = PRRequests.NAME_DISPLAY + "'s Claim for " + PRRequests.REQ_TOTAL.ToString() + " is rejected";
                }
                DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.PurchaseRequest, 1);

            }
            else
            {

                Result = PRRequests.NAME_DISPLAY + "'s Claim for " + PRRequests.REQ_TOTAL.ToString() + " has failed";
            }

        }

        /// <summary>
        /// Copies the request id, business unit, user id and Comments into the PR body. "APR" sets
        /// Approval_Pb to "y" and clears Deny_Pb, "DNY" does the reverse, and any other Action
        /// leaves both unset. If building throws, for instance when PRRequests is null, the error
        /// is logged and null is returned.
        /// </summary>
        public PRApproval GetPRApproval()
        {
            try
            {
                PRApproval input = new PRApproval();

                input.PR = new PR()
                {
                    Reqid = PRRequests.REQ_ID,
                    uid = Config.UserId,
                    BU = PRRequests.BUSINESS_UNIT,
                    comments = Comments,
                };
                switch (Action)
                {
                    case "APR":
                        {
                            input.PR.Approval_Pb = "y";
                            input.PR.Deny_Pb = "";
                            break;
                        }
                    case "DNY":
                        {
                            input.PR.Approval_Pb = "";
                            input.PR.Deny_Pb = "y";
                            break;
                        }
                }
                return input;
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("GetPRApproval", e.Message, "", "",
"PurchaseRequestDetailViewModel", "");
                return null;
            }
        }
    }
}
