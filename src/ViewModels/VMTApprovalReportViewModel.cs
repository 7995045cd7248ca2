/*
 * Drives the visitor-request approval screen: it loads the current user's pending visitor
 * requests, loads the details of one request, and posts an approve or reject decision for it.
 * InitialiseViewModel fills VisitorRequest from GetvmtData and then picks which empty-state flag
 * to show; GetData fills VisitorRequestDetails and the approve/reject flags. SetVMTApproval builds
 * its payload from VisitorRequestDetails, Comments and Requestid, so details must be loaded and
 * those properties set before it runs. Background images come from the local cache first and then
 * from the image service. OperationInProgress is raised and cleared around each network call.
 */
using Plugin.SecureStorage;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.VmtApproval;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Essentials;

using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class VMTApprovalReportViewModel : BaseViewModel
    {
        #region Constructor
        public VMTApprovalReportViewModel()
        {
            // The no-pending image path is copied once at construction, so later changes to
            // CommonSettings are not picked up.
            NoPendingImage = CommonSettings.NoPendingRegImage;
            // The offline flag is set here so the page can show its offline state before any fetch
            // has run.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            // A user with no display name falls back to the directory account name, so UserName is
            // only null when both are null.
            if (UserName == null)
                UserName = User.ADUserName;

            // SetImages is async void, so the constructor returns before the background image is
            // loaded, and the image appears later through property change.
            SetImages();
        }
        /// <summary>
        /// Both the initial load and a refresh go through InitialiseViewModel, so the list and the
        /// empty-state flags are rebuilt the same way each time.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }
        #endregion

        #region Bindind Properties

        /// <summary>
        /// Every setter in this class raises PropertyChanged only when the new value differs, so
        /// assigning the same value again does not refresh bindings.
        /// </summary>
        private ImageSource _userphoto;
        public ImageSource UserPhoto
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
                    OnPropertyChanged(nameof(UserPhoto));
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
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }

        private string _is_lan_needed;
        public string islanneeded
        {
            get { return _is_lan_needed; }
            set
            {
                if (_is_lan_needed != value)
                {
                    _is_lan_needed = value;
                    OnPropertyChanged(nameof(islanneeded));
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
                    OnPropertyChanged(nameof(UserId));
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
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        private int _newrequests;
        public int NewRequests
        {
            get
            {
                return _newrequests;
            }
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged(nameof(NewRequests));
                }
            }
        }
        /// <summary>
        /// This key is used for the cached image lookup, the inconsistency check and as the
        /// secure-storage key for the screen's image version in GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "12";
        private ImageSource _background;
        public ImageSource Background
        {
            get
            {
                return _background;
            }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }
        private int _pendingrequests;
        public int PendingRequests
        {
            get
            {
                return _pendingrequests;
            }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged(nameof(PendingRequests));
                }
            }
        }

        private bool _is_approve;
        public bool is_approve
        {
            get { return _is_approve; }
            set
            {
                if (_is_approve != value)
                {
                    _is_approve = value;
                    OnPropertyChanged(nameof(is_approve));
                }
            }
        }
        private bool _is_reject;
        public bool is_reject
        {
            get { return _is_reject; }
            set
            {
                if (_is_reject != value)
                {
                    _is_reject = value;
                    OnPropertyChanged(nameof(is_reject));
                }
            }
        }
        /// <summary>
        /// The collection starts empty rather than null, and InitialiseViewModel replaces it as a
        /// whole, so bindings see one property change per load.
        /// </summary>
        private ObservableCollection<VisitorRequest> _VisitorRequest = new ObservableCollection<VisitorRequest>();
        public ObservableCollection<VisitorRequest> VisitorRequest
        {
            get
            {
                return _VisitorRequest;
            }
            set
            {
                if (_VisitorRequest != value)
                {
                    _VisitorRequest = value;
                    OnPropertyChanged(nameof(VisitorRequest));
                }
            }

        }
        /// <summary>
        /// The details start as an empty object so that GetVMTApproval and the approval flags can
        /// read fields before a real request has been loaded.
        /// </summary>
        private RequestDetails _VisitorRequestDetails = new RequestDetails();
        public RequestDetails VisitorRequestDetails
        {
            get
            {
                return _VisitorRequestDetails;
            }
            set
            {
                if (_VisitorRequestDetails != value)
                {
                    _VisitorRequestDetails = value;
                    OnPropertyChanged(nameof(VisitorRequestDetails));
                }
            }

        }

        public int SaveQRCode(string qCodeID, byte[] byteImage, int nRequestId, string sLoggedInUID)
        {
            return this.SaveQRCode(qCodeID, byteImage, nRequestId, sLoggedInUID);
        }
        #endregion

        #region For No Pending Registration Page

        private string _NoPendingImage;
        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged(nameof(NoPendingImage));
                }
            }
        }

        /// <summary>
        /// Set only when the fetch returned no requests while the network was reachable and the
        /// error was not a cancellation.
        /// </summary>
        private bool _isCountNull;
        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged(nameof(IsCountNull));
                }
            }
        }

        /// <summary>
        /// Set only when the fetch returned nothing and the error text matches a cancelled task,
        /// and cleared again once any request is returned.
        /// </summary>
        private bool _IsServiceDown;
        public bool IsServiceDown
        {
            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged(nameof(IsServiceDown));
                }
            }
        }
        #endregion

        #region Initialise Properties
        /// <summary>
        /// Async void, so callers cannot await it or see its exceptions; its results reach the page
        /// only through property changes.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();
            // GetvmtData never returns null: on failure it gives an empty collection and leaves
            // the reason in ErrorMessage.
            VisitorRequest = await GetvmtData();
            if (VisitorRequest.Count < 1)
            {
                // The checks run in order: no network wins first, then a cancelled request counts
                // as a service outage, and anything else counts as a plain empty list. For
                // example, an empty list with the network up and ErrorMessage "A task was
                // canceled." sets IsServiceDown, not IsCountNull.
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                }
                else if (ErrorMessage == "A task was canceled.")
                {
                    NoInternet = false;
                    IsServiceDown = true;
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
            else
            {
                // When requests exist, both empty-state flags are cleared; NoInternet is left as
                // it was.
                IsCountNull = false;
                IsServiceDown = false;
            }

        }

        /// <summary>
        /// Loads one request's details for the signed-in user and then sets whether the approve and
        /// reject actions are enabled.
        /// </summary>
        public async void GetData(string reqId)
        {
            SetImages();
            string userid = Config.UserId;
            VisitorRequestDetails = await GetvmtdetailsData(reqId, userid);
            // Approve and reject are switched together: both flags 0 disables both, and a 1 in
            // either flag enables both. Any other pair, such as 2 and 0, leaves the previous
            // values unchanged.
            int isism = VisitorRequestDetails.is_isms;
            int isrefm = VisitorRequestDetails.is_refm;
            if (isism == 0 && isrefm == 0)
            {
                is_approve = false;
                is_reject = false;
            }
            else if (isism == 1 && isrefm == 1)
            {
                is_approve = true;
                is_reject = true;
            }
            else if (isism == 1 || isrefm == 1)
            {
                is_approve = true;
                is_reject = true;
            }
        }

        /// <summary>
        /// Posts the decision to the approval endpoint; approvalstatus must be "Approve" or
        /// "Reject", as GetVMTApproval returns null for any other value.
        /// </summary>
        public async Task SetVMTApproval(string approvalstatus)
        {
            // The app-wide flag is set before the post and is not reset here, whatever the
            // outcome.
            App.IsVmtApprove = true;
            OperationInProgress = true;
            string approvalurl = Config.GetvmtApprovalUrl;
            StringBuilder message = new StringBuilder();
            // The same approval URL is used here with POST and in GetvmtData with GET; any error
            // text from the HTTP service is collected in message.
            var result_approval = await ServiceProvider.GetHttpService().PostAsync<VMTResponse>(HttpMethod.Post, Common.Serialise(GetVMTApproval(approvalstatus)), approvalurl, message, true, true);
            // A null or differently typed response counts as failure, and the text collected by
            // the HTTP service becomes ErrorMessage.
            if (result_approval != null && result_approval.GetType() == typeof(VMTResponse))
            {
                GetResult(result_approval.vmtApprovalResponse);
            }
            else
            {
                ErrorMessage = message.ToString();
            }
            // Cleared only after the post and the result handling have both finished.
            OperationInProgress = false;
        }

        private string _NAME1;
        public string NAME1
        {
            get
            {
                return _NAME1;
            }
            set
            {
                if (_NAME1 != value)
                {
                    _NAME1 = value;
                    OnPropertyChanged(nameof(NAME1));
                }
            }
        }

        private string _approverId;
        public string ApproverId
        {
            get
            {
                return _approverId;
            }
            set
            {
                if (_approverId != value)
                {
                    _approverId = value;
                    OnPropertyChanged(nameof(ApproverId));
                }
            }
        }

        private string _approvalStatus;
        public string ApprovalStatus
        {
            get
            {
                return _approvalStatus;
            }
            set
            {
                if (_approvalStatus != value)
                {
                    _approvalStatus = value;
                    OnPropertyChanged(nameof(ApprovalStatus));
                }
            }
        }

        private string _comments;
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged(nameof(Comments));
                }
            }
        }

        private string _requestid;
        public string Requestid
        {
            get
            {
                return _requestid;
            }
            set
            {
                if (_requestid != value)
                {
                    _requestid = value;
                    OnPropertyChanged(nameof(Requestid));
                }
            }
        }
        #endregion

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
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        private string _action;
        public string Action
        {
            get
            {
                return _action;
            }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged(nameof(Action));
                }
            }
        }


        /// <summary>
        /// Turns the server's reply into Result: the server's message on success or failure, or a
        /// fixed text when no reply body came back.
        /// </summary>
        private void GetResult(VmtApprovalResponse VMTresult)
        {
            if (VMTresult != null)
            {
               
                if (VMTresult.success == true)
                {
                      Result = VMTresult.message;
                  
                    // Only a successful decision reports 1 to the ticket count service for the
                    // visitor-request category.
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.VisitorRequest, 1);
                }
                else
                {
                      Result = VMTresult.message;
                    
                }
            }
            else
            {
                  // Reached when the response wrapper parsed but held no approval response.
                  Result = "Approval Failed";
                  
            }
        }

        /// <summary>
        /// Builds the request body from the loaded details. Approve also sends the ISMS and REFM
        /// approval statuses and the escort names. Reject sends empty QR code id and image fields
        /// instead.
        /// </summary>
        public VMTRequest GetVMTApproval(string approvalstatus)
        {
            try
            {
                
                
                // The status is compared exactly and case-sensitively, so "approve" matches
                // neither branch and gives null.
                if (approvalstatus == "Approve")
                {
                    VMTRequest vmtRequest = new VMTRequest
                    {
                        vmtApprovalRequest = new VmtApprovalRequest
                        {
                            approverId = Config.UserId,
                            consumer = "JalveTo",
                            approvalStatus = approvalstatus,
                            comments = Comments,
                            requestId = Requestid,
                            ismsApproval = VisitorRequestDetails.isms_approval_status,
                            refmApproval = VisitorRequestDetails.refm_approval_status
                        },

                        dataForEmail = new VmtEmailData
                        {
                            visitor_first_name = VisitorRequestDetails.visitor_first_name,
                            visit_date_from = VisitorRequestDetails.visit_date_from,
                            visit_date_to = VisitorRequestDetails.visit_date_to,
                            to_meet_person_emp_name = VisitorRequestDetails.to_meet_person_emp_name,
                            account_poc_emp_name1 = VisitorRequestDetails.account_poc_emp_name1,
                            account_poc_approver_emp_id = VisitorRequestDetails.account_poc_emp_id1,
                            facility_desc = VisitorRequestDetails.facility_desc,

                            visitor_address = VisitorRequestDetails.visitor_address,
                            city_name = VisitorRequestDetails.city_name,
                            country_name = VisitorRequestDetails.country_name,
                            postal_code = VisitorRequestDetails.postal_code,
                            phone = VisitorRequestDetails.phone,
                            fax = VisitorRequestDetails.fax,
                            location_map = VisitorRequestDetails.location_map,
                            escorted_by_emp_name1 = VisitorRequestDetails.escorted_by_emp_name1,
                            escorted_by_emp_name2 = VisitorRequestDetails.escorted_by_emp_name2,
                        }

                    };
                    return vmtRequest;
                }
                // Reject sends the same email data as Approve except both escort names.
                if (approvalstatus == "Reject")
                {
                    VMTRequest vmtRequest = new VMTRequest
                    {
                        vmtApprovalRequest = new VmtApprovalRequest
                        {
                            approverId = Config.UserId,
                            consumer = "JalveTo",
                            approvalStatus = approvalstatus,
                            comments = Comments,
                            requestId = Requestid,
                            qrCodeId = "",
                            qrCodeImage = ""
                        },

                        dataForEmail = new VmtEmailData
                        {
                            visitor_first_name = VisitorRequestDetails.visitor_first_name,
                            visit_date_from = VisitorRequestDetails.visit_date_from,
                            visit_date_to = VisitorRequestDetails.visit_date_to,
                            to_meet_person_emp_name = VisitorRequestDetails.to_meet_person_emp_name,
                            account_poc_emp_name1 = VisitorRequestDetails.account_poc_emp_name1,
                            account_poc_approver_emp_id = VisitorRequestDetails.account_poc_emp_id1,
                            facility_desc = VisitorRequestDetails.facility_desc,

                            visitor_address = VisitorRequestDetails.visitor_address,
                            city_name = VisitorRequestDetails.city_name,
                            country_name = VisitorRequestDetails.country_name,
                            postal_code = VisitorRequestDetails.postal_code,
                            phone = VisitorRequestDetails.phone,
                            fax = VisitorRequestDetails.fax,
                            location_map = VisitorRequestDetails.location_map
                        }

                    };
                    return vmtRequest;
                }
                // Any status other than the two exact values falls through to null.
                return null;
            }
            catch (Exception ex)
            {
                // Any exception while reading the details is logged under GetApproval and turned
                // into a null result.
                Config.WriteLogInfo("GetApproval", ex.Message, "", "", "VMTApprovalReportVM", "");
                return null;
            }
        }
        /// <summary>
        /// Shows the cached background first and then replaces it with the service image. Every
        /// exception is swallowed, so a failure only leaves the previous background in place.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                // get the locally stored image
                string img = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                // The cached image is applied only while no background is set, so a refresh does
                // not swap back to an older cached file.
                if (!string.IsNullOrEmpty(img))
                { if (Background == null) { Background = ImageSource.FromFile(img); } }

                // call the image service
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                // The image from the service overwrites any background already set, cached or not.
                string bgImg = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(bgImg))
                { Background = ImageSource.FromFile(bgImg); }
            }
            catch (Exception)
            {
                // do nothing
            }

        }

        private int GetOldRequests()
        {
            return 5;
        }
        private int GetNewRequests()
        {
            return 6;
        }

        /// <summary>
        /// Fetches the pending visitor requests for the signed-in user as a new collection; any
        /// failure gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<VisitorRequest>> GetvmtData()
        {
            OperationInProgress = true;

            try
            {
                string vmtUrl = Config.GetvmtApprovalUrl;
                // The user id is appended as-is, for example "?UserId=u1".
                string qryui = "?UserId=" + Config.UserId;

                StringBuilder message = new StringBuilder();
                // The HTTP service writes any error text into message, which becomes ErrorMessage
                // when no usable result comes back.
                var result = await ServiceProvider.GetHttpService().GetAsync<VmtApprovalResult>(qryui, vmtUrl, message, true, true, false, false);
                if (result != null && result.GetType() == typeof(VmtApprovalResult) && result.VisitorRequestDetails != null)
                {
                    // If the details object is present but its request list is null, this
                    // constructor throws, and the catch below logs it and returns an empty
                    // collection.
                    return new ObservableCollection<VisitorRequest>(result?.VisitorRequestDetails?.VisitorRequest);
                }
                // ErrorMessage is set only on this path; it is not cleared on success, so an
                // earlier message stays until the next failure.
                ErrorMessage = message.ToString();
                return new ObservableCollection<VisitorRequest>();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetVMTData", ex.Message, "", "", "VMTApprovalReportVM", "");
                return new ObservableCollection<VisitorRequest>();
            }
            finally { OperationInProgress = false; }
        }

        /// <summary>
        /// Fetches one request's details; unlike GetvmtData it has no catch, so exceptions reach
        /// the caller after the finally clears OperationInProgress.
        /// </summary>
        public async Task<RequestDetails> GetvmtdetailsData(string reqID, string uid)
        {
            OperationInProgress = true;
            try
            {
                string detailvmtUrl = Config.GetvmtApprovaDetaillUrl;
                // For request "42" and user "u1" the query becomes "?requestId=42&userId=u1".
                string qryui = "?requestId=" + reqID + "&userId=" + uid;

              

                StringBuilder message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<vmtApprovalDetails>(qryui, detailvmtUrl, message, true, true, false, false);
                if (result != null && result.GetType() == typeof(vmtApprovalDetails) && result.requestDetails != null)
                {
                    return result.requestDetails;
                }
                ErrorMessage = message.ToString();
                // Here requestDetails is null or the type check failed, so the caller gets a blank
                // RequestDetails and GetData can read its flags without a null check.
                return result?.requestDetails ?? new RequestDetails();
            }
            finally { OperationInProgress = false; }
        }
        /// <summary>
        /// Asks the image service for the screen's background, passing the stored image version or
        /// an empty string when none is stored under the screen id.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {

                // Get the screen version
                var screenversion = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";

                // Returns whatever path GetImage produces; SetImages ignores an empty or null
                // result and keeps the current background.
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, screenversion, Config.Scale);
            }
            catch (Exception)
            {
                // Any error while reading storage or fetching the image falls back to the app's
                // default report background.
                return App.BgAppReport();
            }
        }
    }

}
