/*
 * Drives the supervisor's pending comp-off approvals. It loads the requests awaiting the current
 * user, sets the empty-state and offline flags, and posts an approve or reject decision for one
 * selected request. The view fills CMPREPORT with the chosen request and sets ActionApprove,
 * CMPstatus and Comments. It then calls SetCompOffApproval, which builds the body through
 * GetCompoffApproval and turns the reply into a sentence in Result through GetResult.
 * InitialiseViewModel is async void, so neither it nor refresh can be awaited, and data arrives
 * later through property change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class CompoffPendingViewModel : BaseViewModel
    {
        #region --Public properties--
        public const string ScreenID_for_bg = "20";
        /// <summary>
        /// Only chooses the wording in GetResult: "APR", the starting value from _action, gives the
        /// approved sentence, and any other value gives the rejected one. The status actually sent
        /// is CMPstatus, so callers set the two in step.
        /// </summary>
        public string ActionApprove
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged(nameof(ActionApprove));
                }
            }
        }
        /// <summary>
        /// Sent as-is as the status field of the approval body; it starts empty.
        /// </summary>
        public string CMPstatus = "";

        private ImageSource _userphoto;
        public ImageSource UserPhoto
        {
            get { return _userphoto; }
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
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }
        private string _userid;
        public string UserId
        {
            get { return _userid; }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }


        private string _action = "APR";
        /// <summary>
        /// Starts empty, so the approval body carries an empty comments field when nothing is
        /// entered.
        /// </summary>
        private string _comments = "";

        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged(nameof(Comments));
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
                    OnPropertyChanged(nameof(Background));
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
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        private bool _operations;
        public bool OperationInProgress
        {
            get { return _operations; }
            set
            {
                if (_operations != value)
                {
                    _operations = value;
                    OnPropertyChanged(nameof(OperationInProgress));
                }
            }
        }
        private string _result;
        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection so bindings have a list before the first load finishes.
        /// </summary>
        private ObservableCollection<CompOffPendingRequest> _cmpRequest = new ObservableCollection<CompOffPendingRequest>();


        /// <summary>
        /// Starts as an empty request object rather than null, so GetCompoffApproval and GetResult
        /// can read its fields before a selection is made.
        /// </summary>
        private CompOffPendingRequest _cmpreport = new CompOffPendingRequest();

        /// <summary>
        /// Does no network check and no image load; both wait until the view calls
        /// InitialiseViewModel.
        /// </summary>
        public CompoffPendingViewModel()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }

        /// <summary>
        /// SetImages is started without waiting, so the background and the request list load side
        /// by side.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();
            CMPRequests = await GetCompoffPending();
            // An empty list counts as offline when the network is unreachable; otherwise it means
            // no pending requests and sets IsCountNull for the empty-state display. When requests
            // exist, NoInternet is left as it was.
            if (CMPRequests.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
            else
            {
                IsCountNull = false;
            }
        }

        public ObservableCollection<CompOffPendingRequest> CMPRequests
        {
            get { return _cmpRequest; }
            set
            {
                if (_cmpRequest != value)
                {
                    _cmpRequest = value;
                    OnPropertyChanged(nameof(CMPRequests));
                }
            }
        }

        public CompOffPendingRequest CMPREPORT
        {
            get => _cmpreport;
            set
            {
                if (_cmpreport != value)
                {
                    _cmpreport = value;
                    OnPropertyChanged(nameof(CMPREPORT));
                }
            }
        }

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
        #endregion
        #region --Methods--
        /// <summary>
        /// Requests PEND_REQUEST for Config.UserId, who acts as approver here. A reply of another
        /// runtime type, or one with no CompOffPRDetails, sets ErrorMessage and returns an empty
        /// collection. An exception is caught and also ends in the empty collection after the
        /// finally block, with ErrorMessage unchanged, so callers never receive null.
        /// </summary>
        public async Task<ObservableCollection<CompOffPendingRequest>> GetCompoffPending()
        {
            OperationInProgress = true;
            try
            {
                var baseuri = Config.GetCompoffUrl;

                var relativeurl = "?employeeId=" + Config.UserId + "&operation=PEND_REQUEST";


                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<Models.CompoffPending>(relativeurl, baseuri, message);

                if (response != null && response.GetType() == typeof(Models.CompoffPending) && response.CompOffPRDetails != null)
                {
                    return new ObservableCollection<CompOffPendingRequest>(response?.CompOffPRDetails?.PendingRequest);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<CompOffPendingRequest>();
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<CompOffPendingRequest>();
        }

        /// <summary>
        /// Calls the async void initialiser without waiting, so this returns before the list is
        /// reloaded.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }

        /// <summary>
        /// Posts the body from GetCompoffApproval to Config.GetCompoffApproval. A reply of exactly
        /// CmpAppPostRoot goes to GetResult; anything else puts the HTTP service's message into
        /// both ErrorMessage and Result, so the outcome text shows the error.
        /// </summary>
        public async Task SetCompOffApproval()
        {
            OperationInProgress = true;

            var baseuri = Config.GetCompoffApproval;
            var message = new StringBuilder();
            var response = await ServiceProvider.GetHttpService().PostAsync<CmpAppPostRoot>(
                HttpMethod.Post,
                Common.Serialise(GetCompoffApproval()),
                baseuri,
                message);

            if (response != null && response.GetType() == typeof(CmpAppPostRoot))
            {
                GetResult(response);
            }
            else
            {
                ErrorMessage = message.ToString();
                Result = ErrorMessage;
            }

            OperationInProgress = false;
        }
        /// <summary>
        /// Sets App.IsFirstTime on every reply, then builds "&lt;namedisplay&gt;'s Compoff for
        /// &lt;actiondt as yyyy-MM-dd&gt; is &lt;verb&gt;". A successful reply gives approved or
        /// rejected according to ActionApprove and passes 1 for the Comoff category to
        /// UpdatePendingTickets. An unsuccessful reply gives failed and leaves the ticket count
        /// untouched.
        /// </summary>
        private void GetResult(CmpAppPostRoot Cmpresult)
        {
            App.IsFirstTime = true;
            if (Cmpresult.hrmsresponse.success)
            {
                if (ActionApprove == "APR")
                {
                    Result = CMPREPORT.namedisplay + "'s Compoff for " + CMPREPORT.actiondt.ToString("yyyy-MM-dd") + " is approved";
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Comoff, 1);
                }
                else
                {
                    Result = CMPREPORT.namedisplay + "'s Compoff for " + CMPREPORT.actiondt.ToString("yyyy-MM-dd") + " is rejected";
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Comoff, 1);
                }
            }
            else
            {
                Result = CMPREPORT.namedisplay + "'s Compoff for " + CMPREPORT.actiondt.ToString("yyyy-MM-dd") + " is failed";
            }
        }
        /// <summary>
        /// Maps the selected request onto the approval body: the date is formatted yyyy-MM-dd,
        /// emplrcd and effseq become strings, and supervisorid is the signed-in user from
        /// Config.UserId. If reading CMPREPORT throws, the catch falls through and null is
        /// returned.
        /// </summary>
        public CompoffApproval GetCompoffApproval()
        {
            try
            {
                return new CompoffApproval()
                {
                    compoffapprovalrequest = new Compoffapprovalrequest()
                    {
                        employeeid = CMPREPORT.emplid,
                        activitydate = CMPREPORT.actiondt.ToString("yyyy-MM-dd"),
                        emplrcd = CMPREPORT.emplrcd.ToString(),
                        effseq = CMPREPORT.effseq.ToString(),
                        comments = Comments,
                        supervisorid = Config.UserId,
                        status = CMPstatus,
                    }
                };
            }
            catch (Exception ex)
            {
            }
            return null;
        }
        #endregion

        #region --Images--

        /// <summary>
        /// Sets the locally stored background first, only when none is set yet, then replaces it
        /// with the GetBackgroundImage result when that result is non-empty. Any exception is kept
        /// inside this async void method.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                // local Images

                //FOR BG
                string bgimage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(bgimage) && Background == null)
                {
                    Background = ImageSource.FromFile(bgimage);

                }// FOR BG


                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string bg = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(bg))
                {
                    Background = ImageSource.FromFile(bg);
                }

            }
            catch (Exception e)
            {
            }

        }


        /// <summary>
        /// Uses the secure-storage version for the screen id; an empty string means nothing is
        /// stored yet, and only that first download raises OperationInProgress.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {

            try
            {
                bool IsImageOps_running = false;
                string currentversion = CrossSecureStorage.Current.HasKey(screenid)
                   ? CrossSecureStorage.Current.GetValue(screenid)
                   : "";

                if (currentversion == string.Empty)
                { OperationInProgress = true; IsImageOps_running = true; }


                // This screen asks GetImage for the fixed scale string "320X" rather than
                // Config.Scale.
                var temp = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, currentversion, "320X");

                if (IsImageOps_running)
                { OperationInProgress = false; }
                return temp;
            }
            catch (Exception ex)
            {
                // On any exception, App.BgAppReport() supplies the path instead; the finally block
                // clears OperationInProgress on every exit.
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
            }


        }



        #endregion
    }
}
