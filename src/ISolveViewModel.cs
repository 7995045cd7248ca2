/*
 * Lists the signed-in user's tickets of two kinds, incidents and requests, from one status
 * service. The constructor only sets the empty-list image and NoInternet. The work starts when a
 * caller runs InitialiseViewModel, which starts the background load, copies the user's details,
 * and fetches incidents and then requests one after the other. Both fetch methods return a list on
 * every path, empty on any failure, so the combined IsolveSet and the IsCountNull flag are built
 * from them without null checks. Background loading runs local copy first, server second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class ISolveViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Screen key for this page's background image and for its stored version in secure
        /// storage.
        /// </summary>
        public const string ScreenID_for_bg = "7";
        const string Folder_name = "Images";

        #endregion

        #region Constructor
        /// <summary>
        /// The network check runs once here, so NoInternet reflects the state when the view model
        /// was created; when offline, the early return only skips the false assignment.
        /// </summary>
        public ISolveViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;
            var networkalert = DependencyService.Get<IDeviceState>();
            if (!networkalert.isNetworkReachable(false))
            {
                NoInternet = true;
                return;
            }
            NoInternet = false;
            
        }
        #endregion
        #region Properties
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
        ImageSource _background;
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
        /// <summary>
        /// Busy flag raised and cleared by each fetch; InitialiseViewModel awaits the two fetches
        /// in turn, so they do not overlap there.
        /// </summary>
        bool _operations;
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

        string _errormessage;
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
        /// <summary>
        /// Starts as an empty list so bindings have a list before InitialiseViewModel fills it.
        /// </summary>
        private List<Result> _IsolveInc = new List<Result>();
        public List<Result> IsolveInc
        {
            get
            {
                return _IsolveInc;
            }
            set
            {
                if (_IsolveInc != value)
                {
                    _IsolveInc = value;
                    OnPropertyChanged(nameof(IsolveInc));
                }
            }
        }
        private Result _IslvInc = new Result();
        public Result IslvInc
        {
            get { return _IslvInc; }
            set
            {
                if (_IslvInc != value)
                {
                    _IslvInc = value;
                    OnPropertyChanged(nameof(IslvInc));
                }
            }
        }
        private List<Result> _IsolveReq = new List<Result>();
        public List<Result> IsolveReq
        {
            get
            {
                return _IsolveReq;
            }
            set
            {
                if (_IsolveReq != value)
                {
                    _IsolveReq = value;
                    OnPropertyChanged(nameof(IsolveReq));
                }
            }
        }
        /// <summary>
        /// Incidents followed by requests, rebuilt by InitialiseViewModel after both fetches.
        /// </summary>
        private List<Result> _IsolveSet = new List<Result>();
        public List<Result> IsolveSet
        {
            get
            {
                return _IsolveSet;
            }
            set
            {
                if (_IsolveSet != value)
                {
                    _IsolveSet = value;
                    OnPropertyChanged(nameof(IsolveSet));
                }
            }
        }
        private Result _IslvReq = new Result();
        public Result IslvReq
        {
            get { return _IslvReq; }
            set
            {
                if (_IslvReq != value)
                {
                    _IslvReq = value;
                    OnPropertyChanged(nameof(IslvReq));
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

        /// <summary>
        /// True when the combined list holds no tickets.
        /// </summary>
        bool _isCountNull;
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
        #region Methods

        /// <summary>
        /// SetImages is not awaited, so the background loads alongside the ticket fetches, and the
        /// incident fetch finishes before the request fetch begins. Concat keeps incidents first.
        /// For example, two incidents and three requests give a five-item IsolveSet with the
        /// incidents at positions 0 and 1, and IsCountNull false; no tickets of either kind give an
        /// empty set and IsCountNull true.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            IsolveInc = await GetIsolveInc();
            IsolveReq = await GetIsolveReq();
            IsolveSet = IsolveInc.Concat(IsolveReq).ToList();
            if (IsolveSet.Count < 1)
            {
                IsCountNull = true;
            }
            else
            {
                IsCountNull = false;
            }
        }
        /// <summary>
        /// Fetches tickets with operation REQUEST. A typed reply with a non-null result is copied
        /// into a new list. A null or untyped reply stores the service's message text in
        /// ErrorMessage and returns an empty list. An exception is logged and also ends in an empty
        /// list. OperationInProgress is cleared in finally on every path.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Result>> GetIsolveReq()
        {
            OperationInProgress = true;
            try
            {

                var Url = Config.GetIsolveStatus;
                // Differs from the incident query only in the operation value; the consumer value
                // is sent exactly as written.
                string parameters = "?consumer=U%26OBLELIN" + "&employeeId=" + Config.UserId + "&operation=REQUEST";

                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<IsolveTicket>(parameters, Url, message, true, true, false,false);
                if (response != null && response.GetType() == typeof(IsolveTicket) && response.result != null)
                {
                    
                    // Copies the reply's items, so later changes to the returned list leave the
                    // response object untouched.
                    return new List<Result>(response?.result);
                }
                else
                {
                    //if the ServiceProvider returns null
                    ErrorMessage = message.ToString();
                    return new List<Result>();
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetIsolveReq", ex.Message, "", "", "ISolveViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            //if any exception occurs
            return new List<Result>();
        }
        /// <summary>
        /// Same pattern as GetIsolveReq but with operation INCIDENT, and errors are logged under
        /// its own name.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Result>> GetIsolveInc()
        {
            OperationInProgress = true;
            
            try
            {

                var Url = Config.GetIsolveStatus;
                string parameters = "?consumer=U%26OBLELIN" + "&employeeId=" + Config.UserId + "&operation=INCIDENT";

                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<IsolveTicket>(parameters, Url, message, true, true, false, false);
                if (response != null && response.GetType() == typeof(IsolveTicket) && response.result != null)
                {

                    return new List<Result>(response?.result);
                }
                else
                {
                    //if the ServiceProvider returns null
                    ErrorMessage = message.ToString();
                    return new List<Result>();
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetIsolveInc", ex.Message, "", "", "ISolveViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            //if any exception occurs
            return new List<Result>();
        }

        /// <summary>
        /// Shows a locally cached background only if none is set yet, then runs the consistency
        /// check and replaces the image with the server one when a non-empty path comes back.
        /// Exceptions are logged rather than escaping this async void method.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string src = await GetImageTask.GetImageLocal(ScreenID_for_bg, Folder_name);
                if (!string.IsNullOrEmpty(src) && Background == null)
                {
                    Background = ImageSource.FromFile(src);

                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var imgsrc = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(imgsrc))
                {
                    Background = ImageSource.FromFile(imgsrc);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("SetImages", ex.Message, "", "", "ISolveViewModel", "");
            }
        }

        /// <summary>
        /// Passes the version stored in secure storage under screenid, or an empty string when
        /// there is none, to the image download and returns its path. No busy flag is raised here.
        /// On an exception the error is logged and App.BgAppReportDetails() is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                var OldVersion = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, OldVersion, Config.Scale);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("SetBackgroundImage", ex.Message, "", "", "ISolveViewModel", "");
                return App.BgAppReportDetails();

            }
        }
        #endregion
    }
}
