/*
 * Loads the signed-in user's pending approvals from the service and decides whether to show the
 * list, a no-approvals state, a no-internet state or a service-down state. GetDetails drives the
 * flow: it sets the placeholder images, fetches through GetApprovalList, and tags each item with a
 * short request code taken from its reason. It then sets Noapprovals, Servicedown and NoInternet.
 * GetApprovalList returns an empty object on failure rather than null, so GetDetails tells success
 * from failure by whether the token and the list are both present. The empty constructor leaves
 * all of this to a GetDetails call.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
   public class LeapOverApprovalListVM:BaseViewModel
    {
        
        #region Constants
        ImageSource _background;
        string _errormessage;
        /// <summary>
        /// Screen key for this page's background image.
        /// </summary>
        public const string ScreenID_for_bg = "13";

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
        #endregion

        #region Constructor
        public LeapOverApprovalListVM()
        {
        }
        #endregion

        #region Properties
        private bool _noapprovals;
        public bool Noapprovals
        {
            get
            {
                return _noapprovals;
            }
            set
            {
                if (_noapprovals != value)
                {
                    _noapprovals = value;
                    OnPropertyChanged(nameof(Noapprovals));
                }
            }
        }

        private bool _isCountNull;
        public bool IsCountNull
        {
            get
            {
                return _isCountNull;
            }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged(nameof(IsCountNull));
                }
            }
        }

        private bool _approvalListView;
        public bool ApprovalListView
        {
            get
            {
                return _approvalListView;
            }
            set
            {
                if (_approvalListView != value)
                {
                    _approvalListView = value;
                    OnPropertyChanged(nameof(ApprovalListView));
                }
            }
        }

        /// <summary>
        /// Public backing field; assigning it directly skips the change notification that the
        /// property raises.
        /// </summary>
        public ObservableCollection<LeapOver> _ApprovalList = new ObservableCollection<LeapOver>();
        public ObservableCollection<LeapOver> ApprovalList
        {
            get
            {
                return _ApprovalList;
            }
            set
            {
                if (_ApprovalList != value)
                {
                    _ApprovalList = value;
                    OnPropertyChanged(nameof(ApprovalList));
                }
            }
        }

        ImageSource _userphoto;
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
        string _username;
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
        string _userid;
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

        string _NoPendingImage;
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


        string _nointernetimage;
        public string NoInternetImage
        {
            get { return _nointernetimage; }
            set
            {
                if (_nointernetimage != value)
                {
                    _nointernetimage = value;
                    OnPropertyChanged(nameof(NoInternetImage));
                }
            }
        }

        /// <summary>
        /// Token string from the last good reply, copied from LeapOverWithToken by GetDetails.
        /// </summary>
        public string token;

        public string Token
        {
            get { return token; }
            set
            {
                if (token != value)
                {
                    token = value;

                    OnPropertyChanged(nameof(Token));
                }
            }
        }

        /// <summary>
        /// Reply from the last GetApprovalList call made by GetDetails; it is not null after
        /// GetDetails runs, though its members can be.
        /// </summary>
        public LeapOverRootObject templist;

        public LeapOverRootObject TempList
        {
            get { return templist; }
            set
            {
                if (templist != value)
                {
                    templist = value;
                    OnPropertyChanged(nameof(TempList));
                }
            }
        }

        /// <summary>
        /// True when the service gave no usable reply while the network was reachable.
        /// </summary>
        private bool _servicedown;
        public bool Servicedown
        {
            get
            {
                return _servicedown;
            }
            set
            {
                if (_servicedown != value)
                {
                    _servicedown = value;
                    OnPropertyChanged(nameof(Servicedown));
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// A reply counts as good only when both LeapOverWithToken and LeapOver are non-null; the
        /// empty object returned on failure fails this test and takes the else branch. The network
        /// is checked only after an empty or failed reply, to tell no internet apart from no
        /// approvals or a service fault.
        /// </summary>
        public async Task GetDetails()
        {
            InitialiseViewModel();
            TempList = await GetApprovalList(User.Id);
            
            if (TempList.LeapOverWithToken != null && TempList.LeapOver != null)
            {
                Token = TempList.LeapOverWithToken;

                if (TempList.LeapOver.Count > 0)
                {
                    // Maps each reason to a code: "Business" gives BS, "Short Term Relocation"
                    // gives STR, "Long Term Relocation" gives LTR, and any other value, null
                    // included, gives DP. The match is exact and case-sensitive, so "business"
                    // also gives DP.
                    foreach (var item in TempList.LeapOver)
                    {
                        if (item.Reason == "Business")
                        {
                            item.request_type = "BS";
                        }
                        else if (item.Reason == "Short Term Relocation")
                        {
                            item.request_type = "STR";
                        }
                        else if (item.Reason == "Long Term Relocation")
                        {
                            item.request_type = "LTR";
                        }
                        else
                        {
                            item.request_type = "DP";
                        }
                    }
                }
                // Shares the reply's collection rather than copying it, so the request codes set
                // above are visible through ApprovalList.
                ApprovalList = TempList.LeapOver;
                // Cleared before the empty check; when items are present, NoInternet is left as it
                // was.
                Noapprovals = false;
                Servicedown = false;
                // Example: an empty list with the network up gives Noapprovals true and the other
                // two flags false; with the network down, NoInternet is true instead.
                if (ApprovalList.Count == 0)
                {
                    var networkalert = DependencyService.Get<IDeviceState>();
                    if (!networkalert.isNetworkReachable(false))
                    {
                        NoInternet = true;
                        Noapprovals = false;
                        Servicedown = false;
                    }
                    else
                    {
                        Noapprovals = true;
                        NoInternet = false;
                        Servicedown = false;
                    }
                }
            }
            else
            {
                // With no token or no list, an offline device gives NoInternet; otherwise the
                // service is treated as down.
                var networkalert = DependencyService.Get<IDeviceState>();
                if (!networkalert.isNetworkReachable(false))
                {
                    NoInternet = true;
                    Noapprovals = false;
                    Servicedown = false;
                }
                else
                {
                    Noapprovals = false;
                    NoInternet = false;
                    Servicedown = true;
                }
            }

        }

        /// <summary>
        /// Sends a GET for uid with the query "?uid=" plus uid, not encoded here. A typed reply is
        /// returned as it is. A null or untyped reply puts the service's message text in
        /// ErrorMessage; that case and any exception, logged with its stack trace, both return a
        /// new empty LeapOverRootObject. OperationInProgress is cleared in finally on every path.
        /// </summary>
        public async Task<LeapOverRootObject> GetApprovalList(string uid)
        {
            OperationInProgress = true;
            try
            {

                var Url = Config.GetLeapOverTokenUrl;
                string parameters = "?uid=" + uid;

                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<LeapOverRootObject>(parameters, Url, message, true, true, false,false);
                if (response != null && response.GetType() == typeof(LeapOverRootObject))
                {

                    return response;
                }
                else
                {
                    //if the ServiceProvider returns null
                    ErrorMessage = message.ToString();
                    return new LeapOverRootObject();
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message,ex.StackTrace, "", "", "LeapoverApprovalList","");
            }
            finally
            {
                OperationInProgress = false;
            }
            //if any exception occurs
            return new LeapOverRootObject();
        }

        /// <summary>
        /// Sets the images for the empty and offline states; GetDetails calls it first.
        /// </summary>
        public void InitialiseViewModel()
        {
           
            NoPendingImage = CommonSettings.NoPendingRegImage;
            NoInternetImage = CommonSettings.NoInternetImage;
        }
        #endregion
    }
}
