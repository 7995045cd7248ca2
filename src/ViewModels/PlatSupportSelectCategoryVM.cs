/*
 * Loads the support categories the user can pick from and sets the empty, offline and service-down
 * states. InitialiseViewModel awaits GetDescription, a GET on Config.PlatinumSupport with an empty
 * query that returns the CategoryGroupInfo entries or an empty collection. Only when that
 * collection is empty does it check the network and App.IsModuleServiceUp to choose between
 * NoInternet, an alert and NoItems. SetImages and GetBackgroundImage load the screen "20"
 * background, first from a local file and then from the image service, using a guid kept in secure
 * storage.
 */
using JalveTo.Models;
using Plugin.SecureStorage;
using JalveTo.Services;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Xamarin.Forms;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    public class PlatSupportSelectCategoryVM: BaseViewModel
    {
        public const string ScreenID_for_bg = "20";
        /// <summary>
        /// Starts as an empty root rather than null.
        /// </summary>
        PlatinumSupportCategoryRoot _categorylist = new PlatinumSupportCategoryRoot();
        /// <summary>
        /// Replaced by each InitialiseViewModel call; as a field it raises no change notification.
        /// </summary>
        public ObservableCollection<CategoryGroupInfo> CategoryGroupInfo;
        ImageSource _userphoto;
        string _username;
        string _userid;
        ImageSource _background;
        string _errormessage;
        bool _noitems;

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
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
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
                    OnPropertyChanged("UserName");
                }
            }
        }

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
                    OnPropertyChanged("UserId");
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
                    OnPropertyChanged("Background");
                }
            }
        }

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
        public bool NoItems
        {
            get
            {
                return _noitems;
            }

            set
            {
                if (_noitems != value)
                {
                    _noitems = value;
                    OnPropertyChanged("NoItems");
                }
            }
        }
        public PlatinumSupportCategoryRoot CategoryList
        {
            get
            {
                return _categorylist;
            }

            set
            {
                if (_categorylist != value)
                {
                    _categorylist = value;
                    OnPropertyChanged("CategoryList");
                }
            }
        }

        public PlatSupportSelectCategoryVM()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
        }

        public async System.Threading.Tasks.Task InitialiseViewModel()
        {

            // GetDescription catches its own exceptions and returns an empty collection instead,
            // so this value is never null.
            CategoryGroupInfo = await GetDescription();

            // When categories arrive, no state flags change here, so NoItems and NoInternet keep
            // their earlier values.
            if (CategoryGroupInfo.Count == 0)
            {
                // Offline takes precedence: NoItems is cleared so that only the no-internet state
                // applies.
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                    NoItems = false;
                }
                else
                {
                    NoInternet = false;

                    OperationInProgress = true;
                    // When the module service is down, an alert is shown and NoItems is left
                    // unchanged; when it is up, the empty result is shown as NoItems.
                    if (App.IsModuleServiceUp == false)
                    {
                        await Application.Current.MainPage.DisplayAlert("Service Down",
                        "Back-end service not available. Please try later.", "OK");
                        OperationInProgress = false;
                    }

                    else
                    {
                        NoItems = true;
                        OperationInProgress = false;
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, so every exception must be caught inside. A
        /// cached local file is shown first only if no background is set yet, and a downloaded
        /// image then replaces it.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                /*Background*/
                var background = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(background) && Background == null)
                {
                    Background = ImageSource.FromFile(background);
                }

                // Runs between the local and remote loads, so the download below follows whatever
                // state this step leaves.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                // A null or empty path leaves the background already in place.
                var _background = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(_background))
                {
                    Background = ImageSource.FromFile(_background);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("SetImage", ex.Message, "", "", "PlatSupportCategoryVM");

            }
        }

        /// <summary>
        /// OperationInProgress is set on entry and cleared in finally on every exit, including the
        /// returns inside try.
        /// </summary>
        public async System.Threading.Tasks.Task<ObservableCollection<CategoryGroupInfo>> GetDescription()
        {
            OperationInProgress = true;
            try
            {
                String url = Config.PlatinumSupport;
                // An empty query string means the request goes to Config.PlatinumSupport with no
                // parameters.
                String queryString = "";

                StringBuilder message = new StringBuilder();
                var myUncastedList = await ServiceProvider.GetHttpService().GetAsync<PlatinumSupportCategoryRoot>(queryString, url, message, true, true);

                if (myUncastedList != null && myUncastedList.GetType() == typeof(PlatinumSupportCategoryRoot) &&
                    myUncastedList.CategoryGroupInfoResp != null)
                {
                    // The type and null checks above guarantee CategoryGroupInfoResp is present,
                    // but a null CategoryGroupInfo inside it makes the constructor throw
                    // ArgumentNullException, which ends in the empty fallback below.
                    return new ObservableCollection<CategoryGroupInfo>(myUncastedList?.CategoryGroupInfoResp?.CategoryGroupInfo);
                }

                // Set for any response that fails the checks, before the return below is
                // attempted.
                ErrorMessage = message.ToString();

                // If the response or CategoryGroupInfoResp is null, the argument is null and the
                // constructor throws ArgumentNullException; that is caught below, so the caller
                // gets an empty collection with ErrorMessage already set.
                return new ObservableCollection<CategoryGroupInfo>(myUncastedList?.CategoryGroupInfoResp?.CategoryGroupInfo);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetSescription", ex.Message, "", "", "PlatSupportCategoryVM");
            }
            finally
            {
                OperationInProgress = false;
            }

            // Reached only after an exception and returns an empty list, which InitialiseViewModel
            // treats as having no categories.
            return new ObservableCollection<CategoryGroupInfo>();
        }

        /// <summary>
        /// Returns the path of the background for screenid as given by GetImageTask.GetImage. A
        /// guid missing from secure storage is sent as an empty string, which also turns on the
        /// busy flag while the download runs.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                // A key that is not stored gives an empty guid and counts as having no cached
                // image.
                string guid = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                if (guid == String.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                // App id, version and scale come from Config; the guid is passed along with the
                // screen id.
                var image = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, guid, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return image;

            }
            catch (Exception ex)
            {
                // On any failure, the path comes from App.BgAppReport instead.
                return App.BgAppReport();
            }
            finally
            {
                // Clears the busy flag on every exit, even when the guid was already stored and
                // the flag was not set here.
                OperationInProgress = false;
            }
        }
    }
}
