/*
 * Builds the travel menu for a bound view and fetches a travel document from a service. Nothing
 * runs at construction. InitialiseViewModel fills TravelList through GetTravelMenu, which offers
 * two fixed categories minus those already present among the app's travel menu items. GetTraveldoc
 * is called separately and returns either the document content or the service error text.
 * SetImages and GetBackgroundImage resolve the background for screen id "5", first from a local
 * cache and then through GetImageTask.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class TravelViewModel : BaseViewModel
    {
        public TravelViewModel()
        {

        }
        /// <summary>
        /// Screen id for the GetImageTask calls, and also the secure-storage key used when
        /// resolving this screen's background.
        /// </summary>
        public const string ScreenID_for_bg = "5";

        #region Private Variables
        private ImageSource _background = null;

        private string _errormessage = "";
        private ObservableCollection<TravelModule> _travelList;

        private bool _imageoperations;
        private bool _isbusy;
        #endregion

        #region Public Properties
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
                    this.OnPropertyChanged("Background");
                }
            }
        }

        public ObservableCollection<TravelModule> TravelList
        {
            get
            {
                return _travelList;
            }

            set
            {
                if (_travelList != value)
                {
                    _travelList = value;
                    this.OnPropertyChanged("TravelList");
                }
            }
        }

        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }

            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    this.OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isbusy;
            }

            set
            {
                if (_isbusy != value)
                {
                    _isbusy = value;
                    this.OnPropertyChanged("IsBusy");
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
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }
        #endregion

        /// <summary>
        /// Contains no await, so GetTravelMenu runs synchronously and the returned task is already
        /// complete. The collection GetTravelMenu returns is dropped here because that method also
        /// assigns TravelList.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            GetTravelMenu();
        }

        /// <summary>
        /// Menu items specific to Travels
        /// </summary>
        public ObservableCollection<TravelModule> GetTravelMenu()
        {
            // Both categories start in upper case, and menu names are upper-cased before
            // comparison, so matching ignores case.
            List<string> MenuCategory = new List<string>();
            MenuCategory.Add("LEAPOVER");
            MenuCategory.Add("TRAVEL POLICY");
            if (App.GetMenuItems != null)
            {
                // Only items whose ParentTile contains "travel" in any case are considered. Any
                // such item whose name equals a category removes that category. For example,
                // ParentTile "Travel Desk" with MenuName "Leapover" leaves only TRAVEL POLICY. The
                // Contains check makes repeated items harmless, and a null App.GetMenuItems keeps
                // both categories.
                var travelMenus = App.GetMenuItems.Where(x => x.ParentTile.ToLower().Contains("travel"));
                foreach (var item in travelMenus)
                {
                    if (MenuCategory.Contains(item.MenuName.ToUpper()))
                    {
                        MenuCategory.Remove(item.MenuName.ToUpper());
                    }
                }
            }
            // A new collection is built and assigned rather than edited in place, so each call
            // replaces TravelList and notifies once.
            ObservableCollection<TravelModule> travelModules = new ObservableCollection<TravelModule>();
            foreach (string type in MenuCategory)
            {
                travelModules.Add(new TravelModule
                {
                    type = type
                });
            }

            this.TravelList = travelModules;

            return travelModules;
        }

        /// <summary>
        /// Queries the document service with Config.UserId as uid. The one string result carries
        /// either the content or, on a null or wrongly typed result, the error text from message.
        /// That error text is also stored in ErrorMessage, which is not cleared on success.
        /// Exceptions from GetAsync are not caught here.
        /// </summary>
        public async Task<string> GetTraveldoc()
        {
            string url = Config.TravelDocUrl;
            string extAPIQueryString = "?uid=" + Config.UserId;

            StringBuilder message = new StringBuilder();

            LeapoverPolicy result = await ServiceProvider.GetHttpService().GetAsync<LeapoverPolicy>(extAPIQueryString, url, message, true);

            if ((result != null) && (result.GetType() == typeof(LeapoverPolicy)))
            {                
                return result.Content;
            }
            else
            {
                ErrorMessage = message.ToString();
                return ErrorMessage;
            }
        }

        /// <summary>
        /// A cached local image is used only while no background is set. The inconsistency check
        /// then runs for this screen, and a non-empty path from GetBackgroundImage replaces the
        /// background. Exceptions are caught and ignored, leaving the current background.
        /// </summary>
        async void SetImages()
        {
            try
            {
                var localImagePath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

                if (!string.IsNullOrEmpty(localImagePath))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(localImagePath);
                    }
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string staticbgimgpath = await GetBackgroundImage(ScreenID_for_bg);

                if (!string.IsNullOrEmpty(staticbgimgpath))
                {
                    Background = ImageSource.FromFile(staticbgimgpath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes the value stored under the screen id (empty when absent) to GetImageTask.GetImage
        /// with the Config app id, version and scale; any exception falls back to
        /// App.BgAppReport().
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string currenthashforbackground = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, currenthashforbackground, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }
    }
}
