/*
 * Backs the profile screen by copying the static User and MyProfile values into bindable
 * properties, building the list of profile sections, and loading a background image. The
 * constructor first builds the section list, then starts SetImages without awaiting it, copies the
 * profile values, and finally subscribes to the profile cache. When the cache raises
 * OnProfileCacheUpdated, the handler copies the values again and unsubscribes. It then starts a
 * one-shot 30-second timer that shows an alert if the four key profile fields are still empty.
 * Update fetches a fresh Profile over HTTP and passes it to UserTask.GetUser. Background images
 * come from a local file first and then from GetImageTask, keyed by the screen id.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Models;
using Xamarin.Forms;
using JalveTo.Models.EmpProfile;
using System.Threading;
using JalveTo.Services;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using System.Text;
using System.Net.Http;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace JalveTo.ViewModels
{
    public class MyProfileViewModel : BaseViewModel
    {
        #region screen id
        /// <summary>
        /// Screen id for this page's background. It is the key for the local image lookup, the
        /// inconsistency check, the remote fetch and the secure-storage entry read in
        /// GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "5";
        #endregion
        #region properties
        private ObservableCollection<MyProfile> _empProfileDetails;
        /// <summary>
        /// Like every property below, the setter raises PropertyChanged only when the new value
        /// differs. Strings compare by value and ImageSource by reference, so assigning the same
        /// text again triggers no UI refresh.
        /// </summary>
        public ObservableCollection<MyProfile> EmpProfileDetails
        {
            get
            {
                return _empProfileDetails;
            }
            set
            {
                if (_empProfileDetails != value)
                {
                    _empProfileDetails = value;
                    OnPropertyChanged("EmpProfileDetails");
                }
            }
        }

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
                    OnPropertyChanged("UserName");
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
                    OnPropertyChanged("UserId");
                }
            }
        }

        private string _businessemail;
        public string BusinessEmail
        {
            get
            {
                return _businessemail;
            }

            set
            {
                if (_businessemail != value)
                {
                    _businessemail = value;
                    OnPropertyChanged("BusinessEmail");
                }
            }
        }

        private string _personalemail;
        public string PersonalEmail
        {
            get
            {
                return _personalemail;
            }

            set
            {
                if (_personalemail != value)
                {
                    _personalemail = value;
                    OnPropertyChanged("PersonalEmail");
                }
            }
        }

        private string _role;
        public string Role
        {
            get
            {
                return _role;
            }

            set
            {
                if (_role != value)
                {
                    _role = value;
                    OnPropertyChanged("Role");
                }
            }
        }

        private string _location;
        public string Location
        {
            get
            {
                return _location;
            }

            set
            {
                if (_location != value)
                {
                    _location = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        private string _currentallocation;
        public string CurrentAllocation
        {
            get
            {
                return _currentallocation;
            }

            set
            {
                if (_currentallocation != value)
                {
                    _currentallocation = value;
                    OnPropertyChanged("CurrentAllocation");
                }
            }
        }

        private string _personalPhone;
        public string PersonalPhone
        {
            get
            {
                return _personalPhone;
            }

            set
            {
                if (_personalPhone != value)
                {
                    _personalPhone = value;
                    OnPropertyChanged("PersonalPhone");
                }
            }
        }

        private string _businessPhone;
        public string BusinessPhone
        {
            get
            {
                return _businessPhone;
            }

            set
            {
                if (_businessPhone != value)
                {
                    _businessPhone = value;
                    OnPropertyChanged("BusinessPhone");
                }
            }
        }

        private string _accountId;
        public string AccountId
        {
            get
            {
                return _accountId;
            }

            set
            {
                if (_accountId != value)
                {
                    _accountId = value;
                    OnPropertyChanged("AccountId");
                }
            }
        }

        private string _supervisorName;
        public string SupervisorName
        {
            get
            {
                return _supervisorName;
            }

            set
            {
                if (_supervisorName != value)
                {
                    _supervisorName = value;
                    OnPropertyChanged("SupervisorName");
                }
            }
        }


        private string _supervisorId;
        public string SupervisorId
        {
            get
            {
                return _supervisorId;
            }

            set
            {
                if (_supervisorId != value)
                {
                    _supervisorId = value;
                    OnPropertyChanged("SupervisorId");
                }
            }
        }

        private string _supervisor;
        public string Supervisor
        {
            get
            {
                return _supervisor;
            }

            set
            {
                if (_supervisor != value)
                {
                    _supervisor = value;
                    OnPropertyChanged("Supervisor");
                }
            }
        }


        private string _businessUnit;
        public string BusinessUnit
        {
            get
            {
                return _businessUnit;
            }

            set
            {
                if (_businessUnit != value)
                {
                    _businessUnit = value;
                    OnPropertyChanged("BusinessUnit");
                }
            }
        }

        private string _accountName;
        public string AccountName
        {
            get
            {
                return _accountName;
            }

            set
            {
                if (_accountName != value)
                {
                    _accountName = value;
                    OnPropertyChanged("AccountName");
                }
            }
        }

        private string _projectName;
        public string ProjectName
        {
            get
            {
                return _projectName;
            }

            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    OnPropertyChanged("ProjectName");
                }
            }
        }

        private string _nonOblelinExperience;
        public string NonOblelinExperience
        {
            get
            {
                return _nonOblelinExperience;
            }

            set
            {
                if (_nonOblelinExperience != value)
                {
                    _nonOblelinExperience = value;
                    OnPropertyChanged("NonOblelinExperience");
                }
            }
        }

        private string _oblelinExperience;
        public string OblelinExperience
        {
            get
            {
                return _oblelinExperience;
            }

            set
            {
                if (_oblelinExperience != value)
                {
                    _oblelinExperience = value;
                    OnPropertyChanged("OblelinExperience");
                }
            }
        }

        private string _bday;
        public string Bday
        {
            get
            {
                return _bday;
            }

            set
            {
                if (_bday != value)
                {
                    _bday = value;
                    OnPropertyChanged("Bday");
                }
            }
        }

        private DateTime _birthDate;
        public DateTime BirthDate
        {
            get
            {
                return _birthDate;
            }

            set
            {
                if (_birthDate != value)
                {
                    _birthDate = value;
                    OnPropertyChanged("BirthDate");
                }
            }
        }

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
                    OnPropertyChanged("Background");
                }
            }
        }

        private string _message;
        /// <summary>
        /// User-facing status text; Update sets it when the profile request returns nothing usable.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");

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

        private bool _imageoperations;
        /// <summary>
        /// Drives a separate image-loading indicator. GetBackgroundImage turns it on only when
        /// secure storage holds no value for the screen id.
        /// </summary>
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
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }

        }

        private string _seatLocation;
        public string SeatLocation
        {
            get { return _seatLocation; }
            set
            {
                if (_seatLocation != value)
                {
                    _seatLocation = value;
                    OnPropertyChanged("SeatLocation");

                }
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Resolved once in the constructor and used to attach and detach the cache-update handler.
        /// </summary>
        IProfileCache _profileCache;
        /// <summary>
        /// Checked by the 30-second timer in ProfileCache_OnCacheUpdated. Setting it to null or
        /// cancelling it makes the pending timer stop without showing the alert.
        /// </summary>
        public CancellationTokenSource cancellation;
        public MyProfileViewModel() : base()
        {

            _profileCache = DependencyService.Get<IProfileCache>();
            cancellation = new CancellationTokenSource();
            // The section list does not depend on the profile values, so it is built before the
            // values are copied.
            EmpProfileDetails = GetEmployeeMenu();
            // SetImages is async void and runs here without being awaited. Its work after the
            // first await finishes later, and any exception it raises is swallowed inside it.
            SetImages();
            OperationInProgress = true;
            UIBindingData();
            OperationInProgress = false;
            // Subscribing last means the busy flag set inside SubscribeCacheEvents is not cleared
            // by the line above. The spinner therefore stays on while the profile data is still
            // empty.
            SubscribeCacheEvents();
        }
        #endregion

        #region Previous data
        /// <summary>
        /// Copies the current static values into the bound properties. Because setters notify only
        /// on change, calling this again after a cache update refreshes just the fields that
        /// differ.
        /// </summary>
        private void UIBindingData()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            SeatLocation = MyProfile.seatLocation;
            Bday = MyProfile.birthDate;
            BusinessEmail = MyProfile.email;
            Role = MyProfile.designation;
            Location = MyProfile.currentLocation;
            CurrentAllocation = MyProfile.departmentName;
            AccountId = MyProfile.accountId;
            PersonalPhone = MyProfile.personalPhoneNumber;
            BusinessPhone = MyProfile.businessPhoneNumber;
            SupervisorName = MyProfile.supervisorName;
            BusinessUnit = MyProfile.businessUnit;
            AccountName = MyProfile.accountName;
            ProjectName = MyProfile.projectName;
            SupervisorName = MyProfile.supervisorName;
            SupervisorId = MyProfile.supervisorId;
            Supervisor = MyProfile.Supervisor;
            NonOblelinExperience = MyProfile.nonOblelinExperience;
            OblelinExperience = MyProfile.oblelinExperience;
        }
        #endregion

        #region Cache

        /// <summary>
        /// The handler is removed before it is added so that repeated calls never attach it twice;
        /// removing a handler that is not attached has no effect.
        /// </summary>
        public void SubscribeCacheEvents()
        {
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
            _profileCache.OnProfileCacheUpdated += ProfileCache_OnCacheUpdated;

            // The profile counts as not loaded only when all four of birth date, current location,
            // supervisor name and supervisor id are null or empty. In that case the busy flag
            // stays on until the cache handler clears it.
            if (string.IsNullOrEmpty(MyProfile.birthDate) && string.IsNullOrEmpty(MyProfile.currentLocation) && string.IsNullOrEmpty(MyProfile.supervisorName) && string.IsNullOrEmpty(MyProfile.supervisorId))
            {
                OperationInProgress = true;
            }
        }

        public void UnSubscribeCacheEvents()
        {
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
        }

        /// <summary>
        /// Runs once per subscription, because it unsubscribes itself after copying the new values.
        /// </summary>
        private void ProfileCache_OnCacheUpdated()
        {
            UIBindingData();
            OperationInProgress = false;
            // Detaches the handler so later cache updates no longer refresh this view model.
            UnSubscribeCacheEvents();

            Device.BeginInvokeOnMainThread(() =>
            {
                // Device.StartTimer is started from the main thread. The callback returns false on
                // every path, so it fires exactly once, 30 seconds after the cache update.
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(30), () =>
                {
                    if (cancellation == null || cancellation.IsCancellationRequested)
                        return false;

                    OperationInProgress = false;
                    // This is the same four-field emptiness test as in SubscribeCacheEvents, run
                    // again 30 seconds later. The alert appears only if the data is still missing
                    // at that point.
                    if (string.IsNullOrEmpty(MyProfile.birthDate) && string.IsNullOrEmpty(MyProfile.currentLocation) && string.IsNullOrEmpty(MyProfile.supervisorName) && string.IsNullOrEmpty(MyProfile.supervisorId))
                    {
                        // Any exception raised while scheduling the alert is ignored, and the
                        // timer still ends by returning false.
                        try
                        {
                            Device.BeginInvokeOnMainThread(() => {
                                Application.Current.MainPage.DisplayAlert("Sorry", "Back-end service is not available. Please try again later!", "OK");
                            });
                        }

                        catch (Exception)
                        {
                        }
                    }


                    return false;
                });
            });
        }
        #endregion
        #region Empprofilelist

        /// <summary>
        /// Returns true only when the service returns a Profile object, which is then applied
        /// through UserTask.GetUser. This method does not itself copy the new data into the bound
        /// properties. Exceptions from the HTTP call propagate to the caller, but the finally block
        /// still clears the busy flag.
        /// </summary>
        public async Task<bool> Update()
        {
            OperationInProgress = true;
            try
            {
                string uri = Config.GetUserProfileUrl;
                // For example, a Config.UserId of 1042 produces the query string
                // "?employeeId=1042", which is appended to the profile URL.
                string param = "?employeeId=" + Config.UserId;
                var response = new StringBuilder();

                Profile result = await ServiceProvider.GetHttpService().GetAsync<Profile>(param, uri, response, true, true, false, false);

                // The exact type must be Profile, so a subclass instance would fail this test and
                // take the failure path.
                if (result != null && result.GetType() == typeof(Profile))
                {

                    UserTask.GetUser(result);

                    return true;

                }
                else
                {
                    Message = "Service is down. Please try again later.";
                    return false;

                }
            }
            finally
            {
                OperationInProgress = false;
            }
        }


        /// <summary>
        /// Starts from five fixed section titles and drops every title that appears as a menu item
        /// under a "my profile" parent tile. The remaining titles are returned in their original
        /// order as MyProfile items with listitem set.
        /// </summary>
        public ObservableCollection<MyProfile> GetEmployeeMenu()

        {



            List<String> menus = new List<string>();
            menus.Add("GENERAL");
            menus.Add("CONTACT DETAILS");
            menus.Add("PROFESSIONAL");
            menus.Add("ALLOCATION DETAILS");
            menus.Add("ASSET DETAILS");

            if (App.GetMenuItems != null)
            {

                // Matches parent tiles case-insensitively by lowercasing them; any tile whose name
                // contains "my profile" counts.
                var eMenu = App.GetMenuItems.Where(x => x.ParentTile.ToLower().Contains("my profile"));


                foreach (var m in eMenu)
                {
                    // MenuName is uppercased before comparison. For example, a menu item named
                    // "Asset Details" removes "ASSET DETAILS" and leaves four sections. A name
                    // that matches no title changes nothing, and a second match for an
                    // already-removed title is skipped by the Contains check.
                    if (menus.Contains(m.MenuName.ToUpper()))
                    {

                        menus.Remove(m.MenuName.ToUpper());


                    }
                }


            }




            var result = new ObservableCollection<MyProfile>();
            foreach (string menu in menus)
            {
                result.Add(new MyProfile { listitem = menu });



            }

            return result;
        }


        #endregion


        #region Background Image

        /// <summary>
        /// Sets the background in two stages. A locally stored file is shown first, but only if no
        /// background is set yet, and the remote result then replaces it when it returns a path.
        /// Any exception stops the sequence and leaves the background as it was.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                var bg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

                if (!string.IsNullOrEmpty(bg))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(bg);

                    }
                }

                // Runs before the remote fetch so the fetch sees the state left by this check.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);


                // An empty or null result leaves the local image in place.
                string backImageSource = await GetBackgroundImage(screenid: ScreenID_for_bg);

                if (!string.IsNullOrEmpty(backImageSource))
                {

                    Background = ImageSource.FromFile(backImageSource);
                }




            }

            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Reads any value stored in secure storage under the screen id, or uses an empty string if
        /// there is none, and passes it to GetImageTask.GetImage with the app id, version and scale
        /// from Config. On any exception it clears the image flag and returns App.BgAppReport() as
        /// the path. The finally block clears the screen-wide OperationInProgress flag whatever the
        /// outcome.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // Records whether this call turned on ImageOperationInProgress, so that on success
                // it clears only a flag it set itself.
                bool running = false;

                var storage = string.Empty;
                storage = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";

                // An empty stored value turns on the image-loading indicator for the duration of
                // the fetch.
                if (storage == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }

                var result = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storage, Config.Scale);

                if (running)
                {
                    ImageOperationInProgress = false;
                }

                return result;
            }

            catch (Exception)
            {
                ImageOperationInProgress = false;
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
