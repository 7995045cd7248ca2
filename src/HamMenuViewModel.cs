/*
 * Holds the signed-in user's photo, name and id for a hamburger menu and builds its list of menu
 * entries. The constructor copies these values from User, gets the profile cache through
 * DependencyService, fills MenuItems, and then listens for the cache's update event. When the
 * cache reports an update, the photo and name are copied again from User and the listener removes
 * itself, so only the first update after subscribing is picked up.
 */
using System.Collections.ObjectModel;
using JalveTo.Cache;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalveTo
{
    public class HamMenuViewModel : BaseViewModel
    {
        private ImageSource _userphoto;
        private string _userphotostream;
        private string _username;
        private string _userid;
        /// <summary>
        /// Set in the constructor, and the subscribe and unsubscribe methods use it, so they need
        /// the constructor to have run first.
        /// </summary>
        private IProfileCache _profileCache;

        public ObservableCollection<MenuItem> MenuItems { get; set; }

        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes, so
                // assigning the same value again causes no UI refresh.
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }

        public string UserPhotoStream
        {
            get { return _userphotostream; }
            set
            {
                if (_userphotostream != value)
                {
                    _userphotostream = value;
                    OnPropertyChanged("UserPhotoStream");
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
                    OnPropertyChanged("UserName");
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
                    OnPropertyChanged("UserId");
                }
            }
        }

        public HamMenuViewModel()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            // UserId must be set before GetMenuItems runs, because the optional entries there are
            // chosen by the id.
            UserId = User.Id;
            UserPhotoStream = User.ImageStream;
            _profileCache = DependencyService.Get<IProfileCache>();
            GetMenuItems();
            SubscribeCacheEvents();
        }

        public void SubscribeCacheEvents()
        {
            // Removing the handler before adding it keeps it attached at most once, even if this
            // method is called many times.
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
            _profileCache.OnProfileCacheUpdated += ProfileCache_OnCacheUpdated;
        }

        private void ProfileCache_OnCacheUpdated()
        {
            // Only the photo and name are refreshed here, so UserId and UserPhotoStream keep their
            // constructor values.
            UserPhoto = User.Image;
            UserName = User.Name;
            // After this, later cache updates are ignored until SubscribeCacheEvents is called
            // again.
            UnSubscribeCacheEvents();
        }

        public void UnSubscribeCacheEvents()
        {
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
        }

        private async void GetMenuItems()
        {
            // A new collection replaces any earlier one. Entries show in the order they are added,
            // with the optional ones placed between the fixed ones.
            MenuItems = new ObservableCollection<MenuItem>();
            MenuItems.Add(new MenuItem() { Title = "HOME" });
            MenuItems.Add(new MenuItem() { Title = "MY PROFILE" });
            MenuItems.Add(new MenuItem() { Title = "RATE THE APP" });
            MenuItems.Add(new MenuItem() { Title = "HELP & SUPPORT" });
            // ADMIN is added only when the id matches one of these four fixed values.
            if (UserId == "U10001" || UserId == "U10002" || UserId == "U10003" || UserId == "U10004")
            {
                MenuItems.Add(new MenuItem() { Title = "ADMIN" });
            }

            MenuItems.Add(new MenuItem() { Title = "ABOUT" });
            MenuItems.Add(new MenuItem() { Title = "TERMS AND CONDITIONS" });
            MenuItems.Add(new MenuItem() { Title = "Log" });

            // The empty check comes first, so a null or empty id skips the Config call and leaves
            // this entry out.
            if (!string.IsNullOrEmpty(UserId) && Config.EnableNewsNoonMenuForEmployeeId(UserId))
            {
                MenuItems.Add(new MenuItem() { Title = "NEWS @ NOON" });
            }

            // This uses the same guard as above, so OLD_PROFILE is added only when
            // Config.LogWriteEmployeeId accepts a non-empty id.
            if (!string.IsNullOrEmpty(UserId) && Config.LogWriteEmployeeId(UserId))
            {
                MenuItems.Add(new MenuItem() { Title = "OLD_PROFILE" });
            }

            // SETTINGS and SIGN OUT always close the list, whatever the id.
            MenuItems.Add(new MenuItem() { Title = "SETTINGS" });
            MenuItems.Add(new MenuItem() { Title = "SIGN OUT" });
        }

    }
}
