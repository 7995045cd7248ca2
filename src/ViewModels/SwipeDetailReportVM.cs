/*
 * Holds the display state for one employee's swipe detail screen: who is shown, the selected swipe
 * record, label texts, visibility flags and a background image. The parameterless constructor
 * takes photo, name and id from User, while the two-argument one shows another employee with a
 * placeholder photo decoded from a base64 string. Both constructors read network reachability
 * once, at construction, into NoInternet. The background is resolved by showing a local file
 * first, then a version-checked fetch keyed by ScreenID_for_bg.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class SwipeDetailReportVM : BaseViewModel
    {

        public SwipeDetailReportVM()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;

            // Reachability is sampled once here, so NoInternet reflects the moment of
            // construction, not later changes.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }

        public SwipeDetailReportVM(string empID, string empName)
        {
            // FromStream takes a factory, so the base64 text is decoded into a new MemoryStream
            // each time the image source opens the stream, not here in the constructor.
            UserPhoto = ImageSource.FromStream(() =>    new MemoryStream(Convert.FromBase64String(CommonSettings.anonymousImage)));
            UserName = empName;
            UserId = empID;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }


        // Visible of start and end date label
        private bool _absStartDateVisible = true;
        /// <summary>
        /// Like the start date flag above, these default to true, so the working days and calendar
        /// days labels show until something sets them false.
        /// </summary>
        private bool _absWorkingDaysVisible = true;
        private bool _absCalendarDaysVisible = true;

        private ImageSource _userphoto;
        private string _username;
        private string _userid;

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

        #region Image Display
        /// <summary>
        /// Used both as the screen id passed to GetImageTask and as the secure storage key for the
        /// cached image version; the other swipe view models use the same value and so share that
        /// entry.
        /// </summary>
        public const string ScreenID_for_bg = "9";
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

        private async void SetImages()
        {
            try
            {
                // The local copy is applied only while Background is null, then a non-empty
                // fetched path overwrites it; exceptions anywhere are swallowed, leaving the last
                // image bound.
                string img = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(img) && Background == null)
                {
                    Background = ImageSource.FromFile(img);

                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                //caches the screen bg img if available
                string img2 = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(img2))
                {
                    Background = ImageSource.FromFile(img2);
                }

            }
            catch (Exception) { }

        }

        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // An absent key yields an empty version code; unlike SurveyViewModel, no progress
                // flag is raised for that first fetch.
                string bg_versioncode = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                string img = await GetImageTask.GetImage(Models.Config.Appid, Models.Config.Version, screenid, bg_versioncode, Models.Config.Scale);
                return img;
            }
            catch (Exception)
            {
                // Any failure returns App.BgAppReport's value instead of throwing, and SetImages
                // uses it as a file path when it is non-empty.
                return App.BgAppReport();
            }

        }
        #endregion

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



        public bool AbsStartDateVisible
        {
            get { return _absStartDateVisible; }
            set
            {
                if (_absStartDateVisible != value)
                {
                    _absStartDateVisible = value;
                    OnPropertyChanged(nameof(AbsStartDateVisible));
                }
            }
        }

        public bool AbsWorkingDaysVisible
        {
            get { return _absWorkingDaysVisible; }
            set
            {
                if (_absWorkingDaysVisible != value)
                {
                    _absWorkingDaysVisible = value;
                    OnPropertyChanged(nameof(AbsWorkingDaysVisible));
                }
            }
        }

        public bool AbsCalendarDaysVisible
        {
            get { return _absCalendarDaysVisible; }
            set
            {
                if (_absCalendarDaysVisible != value)
                {
                    _absCalendarDaysVisible = value;
                    OnPropertyChanged(nameof(AbsCalendarDaysVisible));
                }
            }
        }
        
        /// <summary>
        /// Initialized to an empty record so bindings to its members have an object to read before
        /// a real entry is assigned.
        /// </summary>
        SwipeDataRecord _SwipeOneEntry= new SwipeDataRecord();
        public SwipeDataRecord SwipeOneEntry
        {
            get { return _SwipeOneEntry; }
            set
            {
                if (_SwipeOneEntry != value)
                {
                    _SwipeOneEntry = value;
                    OnPropertyChanged(nameof(SwipeOneEntry));
                }
            }
        }

        /// <summary>
        /// Default label texts for the first and last swipe; assigning new ones raises change
        /// notifications so bound labels update.
        /// </summary>
        string _lastSwipeOut = "Last Swipe Out";
        string _firstSwipeIn = "First Swipe IN";
        public string LastSwipeOut
        {
            get { return _lastSwipeOut; }
            set
            {
                if (_lastSwipeOut != value)
                {
                    _lastSwipeOut = value;
                    OnPropertyChanged(nameof(LastSwipeOut));
                }
            }
        }

        public string FirstSwipeIn
        {
            get { return _firstSwipeIn; }
            set
            {
                if (_firstSwipeIn != value)
                {
                    _firstSwipeIn = value;
                    OnPropertyChanged(nameof(FirstSwipeIn));
                }
            }
        }
    }
}
