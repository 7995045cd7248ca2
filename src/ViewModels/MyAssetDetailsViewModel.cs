/*
 * View model for a screen listing the assets assigned to one employee. The constructor records the
 * employee's identity and whether the network was reachable. AssetdetailsData fetches the asset
 * list and sets IsMainGrid, IsNoAssets and NoInternet, which choose between the list, an empty
 * state and an offline state. ShowOrHideAssetDetails expands or collapses one asset at a time.
 * GetCategoryMapping loads the categories for a category code, and SetImages and
 * GetBackgroundImage pick a background image. Both fetch methods set the shared
 * OperationInProgress flag at the start and clear it in their finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using JalveTo.Services;
using JalveTo.Models;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Essentials;
using SegmentedControl.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using static JalveTo.Models.Config;
using JalveTo.Views;
using Microsoft.AppCenter.Analytics;
using JalveTo.Models.ITOnboarding;

namespace JalveTo.ViewModels
{
    public class MyAssetDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The same screen id is used as the key for the local image lookup, the consistency check
        /// and the secure storage entry read in GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "5";
        /// <summary>
        /// Starts at -1. It is public, so writing the field directly skips the change notification
        /// that the SelectedIndex property raises.
        /// </summary>
        public int _selectedIndex=-1;
        /// <summary>
        /// Remembers the last asset passed to ShowOrHideAssetDetails, so the next call can tell
        /// whether to toggle that asset or switch to another one.
        /// </summary>
        EmployeeAssetDetail _oldMyAssetDetails;
        ObservableCollection<EmployeeAssetDetail> _myAssetDetails;
        ImageSource _userphoto;
        string _username;
        bool _isComments;
        string _userid;
        /// <summary>
        /// Starts true, so the main grid is visible until a load result or an offline state sets it
        /// to false.
        /// </summary>
        bool _isMainGrid = true;                
        public bool _isnNoAsset;
        ImageSource _background;        
        bool _imageoperations;
        bool _operationInProgressIndicator;
        string _description;
        bool _isDescription = false;
        public bool _isEnableInfoPopup = false;
        List<Category> _assetCategory = null;

        /// <summary>
        /// Every property setter below raises PropertyChanged only when the new value differs.
        /// Assigning the same collection instance again notifies nothing.
        /// </summary>
        public ObservableCollection<EmployeeAssetDetail> MyAssetDetails
        {
            get => _myAssetDetails;
            set
            {
                if (_myAssetDetails != value)
                {
                    _myAssetDetails = value;
                    OnPropertyChanged(nameof(MyAssetDetails));
                }
            }
        }
        public ImageSource UserPhoto
        {
            get => _userphoto;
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
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }

        public bool IsComments
        {
            get => _isComments;
            set
            {
                if (_isComments != value)
                {
                    _isComments = value;
                    OnPropertyChanged(nameof(IsComments));
                }
            }
        }

        public string UserId
        {
            get => _userid;
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }

        /// <summary>
        /// Set to true when a load returns no usable assets. The offline path sets it to false, so
        /// the offline view is shown instead of the empty state.
        /// </summary>
        public bool IsNoAssets
        {
            get => _isnNoAsset;
            set
            {
                if (_isnNoAsset != value)
                {
                    _isnNoAsset = value;
                    OnPropertyChanged(nameof(IsNoAssets));
                }
            }
        }



        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }
        public bool ImageOperationInProgress
        {
            get => _imageoperations;
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged(nameof(ImageOperationInProgress));
                }
            }
        }

        public bool OperationInProgressIndicator
        {
            get => _operationInProgressIndicator;
            set
            {
                if (_operationInProgressIndicator != value)
                {
                    _operationInProgressIndicator = value;
                    OnPropertyChanged(nameof(OperationInProgressIndicator));
                }
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        public bool IsDescription
        {
            get => _isDescription;
            set
            {
                if (_isDescription != value)
                {
                    _isDescription = value;
                    OnPropertyChanged(nameof(IsDescription));
                }
            }
        }

        public bool IsMainGrid
        {
            get => _isMainGrid;
            set
            {
                if (_isMainGrid != value)
                {
                    _isMainGrid = value;
                    OnPropertyChanged(nameof(IsMainGrid));
                }
            }
        }

        public bool IsEnableInfoPopup
        {
            get => _isEnableInfoPopup;
            set
            {
                if (_isEnableInfoPopup != value)
                {
                    _isEnableInfoPopup = value;
                    OnPropertyChanged(nameof(IsEnableInfoPopup));
                }
            }
        }

        public List<Category> AssetCategory
        {
            get => _assetCategory;
            set
            {
                if (_assetCategory != value)
                {
                    _assetCategory = value;
                    OnPropertyChanged(nameof(AssetCategory));
                }
            }
        }


        /// <summary>
        /// Network reachability is checked only here. AssetdetailsData reads NoInternet and never
        /// checks again, so a page created while offline stays in the offline state for that
        /// instance.
        /// </summary>
        public MyAssetDetailsViewModel(string id, string name, ImageSource photo)
        {

            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else { NoInternet = false; }
            UserPhoto = photo;
            UserName = name;
            UserId = id;
        }

        /// <summary>
        /// Trace: the first tap on A expands A and remembers it. A second tap on A collapses A. A
        /// later tap on B collapses A, then expands B. Each changed item is redrawn so the list
        /// shows its new IsVisible value.
        /// </summary>
        public void ShowOrHideAssetDetails(EmployeeAssetDetail asset)
        {

            // The == comparison decides between toggling the same asset and switching to a
            // different one.
            if (_oldMyAssetDetails == asset)
            {
                asset.IsVisible = !asset.IsVisible;
                RedrawAsset(asset);
            }
            else
            {
                if (_oldMyAssetDetails != null)
                {
                    _oldMyAssetDetails.IsVisible = false;
                    RedrawAsset(_oldMyAssetDetails);
                }
                asset.IsVisible = true;
                RedrawAsset(asset);

            }

            _oldMyAssetDetails = asset;


        }


        /// <summary>
        /// Loads the assets for empId and sets the view flags for the three outcomes: assets found,
        /// none found, or offline.
        /// </summary>
        public async Task AssetdetailsData(string empId)
        {
            OperationInProgress=true;
            try
            {
                if (!NoInternet)
                {

                    string url = Config.AssetDetails;
                    string queryString = "?empId=" + empId;
                    var sb = new StringBuilder();
                    // A null result is treated below as no data, the same as an empty list.
                    AssetDetails MyAssetdetails = await ServiceProvider.GetHttpService().GetAsync<AssetDetails>(queryString, url, sb, true, true, false, false);



                    if (MyAssetdetails != null)
                    {
                        // Replaces the whole collection rather than updating items, so the list
                        // rebinds. A null employeeAssetDetails makes the ObservableCollection
                        // constructor throw, and that exception is handled by the catch below,
                        // which only logs it.
                        MyAssetDetails = new ObservableCollection<EmployeeAssetDetail>(MyAssetdetails.employeeAssetDetails);
                        OperationInProgress = false;
                        IsNoAssets = false;


                        // && binds tighter than ||, so this reads (non-null and empty) or
                        // (non-null with one item whose assetId is ""). A response holding a
                        // single entry with an empty assetId therefore counts as having no assets.
                        if (MyAssetDetails != null && MyAssetDetails.Count == 0 || MyAssetDetails != null && MyAssetDetails.Count == 1
                            && MyAssetDetails[0].assetId == "")
                        {

                            IsNoAssets = true;
                            IsMainGrid = false;

                        }

                    }

                    else
                    {
                        // A null response hides the grid and shows the empty state. No error alert
                        // is shown here.
                        IsMainGrid = false;
                        IsNoAssets = true;
                        OperationInProgress = false;
                    }


                }
                else
                {
                    // Offline: the grid is hidden and IsNoAssets is cleared, so only the offline
                    // state applies.
                    NoInternet = true;
                    IsMainGrid = false;
                    IsNoAssets = false;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the view flags keep whatever values
                // they had when the exception was thrown.
                Config.WriteLogInfo(e.Message, e.StackTrace, "", "", "MyAssetDetails", "");
            }
            finally
            {
                // Clears the busy flag on every path, including after an exception.
                OperationInProgress = false;
            }
        }


        /// <summary>
        /// Queries with Config.UserId, not this page's UserId. AssetCategory is replaced only when
        /// the response holds a non-empty category list. An empty or missing list leaves the
        /// previous categories in place.
        /// </summary>
        public async Task GetCategoryMapping(string categoryCode)
        {
            OperationInProgress=true;
            try
            {
                string url = Config.GetCategoryMappingUrl;
                string queryString = "?empId=" + Config.UserId + "&categoryCode=" + categoryCode;
                var sb = new StringBuilder();
                CategoryMapping categoryMapping = await ServiceProvider.GetHttpService().GetAsync<CategoryMapping>(queryString, url, sb, true, true, false, false);

                if (categoryMapping != null)
                {
                    // Each level is checked for null before Any() is called, so a partial response
                    // cannot throw here.
                    if (categoryMapping.categoryDetails != null && categoryMapping.categoryDetails.categories != null && categoryMapping.categoryDetails.categories.Any())
                    {

                        AssetCategory = categoryMapping.categoryDetails.categories;
                        OperationInProgress = false;
                    }
                    else
                    {
                        OperationInProgress = false;
                    }
                }
                else
                {
                    IsMainGrid = false;
                    // The alert is posted to the main thread and not awaited. This method
                    // therefore carries on and runs its finally block before the alert appears.
                    // The alert is skipped when NoInternet is set.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (!NoInternet)
                        {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Backend Service is not available . Please try again later.", "OK");
                        }
                    });
                    OperationInProgress = false;
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo(e.Message, e.StackTrace, "", "", "MyAssetCategoryMapping", "");

            }
            finally
            {
                OperationInProgress = false;
            }


        }

      

        /// <summary>
        /// Because this is async void, callers cannot await it, and the empty catch discards every
        /// failure. A cached local image is shown first. A freshly resolved path then replaces it
        /// when one is returned.
        /// </summary>
        async void SetImages()
        {

            try
            {
                var LocalImage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

                if (!string.IsNullOrEmpty(LocalImage))
                {
                    // The cached file is applied only when no background is set yet, so it never
                    // overwrites an image already on screen.
                    if (Background == null)
                        Background = ImageSource.FromFile(LocalImage);
                }
                // Runs before GetBackgroundImage, so the image lookup happens only after this
                // check has finished.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var bg = await GetBackgroundImage(ScreenID_for_bg);

       


                // An empty or null path leaves the current background unchanged.
                if (!string.IsNullOrEmpty(bg))
                {
                    Background = ImageSource.FromFile(bg);
                }

            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// Returns the path from GetImageTask.GetImage. On any exception it returns
        /// App.BgAppReport() instead, so callers always get a value rather than an exception.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // The value stored under the screen id is passed to GetImage as its image URL.
                // If nothing is stored, the empty string is passed.
                var storedImageUrl = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                var imagePath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storedImageUrl, Config.Scale);
                
                return imagePath;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }


        void RedrawAsset(EmployeeAssetDetail asset)
        {
            // MyAssetDetails must already be loaded: calling this while the collection is null
            // throws a NullReferenceException, which ShowOrHideAssetDetails does not catch.
            int oldIndex = MyAssetDetails.IndexOf(asset);
            if (oldIndex < 0)
                return;
            MyAssetDetails.Remove(asset);
            // Removing and re-inserting at the same index raises a collection change, so the list
            // redraws this item with its new IsVisible value. If the asset is not in the
            // collection, IndexOf returns -1 and nothing is changed.
            MyAssetDetails.Insert(oldIndex, asset);
        }

    }
}
