/*
 * Holds the background image for a terms and conditions screen. SetImages takes the screen id as a
 * parameter and shows a locally stored image when none is bound. It then lets a non-empty fetched
 * path replace that image, swallowing any exception. GetBackgroundImage looks up the cached
 * version code in secure storage by that id and raises OperationInProgress only for a first fetch,
 * when no code is stored.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class TermsndConditionsVM : BaseViewModel
    {
        #region Backgroundimage

        private ImageSource _background;

        public ImageSource BackgroundImage
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(BackgroundImage));
                }
            }
        }




        #endregion
        public void refresh()
        {

        }
        private async void SetImages(string id)
        {
            try
            {
                string img = await GetImageTask.GetImageLocal(id, "Images");
                if (!string.IsNullOrEmpty(img) && BackgroundImage == null)
                {
                    BackgroundImage = ImageSource.FromFile(img);

                }
                await GetImageTask.CheckInconsistency(id);
                //caches the screen bg img if available
                string img2 = await GetBackgroundImage(id);
                if (!string.IsNullOrEmpty(img2))
                {
                    BackgroundImage = ImageSource.FromFile(img2);
                }

            }
            catch (Exception) { }
        }

        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool Running = false;
                string bg_versioncode =
                    Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ?
                    Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (bg_versioncode == string.Empty)
                {
                    // The shared OperationInProgress flag is used here rather than a separate
                    // image flag, so a first download shows the general busy state.
                    OperationInProgress = true;
                    Running = true;
                }
                string img = await GetImageTask.GetImage(Models.Config.Appid, Models.Config.Version, screenid, bg_versioncode, Models.Config.Scale);
                if (Running)
                {
                    OperationInProgress = false;
                }
                return img;
            }
            catch (Exception)
            {
                // Returns App.BgAppReport's value on failure; the finally below then clears
                // OperationInProgress on every path, including when this method did not set it.
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

    }
}
