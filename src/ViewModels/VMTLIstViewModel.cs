/*
 * Drives a list of the signed-in user's visitor-style requests, together with the user's name,
 * photo and a screen background. The constructor fills the user fields and NoInternet, then starts
 * the background load without waiting for it. InitialiseViewModel, or refresh, fetches the list
 * through GetMyRequests and chooses one of three flags to explain an empty result: no network,
 * service down, or simply no requests. GetMyRequests and GetRequestData share one pattern:
 * OperationInProgress is raised for the call, the reply is type-checked, a null reply sets the
 * network or service flag, and failures return an empty object instead of null. Both methods store
 * the HTTP service's message text in ErrorMessage on their failure paths.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Models.VMTRequest;
using JalveTo.Services;
using Xamarin.Forms;
namespace JalveTo.ViewModels
{
    class VMTLIstViewModel : BaseViewModel
    {
        /// <summary>
        /// Screen key for the background; it is used for the local image lookup, the secure-storage
        /// key and the remote GetImage call.
        /// </summary>
        public const string ScreenID_for_bg = "20";

        private ImageSource _userphoto;
        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        private bool _IsServiceDown;
        public bool IsServiceDown
        {
            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged("IsServiceDown");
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
                    OnPropertyChanged("UserName");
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
                    OnPropertyChanged("UserId");
                }
            }
        }
        private string _VisitorPhoto;
        public string VisitorPhoto
        {
            get { return _VisitorPhoto; }
            set
            {
                if (_VisitorPhoto != value)
                {
                    _VisitorPhoto = value;
                    OnPropertyChanged("VisitorPhoto");
                }
            }
        }
        private bool _SeperatorVisible;
        public bool SeperatorVisible
        {
            get { return _SeperatorVisible; }
            set
            {
                if (_SeperatorVisible != value)
                {
                    _SeperatorVisible = value;
                    OnPropertyChanged("SeperatorVisible");
                }
            }
        }

        /// <summary>
        /// The user fields come from the static User model. NoInternet reflects reachability only
        /// at construction, and InitialiseViewModel checks it again.
        /// </summary>
        public VMTLIstViewModel()
        {
            UserPhoto = Models.User.Image;
            UserName = Models.User.Name;
            UserId = Models.User.Id;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
            NoPendingImage = CommonSettings.NoPendingRegImage;
            // SetImages is async void and is not awaited, so the background may arrive after the
            // constructor returns. Its exceptions are logged inside it.
            SetImages();
        }


        /// <summary>
        /// Clears no flags itself, so refresh resets them before calling this. Only an empty list
        /// sets a flag, and only one flag is chosen per load.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            MyRequestList = await GetMyRequests(JalveTo.Models.Config.UserId);
            // GetMyRequests returns a non-null collection on every path, so Count is read without
            // a null check.
            if (MyRequestList.Count < 1)
            {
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
                    // Network reachable and no cancellation, so the empty list means the user has
                    // no requests.
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
        }

        private Xamarin.Forms.ImageSource _background;
        private string _errormessage;
        public Xamarin.Forms.ImageSource Background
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
        private bool _operations;
        public bool OperationInProgress
        {
            get { return _operations; }
            set
            {
                if (_operations != value)
                {
                    _operations = value;
                    OnPropertyChanged("OperationInProgress");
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
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }
        bool _isCountNull;
        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }
            }
        }
        ObservableCollection<Models.VMTRequest.Request> _MyRequestList = new ObservableCollection<Models.VMTRequest.Request>();
        public ObservableCollection<Models.VMTRequest.Request> MyRequestList
        {
            get { return _MyRequestList; }
            set
            {
                if (_MyRequestList != value)
                {
                    _MyRequestList = value;
                    OnPropertyChanged("MyRequestList");
                }
            }
        }
        /// <summary>
        /// Reloads the whole list. The empty-list flags are cleared first, so only the state of
        /// this load decides which panel is shown.
        /// </summary>
        public async Task refresh()
        {
            IsServiceDown = false;
            IsCountNull = false;
            NoInternet = false;
            await InitialiseViewModel();
        }
        /// <summary>
        /// The cached local file is shown first, but only if no background is set yet, so it never
        /// replaces a newer image. After the inconsistency check, a non-empty path from
        /// GetBackgroundImage replaces the cached image.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string filepath = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(filepath))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(filepath);
                    }
                }
                await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string path = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(path))
                {
                    Background = ImageSource.FromFile(path);
                }

            }
            catch (Exception ex)
            {
                JalveTo.Models.Config.WriteLogInfo("SetImage", ex.Message, "", "", "VMTListVM", "");
            }

        }
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // Reads the identifier stored under the screen key in secure storage, or passes an
                // empty string when none is stored.
                string id = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                return await Tasks.GetImageTask.GetImage(JalveTo.Models.Config.Appid, JalveTo.Models.Config.Version, screenid, id, JalveTo.Models.Config.Scale);
            }
            catch (Exception ex)
            {
                // Any exception yields App.BgAppReport()'s result as the path. SetImages uses that
                // value only if it is non-empty.
                return App.BgAppReport();
            }
        }
        /// <summary>
        /// Takes the employee ID to query by. OperationInProgress stays true for the whole call
        /// because the finally block resets it.
        /// </summary>
        public async Task<ObservableCollection<Models.VMTRequest.Request>> GetMyRequests(string value)
        {
            OperationInProgress = true;
            try
            {
                string url = JalveTo.Models.Config.GetVmtMyrequestUrl;
                // The ID is appended without encoding; for example, "E123" gives
                // "?requestedByEmpId=E123".
                string mode = "?requestedByEmpId=" + value;
                StringBuilder message = new StringBuilder();


                MyRequests result = await ServiceProvider.GetHttpService().GetAsync<MyRequests>(
                            mode,
                            url,
                            message,
                            true, true, false, false);
                // Requires an exact MyRequests type, not a subclass. A non-null reply of another
                // type skips both branches and falls through to the ErrorMessage assignment.
                if (result != null && result.GetType() == typeof(MyRequests))
                {
                    // A null RequestDetails or Request throws here; the catch turns that into an
                    // empty list, so callers never receive null.
                    if (result != null && result.RequestDetails.Request.Count != 0)
                    {

                        return result.RequestDetails.Request;
                    }
                    else
                        return new ObservableCollection<Models.VMTRequest.Request>();


                }
                else if (result == null)
                {
                    // A null reply is split into two cases: no network, or the service is down
                    // while the network is up. InitialiseViewModel may set the same flags again.
                    if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                    {
                        NoInternet = true;
                    }
                    else
                    {
                        NoInternet = false;
                        IsServiceDown = true;
                    }

                }
                // ErrorMessage is only updated on paths that did not return server data. A
                // successful empty reply returns before reaching this line.
                ErrorMessage = message.ToString();
                return new ObservableCollection<Models.VMTRequest.Request>();
            }
            catch (Exception ex)
            {
                JalveTo.Models.Config.WriteLogInfo("GetMyRequest", ex.Message, "", "", "VMTListVM", "");
                return new ObservableCollection<Models.VMTRequest.Request>();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        /// <summary>
        /// Same call-and-flag pattern as GetMyRequests, but keyed by request ID. An empty
        /// RequestDetailsById replaces null on every failure path.
        /// </summary>
        public async Task<RequestDetailsById> GetRequestData(string value)
        {
            OperationInProgress = true;
            try
            {
                string url = JalveTo.Models.Config.GetVmtReqDetails;
                string mode = "?requestId=" + value;
                StringBuilder message = new StringBuilder();


                GetResReqDetailByID result = await ServiceProvider.GetHttpService().GetAsync<GetResReqDetailByID>(
                            mode,
                            url,
                            message,
                            true, true, false, false);
                if (result != null && result.GetType() == typeof(GetResReqDetailByID))
                {

                    if (result != null)
                    {
                        // Returns requestDetails as the reply gives it, with no check for a null
                        // value.
                        return result.requestDetails;
                    }

                }
                else if (result == null)
                {
                    if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                    {
                        NoInternet = true;
                    }
                    else
                    {
                        NoInternet = false;
                        IsServiceDown = true;
                    }

                }
                ErrorMessage = message.ToString();
                return new RequestDetailsById();
            }
            catch (Exception ex)
            {
                JalveTo.Models.Config.WriteLogInfo("GetRequestData", ex.Message, "", "", "VMTListVM", "");
                return new RequestDetailsById();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
