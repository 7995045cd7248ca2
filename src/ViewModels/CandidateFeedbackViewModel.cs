/*
 * Backs a candidate feedback screen by exposing bindable background, error message, user name,
 * user id and user photo properties, each raising a change notification only when its value
 * actually changes. The constructor starts loading the background without waiting for it, then
 * copies the user's photo, name and id from Models.User. Loading first shows any locally stored
 * image, then runs the consistency check, then asks the server through GetBackgroundImage and
 * replaces the background when a path comes back. Any exception during loading is swallowed, so
 * the screen keeps whatever background it already had.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class CandidateFeedbackViewModel : BaseViewModel
    {
        /// <summary>
        /// Screen key used for the local image lookup, the consistency check, the secure storage
        /// key and the server request.
        /// </summary>
        public const string ScreenID_for_bg = "12";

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
        private string _username;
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
        private string _userid;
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
        private ImageSource _userphoto;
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
        public CandidateFeedbackViewModel()
        {
            // SetImages is async void, so the constructor goes on before any image is loaded and
            // Background may be set later, after the view is bound.
            SetImages();
            this.UserPhoto = Models.User.Image;
            this.UserName = Models.User.Name;
            this.UserId = Models.User.Id;
        }

        // gets and sets backgorund images
        private async void SetImages()
        {
            try
            {
                //to get background image from local and set it
                string img_name_local = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                // The Background == null test keeps a local image from replacing a background that
                // has already been set.
                if (!string.IsNullOrEmpty(img_name_local) && Background == null)
                {
                    Background = ImageSource.FromFile(img_name_local);
                }

                //to check if image is set locally and db value isn't inconsistent with it
                await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);

                //to fetch latest image from server and update UI
                string bgSource = await GetBackgroundImage(ScreenID_for_bg);

                // A null or empty result leaves the locally loaded background in place.
                if (!String.IsNullOrEmpty(bgSource))
                {
                    Background = ImageSource.FromFile(bgSource);
                }
            }
            catch (System.Exception)
            {
            }

        }
        // gets backgorund images
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // Records whether this call raised the busy indicator.
                bool running = false;

                // The stored value for the screen id is passed as the image URL to the image
                // request; when the key is missing it is an empty string.
                string storedImageUrl = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid, null) : "";

                // The busy indicator is raised only when no stored image URL exists for this
                // screen.
                if (storedImageUrl == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                // Scale, version and app id come from Models.Config. The stored value is sent
                // along, so the request may differ depending on whether an image was stored
                // before.
                string imgsource = await Tasks.GetImageTask.GetImage(Models.Config.Appid, Models.Config.Version, screenid,
                    storedImageUrl, Models.Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return imgsource;
            }
            catch (Exception)
            {
                // Any failure returns the value of App.BgAppReport() instead of an image path.
                // SetImages uses it as a file path when it is not empty.
                return App.BgAppReport();
            }
            finally
            {
                // Runs on every exit, including exceptions, so the indicator is cleared even when
                // it was raised elsewhere.
                OperationInProgress = false;
            }
        }


    }
}
