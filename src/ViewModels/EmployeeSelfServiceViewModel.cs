/*
 * Supplies the employee self-service screen with its menu entries and background image. The menu
 * starts from a fixed list of ten names and is trimmed against the server-provided
 * App.GetMenuItems. Background images follow a cached-then-remote path: a locally stored file is
 * shown first, then GetBackgroundImage fetches the current one. That image work raises its own
 * ImageOperationInProgress flag, separate from OperationInProgress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models.EmpProfile;
using JalveTo.Models;
using JalveTo.Tasks;
using JalveTo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Xml.Linq;
using Plugin.SecureStorage;

namespace JalveTo.ViewModels
{
    public class EmployeeSelfServiceViewModel : BaseViewModel
    {
        #region --Public properties--

        public const string ScreenID_for_bg = "5";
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

        private ObservableCollection<EmployeeSelfService> _empSelfService;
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

        /// <summary>
        /// Busy flag for background downloads only, kept separate from OperationInProgress, which
        /// InitialiseViewModel drives.
        /// </summary>
        private bool _imageoperations;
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

        public EmployeeSelfServiceViewModel()
        {
        }

        public async Task InitialiseViewModel()
        {
            OperationInProgress = true;
            OperationInProgress = false;
        }

        public async Task refresh()
        {
            await InitialiseViewModel();
        }

        /// <summary>
        /// Menu names are matched in upper case against these entries. Server items whose
        /// ParentTile contains "self service", in any letter case, are removed so they do not
        /// appear twice. With no server menu, all ten entries are shown.
        /// </summary>
        public ObservableCollection<EmployeeSelfService> GetEmployeeSelfServiceMenu()
        {
            // The order of these Add calls is the order of the returned collection.
            List<string> temp = new List<string>();
            temp.Add("RAISE VISITOR REQUEST");
            temp.Add("REQUEST FOR TEMPORARY ID");
            temp.Add("COMPETENCY CORNER");
            temp.Add("MY ALLOCATION DETAILS");
            temp.Add("SCAN VISITING CARD");
            temp.Add("HRMS");
            temp.Add("OFFICE ACCESS REQUEST");
            temp.Add("GENERATE SALARY CERTIFICATE");
            temp.Add("REPORTING MANAGER CHANGE");
            temp.Add("PM HANDBOOK");
            if (App.GetMenuItems != null)
            {
                foreach (var item in App.GetMenuItems.Where(x => x.ParentTile.ToLower().Contains("self service")))
                {
                    // Example: a server item named "Hrms" under a tile called "Employee Self
                    // Service" upper-cases to "HRMS" and removes that entry; names not in the list
                    // are ignored.
                    if (temp.Contains(item.MenuName.ToUpper()))
                    {
                        temp.Remove(item.MenuName.ToUpper());
                    }
                }
            }
            // The remaining names keep their original order and each becomes one
            // EmployeeSelfService with only type set.
            var Values = new ObservableCollection<EmployeeSelfService>();
            foreach (var item in temp)
            {
                Values.Add(new EmployeeSelfService() { type = item });
            }

            return Values;
        }
        #endregion
         

        #region --Images--

        /// <summary>
        /// Sets the locally stored background only when none is set yet, then replaces it with the
        /// remote result when that is non-empty. Exceptions stay inside this async void method.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                // local Images

                //FOR BG

                string bgimage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(bgimage) && Background == null)
                {
                    Background = ImageSource.FromFile(bgimage);

                }// FOR BG


                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string bg = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(bg))
                {
                    Background = ImageSource.FromFile(bg);
                }

            }
            catch (Exception e)
            {
            }

        }



        public async Task<string> GetBackgroundImage(string screenid)
        {

            // Declared outside the try so the finally block can tell whether this call raised the
            // flag.
            bool IsImageOps_running = false;
            try
            {
                string currentversion = CrossSecureStorage.Current.HasKey(screenid)
                   ? CrossSecureStorage.Current.GetValue(screenid)
                   : "";

                // Only a first download, with no stored version for the screen, raises
                // ImageOperationInProgress; refreshing a known image runs without it.
                if (currentversion == string.Empty)
                { ImageOperationInProgress = true; IsImageOps_running = true; }


                var imagePath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, currentversion, Config.Scale);

                if (IsImageOps_running)
                { ImageOperationInProgress = false; }
                return imagePath;
            }
            catch (Exception ex)
            {
                // A failed lookup falls back to the path from App.BgAppReport(), which SetImages
                // then uses if it is non-empty.
                return App.BgAppReport();
            }
            finally
            {
                // This clears ImageOperationInProgress when this call set it, even if the download throws.
                if (IsImageOps_running)
                { ImageOperationInProgress = false; }
            }


        }



        #endregion




    }

}
