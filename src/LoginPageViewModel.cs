/*
 * Drives the login screen: it loads the screen 1 background, fills the static User from a cached
 * employee profile or from ADuserId values, and refreshes the profile from the server. Initialise
 * shows a stored image or a bundled splash before asking the image service for a newer one. Update
 * uses the cached profile at once and starts SyncProfile, which overwrites User and the cache when
 * the server answers. GetExpenseMessage separately loads shared expense messages into App. The
 * profile cache and local storage are resolved once, in the constructor, through
 * DependencyService.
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
using JalveTo.Cache;


namespace JalveTo
{
    public class LoginPageViewModel : BaseViewModel
    {
        private IProfileCache _profielCache;
        public ILocalStorage localStorage;

        public LoginPageViewModel()
        {
            _profielCache = DependencyService.Get<IProfileCache>();
            localStorage = DependencyService.Get<ILocalStorage>();
        }

        public const string ScreenID_for_bg = "1";
        private ImageSource _background;
        private bool isLoginVisible;
        private bool isLoginGoogleVisible;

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

        /// <summary>
        /// This default stays until SyncProfile gets no usable profile and replaces it with the
        /// HTTP service's message.
        /// </summary>
        private string _errormessage = "Unable to login";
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

        public bool IsLoginVisible
        {
            get
            {
                return isLoginVisible;
            }
            set
            {
                if (isLoginVisible != value)
                {
                    isLoginVisible = value;
                    OnPropertyChanged("IsLoginVisible");
                }
            }
        }

        public bool IsLoginGoogleVisible
        {
            get
            {
                return isLoginGoogleVisible;
            }
            set
            {
                if (isLoginGoogleVisible != value)
                {
                    isLoginGoogleVisible = value;
                    OnPropertyChanged("IsLoginGoogleVisible");
                }
            }
        }

        /// <summary>
        /// With no stored image, a bundled splash file chosen by platform is shown; the string
        /// converts to a file ImageSource implicitly, and other platforms keep the current
        /// background. A stored image is applied only when no background is set yet. Exceptions are
        /// swallowed.
        /// </summary>
        public async void Initialise()
        {
            try
            {
                string storelocation = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(storelocation))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(storelocation);
                    }
                }
                else
                {

                    if (Device.RuntimePlatform == "Android")
                    {
                        Background = "splash_screen.png";
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        Background = "Default-pro.png";
                    }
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
        /// The busy flag is raised only when no eTag is stored for this screen. The finally block
        /// clears OperationInProgress on every exit, including an exception, which returns null.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                string eTag = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ?
                     Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (eTag == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var bgfile = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, eTag, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return bgfile;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Returns true only when the cache returns a profile; an exception from the cache counts
        /// as no profile.
        /// </summary>
        public async Task<bool> IsProfileExist()
        {
            try
            {
                if (await _profielCache.GetProfile() != null)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Returns true once User is filled, and false only if that step throws. Without a cached
        /// profile, User falls back to the ADuserId and ADUserName values and the anonymous base64
        /// image.
        /// </summary>
        public async Task<bool> Update()
        {
            try
            {
                OperationInProgress = true;
                Models.EmpProfile.Profile empProfileResult = await _profielCache.GetProfile();
                if (empProfileResult != null)
                {
                    UserTask.GetUser(empProfileResult);
                }
                else
                {
                    User.Id = User.ADuserId;
                    User.Name = User.ADUserName;
                    User.ImageStream = CommonSettings.anonymousImage;
                    // The factory lambda decodes the base64 text into a new MemoryStream each time
                    // the image source asks for a stream.
                    User.Image = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(CommonSettings.anonymousImage)));
                }

                // SyncProfile is not awaited, so Update returns and clears OperationInProgress
                // while the server request is still running. Exceptions from SyncProfile do not
                // reach the catch here.
                SyncProfile();
                return true;
            }
            catch (Exception)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return false;
        }
        /// <summary>
        /// Accepts the reply only when it is a Profile whose EmployeeProfile and Details are both
        /// present. In that case User is refreshed, App.isProfileexcuted is set and the profile is
        /// cached for later IsProfileExist and Update calls. Otherwise App.isProfileServiceResp is
        /// cleared and the service message replaces ErrorMessage.
        /// </summary>
        public async Task SyncProfile()
        {
            var endpoint = Config.GetEmpProfileUrl;
            StringBuilder message = new StringBuilder();
            var myId = "?employeeId=" + Config.UserId;
            Models.EmpProfile.Profile profileResult = await ServiceProvider.GetHttpService().GetAsync<Models.EmpProfile.Profile>(myId, endpoint, message, true, true, false, false);
            if (profileResult != null && profileResult.GetType() == typeof(Models.EmpProfile.Profile) && profileResult.EmployeeProfile != null && profileResult.EmployeeProfile.Details != null)
            {
                UserTask.GetUser(profileResult);
                App.isProfileexcuted = true;
                _profielCache.SaveProfile(profileResult);
            }
            else
            {
                App.isProfileServiceResp = false;
                ErrorMessage = message.ToString();
            }
        }

        /// <summary>
        /// Clears App.ExpenseLineItemMessage first, so a failed or thrown request leaves it null
        /// rather than holding an earlier value. The id argument is empty here, unlike the profile
        /// and leave requests, which pass ?employeeId=.
        /// </summary>
        public async Task GetExpenseMessage()
        {
            try
            {

                App.ExpenseLineItemMessage = null;
                var endpoint = Config.ExpenseMessageUrl;
                var myId = "";
                StringBuilder message = new StringBuilder();

                Models.ExpenseCommonMessage expenseresult = await ServiceProvider.GetHttpService().GetAsync<Models.ExpenseCommonMessage>
                    (myId, endpoint, message, true, true, false, false);

                if (expenseresult != null)
                {
                    App.ExpenseLineItemMessage = expenseresult;
                }
                else
                {
                    App.ExpenseLineItemMessage = null;
                }
            }
            catch (Exception)
            {
                App.ExpenseLineItemMessage = null;
            }
        }

    }


}
