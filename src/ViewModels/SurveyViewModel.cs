/*
 * Supplies a survey menu and a screen background image. GetSurveyMenu builds a new collection of
 * five Survey entries on every call, so changes a caller makes to one list never reach the next.
 * The image path first shows a locally stored file for the screen id, then asks GetImageTask for a
 * newer one using a version code kept in secure storage under that id, and binds the result to
 * Background. ImageOperationInProgress is raised only while an image is fetched with no stored
 * version code.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalveTo.Models.EmpProfile;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class SurveyViewModel : BaseViewModel
    {
        public ObservableCollection<Survey> GetSurveyMenu()
        {
            ObservableCollection<Survey> surveylist = new ObservableCollection<Survey>();
            // The @ prefix is C#'s verbatim identifier form, so this sets the member named type;
            // menu order follows the order of these Add calls.
            surveylist.Add(new Survey { @type = "NEW JOINEE ONBOARDING EXPERIENCE" });
            surveylist.Add(new Survey { @type = "NEW JOINEE WEEKLY STATUS" });
            surveylist.Add(new Survey { @type = "SUPERVISOR WEEKLY FEEDBACK" });
            surveylist.Add(new Survey { @type = "SUPERVISOR OVERALL FEEDBACK" });
            surveylist.Add(new Survey { @type = "RETAIL" });


            return surveylist;
        }

        #region Image Display
        public const string ScreenID_for_bg = "5";
        private ImageSource _background;
        /// <summary>
        /// The setter compares by reference and notifies only when a different ImageSource is
        /// assigned.
        /// </summary>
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

        public SurveyViewModel()
        {
           
        }

        public async Task InitialiseViewModel()
        {
            OperationInProgress = true;
            
            OperationInProgress = false;
            
                       
        }

        

        private async void SetImages()
        {
            try
            {
                string img = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                // The local file is used only while Background is null, so it never replaces an
                // image that is already bound.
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
            bool Running = false;
            try
            {
                // With no secure storage entry for the screen id the version code is empty, which
                // marks a first download and is the only case that raises
                // ImageOperationInProgress.
                string bg_versioncode = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (bg_versioncode == string.Empty)
                {
                    ImageOperationInProgress = true;
                    Running = true;
                }
                string img = await GetImageTask.GetImage(Models.Config.Appid, Models.Config.Version, screenid, bg_versioncode, Models.Config.Scale);
                if (Running)
                {
                    ImageOperationInProgress = false;
                }
                return img;
            }
            catch (Exception)
            {
                if (Running)
                {
                    ImageOperationInProgress = false;
                }
                // The flag set above is cleared before App.BgAppReport's value is returned in
                // place of a file path.
                return App.BgAppReport();
            }
            finally
            {
                // Clears OperationInProgress on every path, even though this method never sets it.
                OperationInProgress = false;
            }
        }
        #endregion

        private ObservableCollection<EmployeeSelfService> _empSelfService;
        private bool _imageoperations;

        public ObservableCollection<EmployeeSelfService> EmpSelfService
        {
            get { return _empSelfService; }
            set
            {
                if (_empSelfService != value)
                {
                    _empSelfService = value;
                    OnPropertyChanged(nameof(EmpSelfService));
                }
            }
        }

        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged(nameof(ImageOperationInProgress));
                }
            }
        }


        public async Task refresh()
        {

            await InitialiseViewModel();
        }
    }
}
