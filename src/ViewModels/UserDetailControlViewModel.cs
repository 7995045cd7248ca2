/*
 * Supplies the user header and background for a page. The constructor copies the User model's
 * photo, name and id, and each new value of ScreendIDForBG starts a background reload for that
 * screen. The reload shows a locally cached image when none is shown yet and runs
 * CheckInconsistency. It then fetches the current image using the version id stored in secure
 * storage under the screen id. A one-slot SemaphoreSlim makes overlapping reloads run one after
 * another.
 */
using Plugin.SecureStorage;
using System;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class UserDetailControlViewModel : BaseViewModel
    {

        #region constructor
        public UserDetailControlViewModel()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
        }
        #endregion constructor

        #region ui display
        private string _screenIDForBg;
        public string ScreendIDForBG
        {
            get { return _screenIDForBg; }
            set
            {
                // SetBackImage is async void, so the setter raises the change and returns while
                // the image is still loading.
                if (!value.Equals(_screenIDForBg))
                {
                    _screenIDForBg = value;
                    SetBackImage();
                    OnPropertyChanged("ScreendIDForBG");
                }
            }
        }


        ImageSource _userphoto;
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

        string _username;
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

        string _userid;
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
                    OnPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// The setter raises a change on every assignment, even when the value is equal.
        /// </summary>
        string _secondaryDetails;
        public string SecondaryDetails
        {
            get
            {
                return _secondaryDetails;
            }
            set
            {
                _secondaryDetails = value;
                OnPropertyChanged("SecondaryDetails");
            }
        }
        #endregion ui display

        #region background images
        /// <summary>
        /// Initial count 1: only one SetBackImage runs at a time, and each waits until the one
        /// before it releases.
        /// </summary>
        SemaphoreSlim _mutex = new SemaphoreSlim(1);

        private async void SetBackImage()
        {
            // An empty id returns before taking the slot, so there is nothing to release.
            if (string.IsNullOrEmpty(ScreendIDForBG))
            {
                return;
            }
            // The wait comes before the try, so the Release in finally runs only once the slot is
            // held, including after an exception that the empty catch swallows.
            await _mutex.WaitAsync();
            try
            {
                OperationInProgress = true;
                string bg = await GetImageTask.GetImageLocal(ScreendIDForBG, "Images");
                // When a background is already shown, the cached image is skipped, so after a
                // screen change the previous background stays until the fetched one replaces it.
                if (!string.IsNullOrEmpty(bg) && Background == null)
                {
                    Background = ImageSource.FromFile(bg);
                }
                await GetImageTask.CheckInconsistency(ScreendIDForBG);
                string bgimage = await GetBackgroundImage(ScreendIDForBG);
                if (!string.IsNullOrEmpty(bgimage))
                {
                    Background = ImageSource.FromFile(bgimage);
                }
            }
            catch (Exception) { }
            finally { OperationInProgress = false; _mutex.Release(); }
        }

        /// <summary>
        /// Fetches using the stored version id, or an empty string when none is stored; any
        /// exception returns the path from App.BgAppReport instead.
        /// </summary>
        private async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string versionid = CrossSecureStorage.Current.HasKey(screenid) ?
               CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, versionid, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }
        #endregion background images
    }
}
