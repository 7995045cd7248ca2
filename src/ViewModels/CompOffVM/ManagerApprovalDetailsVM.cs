/*
 * Backs the manager's detail screen for one comp-off request and the approve or reject action on
 * it. The constructor first checks the network. When online, it starts the background image load,
 * fills the header from the summary it was given, and fetches the full details by request id.
 * Those steps finish after the constructor returns, so the screen sees results only through
 * property change events. ApproveOrRejectCompOff is a separate call that posts the decision and
 * fills the result popup fields.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels.CompOffVM
{
    public class ManagerApprovalDetailsVM:BaseViewModel
    {
        /// <summary>
        /// Key for this screen's background image, used for the image lookups and as the secure
        /// storage key in GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "20";
        /// <summary>
        /// Starts true so the busy indicator shows from construction until the offline path, the
        /// details fetch or its catch clears it.
        /// </summary>
        bool _isOperationProgress = true;
        public bool IsOperationProgress
        {
            get { return _isOperationProgress; }
            set
            {
                // Like every setter here, it raises PropertyChanged only when the value really
                // changes.
                if (_isOperationProgress != value)
                {
                    _isOperationProgress = value;
                    OnPropertyChanged("IsOperationProgress");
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
        private string _userphoto;
        public string UserPhoto
        {
            get
            {
                return _userphoto;
            }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        private string _username;
        public string UserName
        {
            get
            {
                return _username;
            }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    this.OnPropertyChanged("UserName");
                }
            }
        }
        private string _userid;
        public string UserId
        {
            get
            {
                return _userid;
            }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    this.OnPropertyChanged("UserId");
                }
            }
        }
        private string _errormessage;
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        private bool _isNoData;
        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                if (_isNoData != value)
                {
                    _isNoData = value;
                    OnPropertyChanged(nameof(IsNoData));
                }
            }
        }
        private bool _isApprovalPopup;
        public bool IsApprovalPopup
        {
            get { return _isApprovalPopup; }
            set
            {
                if (_isApprovalPopup != value)
                {
                    _isApprovalPopup = value;
                    OnPropertyChanged("IsApprovalPopup");
                }
            }
        }
        /// <summary>
        /// Shown until ApproveOrRejectCompOff sets "Success" or "Error" from a response that has a
        /// body.
        /// </summary>
        string _popupViewHeader = "Warning!";
        public string PopupViewHeader
        {
            get { return _popupViewHeader; }
            set
            {
                if (_popupViewHeader != value)
                {
                    _popupViewHeader = value;
                    OnPropertyChanged("PopupViewHeader");
                }
            }
        }
        private string _approvalResponseMsg;
        public string ApprovalResponseMsg
        {
            get { return _approvalResponseMsg; }
            set
            {
                if (_approvalResponseMsg != value)
                {
                    _approvalResponseMsg = value;
                    OnPropertyChanged("ApprovalResponseMsg");
                }
            }
        }
        bool _btnCancel;
        public bool BtnCancel
        {
            get { return _btnCancel; }
            set
            {
                if (_btnCancel != value)
                {
                    _btnCancel = value;
                    OnPropertyChanged("BtnCancel");
                }
            }
        }
        bool _isStatusSuccess;
        public bool IsStatusSuccess
        {
            get { return _isStatusSuccess; }
            set
            {
                if (_isStatusSuccess != value)
                {
                    _isStatusSuccess = value;
                    OnPropertyChanged("IsStatusSuccess");
                }
            }
        }
        bool _popupIndicator;
        public bool PopupIndicator
        {
            get { return _popupIndicator; }
            set
            {
                if (_popupIndicator != value)
                {
                    _popupIndicator = value;
                    OnPropertyChanged("PopupIndicator");
                }

            }
        }
        bool _popupImage;
        public bool PopupImage
        {
            get { return _popupImage; }
            set
            {
                if (_popupImage != value)
                {
                    _popupImage = value;
                    OnPropertyChanged("PopupImage");
                }

            }
        }
        /// <summary>
        /// Defaults to the success image; an error response swaps in the rejected image.
        /// </summary>
        string _popupImageSource = "approvedImg.png";
        public string PopupImageSource
        {
            get { return _popupImageSource; }
            set
            {
                if (_popupImageSource != value)
                {
                    _popupImageSource = value;
                    OnPropertyChanged("PopupImageSource");
                }

            }
        }
        private CompoffApproverDetails _compOffDetails;
        public CompoffApproverDetails CompOffDetails
        {
            get
            {
                return _compOffDetails;
            }
            set
            {
                if (_compOffDetails != value)
                {
                    _compOffDetails = value;
                    OnPropertyChanged("CompOffDetails");
                }
            }
        }
        /// <summary>
        /// NetWorkChecking is async void and not awaited, so the constructor returns once it
        /// reaches its first await, and the details arrive later.
        /// </summary>
        public ManagerApprovalDetailsVM(ApprovalCompOffHistory compOffReqDetails)
        {
            NetWorkChecking(compOffReqDetails);
        }
        public async void NetWorkChecking(ApprovalCompOffHistory compOffReqEmpDetails)
        {
            bool network = DependencyService.Get<IDeviceState>().isNetworkReachable(false);
            if (network == false)
            {
                // Offline, nothing is loaded. The no-data message takes over the screen, and the
                // busy flag is cleared here because no fetch will clear it.
                NoInternet = true;
                ErrorMessage = "No Internet available";
                IsNoData = true;
                IsOperationProgress = false;
            }
            else
            {
                IsOperationProgress = true;
                NoInternet = false;
                // SetImages is async void and runs alongside the header binding and the fetch, so
                // the background can change before or after the details appear.
                SetImages();
                UIBindingData(compOffReqEmpDetails);
                await GetApprovalDetails(compOffReqEmpDetails.compOffReqId);
            }
        }
        /// <summary>
        /// Builds initials into UserPhoto from the display name. "Alpha Beta" gives "AB", and
        /// "Alpha Beta Gamma" still gives "AB" because only the first two words count. "Alpha"
        /// gives "A".
        /// </summary>
        public void UIBindingData(ApprovalCompOffHistory compDetails)
        {
            try
            {
                // A leading or doubled space leaves an empty word, so taking its first character
                // throws; the catch logs it, and UserName and UserId stay unset. A null or empty
                // name ends the same way.
                if (compDetails.displayName.Contains(" "))
                {
                    var Photo = compDetails.displayName.Split(' ');
                    string first = Photo[0];
                    string last = Photo[1];
                    UserPhoto = first[0].ToString() + last[0].ToString();
                }
                else
                {
                    UserPhoto = compDetails.displayName[0].ToString();
                }
                UserName = compDetails.displayName;
                UserId = compDetails.empId;
            }
            catch (Exception exUI)
            {
                Config.WriteLogInfo("CompOffApprovalDetails", exUI.Message, "", "",
                 "CompoffApprovalDetailsUI_Binding", "");
            }
        }
        /// <summary>
        /// Fetches the manager's view of one request and shapes its first entry for display. For id
        /// "123" the query is "?compOffReqId=123&amp;invoker=M"; the id is appended as given,
        /// without URL encoding.
        /// </summary>
        public async Task GetApprovalDetails(string compOffReqID)
        {
            try
            {
                var url = Config.CompOffApprovalDetails;
                string query = "?compOffReqId=" + compOffReqID + "&invoker=M";
                StringBuilder headerInfo = new StringBuilder();
                ApproverCompOffDetailsRespInfo approverDetails = await ServiceProvider.GetHttpService().GetAsync<ApproverCompOffDetailsRespInfo>
                    (query, url, headerInfo);
                // The list has to be present and non-empty to count as data, and any entries past
                // the first are ignored.
                if (approverDetails != null && approverDetails.approverCompOffDetailsResp != null && approverDetails.approverCompOffDetailsResp.compOffDetails != null && approverDetails.approverCompOffDetailsResp.compOffDetails.Any())
                {
                    // The three dates are rewritten in place to day/month/year text before
                    // binding. An empty expiry reads "No expiry", and an empty request or apply
                    // date reads "Nill". The text is parsed with the current culture; a value it
                    // can't parse throws into the catch, so CompOffDetails stays unset.
                    approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().expDate = string.IsNullOrEmpty(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().expDate) ? "No expiry" : Convert.ToDateTime(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().expDate).ToString("dd/MM/yyyy");
                    approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().reqDate = string.IsNullOrEmpty(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().reqDate) ? "Nill" : Convert.ToDateTime(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().reqDate).ToString("dd/MM/yyyy");
                    approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().applyDate = string.IsNullOrEmpty(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().applyDate) ? "Nill" : Convert.ToDateTime(approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault().applyDate).ToString("dd/MM/yyyy");
                    CompOffDetails = approverDetails.approverCompOffDetailsResp.compOffDetails.FirstOrDefault();
                    IsNoData = false;
                }
                else
                {
                    IsNoData = true;
                    // When there is a response but no inner body, reading its message throws and
                    // the catch runs instead. A null or empty list shows the service's own
                    // message.
                    if (approverDetails == null)
                        ErrorMessage = "Service Error";
                    else
                        ErrorMessage = approverDetails.approverCompOffDetailsResp.message;
                }
                // Cleared on every path that doesn't throw, after the data or the error text is in
                // place.
                IsOperationProgress = false;
            }
            catch(Exception ex)
            {
                // The catch only clears the busy flag, so IsNoData and ErrorMessage keep whatever
                // they held before.
                IsOperationProgress = false;

                Config.WriteLogInfo("CompOffApprovalDetails", ex.Message, "", "",
                    "CompoffApprovalDetails_Binding", "");
            }
        }
        /// <summary>
        /// Posts the serialised approve or reject request and turns the reply into popup state. A
        /// success status shows the approved image, marks success, and calls the ticket count
        /// service's pending update for the comp-off category with 1. Any other status shows the
        /// rejected image with the service's message.
        /// </summary>
        public async Task ApproveOrRejectCompOff(CompOffApprovalReqResponse compOffApproval)
        {
            try
            {
                var url = Config.PostCompOffManagerApproval;
                StringBuilder headerInfo = new StringBuilder();
                CompOffApprovalResInfo resInfo = await ServiceProvider.GetHttpService().PostAsync<CompOffApprovalResInfo>
                    (System.Net.Http.HttpMethod.Post, Common.Serialise(compOffApproval), url, headerInfo);
                if (resInfo != null && resInfo.compOffApprovalRes != null)
                {
                    // The status is compared after lowering its case, so "Success" and "SUCCESS"
                    // both match. A null status throws into the catch, which only logs, so the
                    // popup fields and PopupIndicator stay as they were.
                    if (resInfo.compOffApprovalRes.status.ToLower() == "success")
                    {
                        PopupViewHeader = "Success";
                        PopupImageSource = "approvedImg.png";
                        PopupImage = true;
                        ApprovalResponseMsg = resInfo.compOffApprovalRes.message;
                        IsStatusSuccess = true;
                        BtnCancel = true;
                        DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Comoff, 1);

                    }
                    else
                    {
                        PopupViewHeader = "Error";
                        PopupImageSource = "rejectedImg.png";
                        PopupImage = true;
                        ApprovalResponseMsg = resInfo.compOffApprovalRes.message;
                        BtnCancel = true;
                        IsStatusSuccess = false;
                    }
                }
                else
                    ApprovalResponseMsg = "No data available";
                // Runs after either reply branch, but not when the call throws.
                PopupIndicator = false;
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo("CompOffApprovalDetails", ex.Message, "", "",
                     "CompoffApprovalReject_Binding", "");

            }
        }
        /// <summary>
        /// Shows the locally stored background at once, then asks for the screen's image again and
        /// replaces it when a path comes back. Any failure is swallowed, which leaves whatever
        /// background was already set.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string ImagePath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!String.IsNullOrEmpty(ImagePath))
                {
                    // Only fills an empty background, so a value already on screen isn't swapped
                    // for the local copy.
                    if (Background == null)
                        Background = ImageSource.FromFile(ImagePath);
                }

                // Awaited before the fetch, so the two image calls never overlap.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string path = await GetBackgroundImage(ScreenID_for_bg);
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
        /// Asks GetImageTask for the screen's image, passing the value kept in secure storage under
        /// the screen id and the size text "320X". A missing key counts as an empty value, and only
        /// then is the page-wide OperationInProgress flag raised. An exception returns
        /// App.BgAppReport() instead, and the finally block clears the flag on every path.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            bool running = false;
            try
            {
                string checkstorage = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (checkstorage == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                string photo = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, checkstorage, "320X");
                if (running)
                {
                    OperationInProgress = false;
                }
                return photo;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
            }

        }
    }
}
