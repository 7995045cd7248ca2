/*
 * Drives a menu page that lists Power BI reports and dashboards grouped under collapsible headers.
 * CheckTheAcessPermission loads the flat item list through GetDashboardAndReport, groups it by
 * each item's Parent into ReportsAndDashboards, and publishes those groups as PowerBiCollection
 * for binding. Groups built at load and by the favorites switch keep their items in PowerBiData
 * and show no children until OnHeaderTapped copies the items into the group itself. The favorites
 * switch, the search text and the favorite icon command all rebuild or edit PowerBiCollection from
 * ReportsAndDashboards, and picking an item opens a dashboard or report page after a network
 * check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using JalveTo.Models;
using JalveTo.Models.PowerBi;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Tasks;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using JalveTo.Views.PowerBi;
using Xamarin.Forms;

namespace JalveTo
{
    public class PowerBiMenuViewModel : BaseViewModel
    {

        /// <summary>
        /// Screen key and folder passed to GetImageTask.GetImageLocal by GetBackGroundImage to find
        /// the locally stored background image.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        public const string ImageFile = "Images";

        /// <summary>
        /// Label and switch colors start from the resource values used while the favorites switch
        /// is off; FavoriateSwitchToggled swaps in the highlighted keys when it is on. These field
        /// initializers read Application.Current.Resources, so the application resources must be
        /// loaded before this view model is built.
        /// </summary>
        private Color favoriatelblColor = (Color)Application.Current.Resources["DimTextColor"];
        /// <summary>
        /// Page whose Navigation stack GoToDetailPage pushes the detail pages onto.
        /// </summary>
        readonly PowerBiMenuPage menuPageInstance;
        private bool isData;
        private ImageSource backgroundimage;

        private Color onColor = (Color)Application.Current.Resources["SWitchOnColor"];
        private Color thumbColor = (Color)Application.Current.Resources["SwitchThumbColor"];



        /// <summary>
        /// Master grouping built by CheckTheAcessPermission. Every filtered or searched view is
        /// rebuilt from it, and each group's PowerBiData holds the full item list for that header.
        /// </summary>
        List<PowerBiGroupingModel> ReportsAndDashboards = new List<PowerBiGroupingModel>();
        public bool IsData { get { return isData; } set { isData = value; OnPropertyChanged("IsData"); } }
        public ImageSource Backgroundimage { get { return backgroundimage; } set { backgroundimage = value; OnPropertyChanged("Backgroundimage"); } }

        PowerBiModel selectedItem;
        public PowerBiModel SelectedItem
        {
            get { return selectedItem; }
            // Selecting an item navigates at once. GoToDetailPage sets this back to null
            // afterwards, and the null check stops that reset from starting another navigation, so
            // the same row can be chosen again.
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
                if (SelectedItem == null) return;
                GoToDetailPage();
            }
        }


        ObservableCollection<PowerBiGroupingModel> powerBiCollection;
        bool isRecord;
        bool isFavoriateToggled;
        /// <summary>
        /// Set while a favorite request is in flight, so further taps on favorite icons are ignored
        /// until the reply is handled.
        /// </summary>
        bool IsOperationProgress;
        private readonly IAppConfig _appConfig;
        IDataBaseAccess _dataBaseAccess;
        string DbPath;

        public ObservableCollection<PowerBiGroupingModel> PowerBiCollection
        {
            get { return powerBiCollection; }
            set
            {
                powerBiCollection = value;
                OnPropertyChanged("PowerBiCollection");
            }
        }

        public Color FavoriatelblColor
        {
            get { return favoriatelblColor; }
            set { favoriatelblColor = value; OnPropertyChanged("FavoriatelblColor"); }
        }

        public bool IsRecord
        {
            get { return isRecord; }
            set
            {
                isRecord = value;
                OnPropertyChanged("IsRecord");
            }
        }


        /// <summary>
        /// Flat list from the last load. The filtering methods treat null or empty here as nothing
        /// loaded yet and return early, and GoToDetailPage checks a selection against it by Id.
        /// </summary>
        List<PowerBiModel> powerBiDataFromAPI;
        public bool IsFavoriateToggled
        {
            get { return isFavoriateToggled; }
            // Every assignment, even of the same value, rebuilds PowerBiCollection through
            // FavoriateSwitchToggled.
            set
            {
                isFavoriateToggled = value;
                OnPropertyChanged("IsFavoriateToggled");
                FavoriateSwitchToggled();
            }
        }

        /// <summary>
        /// Rebuilds PowerBiCollection for the favorites switch. When on, it keeps one header-only
        /// group for each master group holding at least one favorite; when off, one header-only
        /// group for each distinct Parent. The new groups carry neither children nor PowerBiData,
        /// so items appear only after OnHeaderTapped fills them.
        /// </summary>
        public void FavoriateSwitchToggled()
        {
            try
            {
                if (IsFavoriateToggled)
                {
                    // Returns before the colors change, so with nothing loaded the switch keeps
                    // its off styling.
                    if (powerBiDataFromAPI == null || powerBiDataFromAPI.Count() == 0) return;
                    OnColor = (Color)Application.Current.Resources["SelectedSwitchOnColor"];
                    ThumbColor = (Color)Application.Current.Resources["SelectedSwitchThumbColor"];
                    FavoriatelblColor = (Color)Application.Current.Resources["HighlightedTextColor"];
                    List<PowerBiGroupingModel> powerBiDataTemp = new List<PowerBiGroupingModel>();

                    // Copies only Title and Header; OnHeaderTapped later finds the favorites by
                    // matching Header against ReportsAndDashboards.
                    foreach (var item in ReportsAndDashboards.ToList())
                    {
                        if (item.PowerBiData.Where(x => x.IsFavorate.Equals(true)).Count() > 0)
                        {
                            PowerBiGroupingModel powerBiGroupingModelNew = new PowerBiGroupingModel();
                            powerBiGroupingModelNew.Title = item.Title;
                            powerBiGroupingModelNew.Header = item.Header;
                            powerBiDataTemp.Add(powerBiGroupingModelNew);
                        }
                    }

                    PowerBiCollection = powerBiDataTemp.ToObservableCollection();
                    // IsRecord drives the empty-result state: it is true when no group holds a
                    // favorite.
                    if (PowerBiCollection == null || PowerBiCollection.Count() == 0)
                    {
                        IsRecord = true;
                    }
                    else
                    {
                        IsRecord = false;
                    }
                }
                else
                {
                    IsRecord = false;
                    OnColor = (Color)Application.Current.Resources["SWitchOnColor"];
                    ThumbColor = (Color)Application.Current.Resources["SwitchThumbColor"];
                    FavoriatelblColor = (Color)Application.Current.Resources["DimTextColor"];
                    List<PowerBiGroupingModel> listData = new List<PowerBiGroupingModel>();
                    var datadata = new PowerBiGroupingModel();
                    int count = 0;
                    // Makes one group per Parent; for a Parent already seen, only the Title of the
                    // latest group is overwritten, so each group ends up titled with the last item
                    // of that Parent. Example: items X then Y under parent P give one group with
                    // Header P and Title Y.
                    foreach (var item in ReportsAndDashboards)
                    {
                        foreach (var singleItem in item.PowerBiData)
                        {
                            if (listData.Any(x => x.Header.Equals(singleItem.Parent)))
                            {
                                count++;
                                datadata.Title = singleItem.Title;
                            }
                            else
                            {
                                count = 0;
                                datadata = new PowerBiGroupingModel();
                                datadata.Title = singleItem.Title;
                                datadata.Header = singleItem.Parent;
                                listData.Add(datadata);
                            }
                        }
                    }


                    listData = listData.Distinct().ToList();
                    PowerBiCollection = listData.ToObservableCollection();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the switch keeps its new value.
                Config.WriteLogInfo("FavoriateSwitchToggled", ex.Message, "", "", "PowerBiMenuViewModel");

            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. The feedback popup opens only when the
        /// device reports a network connection.
        /// </summary>
        public ICommand FeedbackCommandClicked => new Command(async () =>
        {
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false)) { 
                await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                return;
            }
            var FeedBackPopUp = new FeedBackPopUpPage();
            await PopupNavigation.Instance.PushAsync(FeedBackPopUp);
        });

        public Color OnColor
        {

            get
            {
                return onColor;
            }
            set
            {
                onColor = value;
                OnPropertyChanged("OnColor");
            }
        }

        public Color ThumbColor
        {

            get
            {
                return thumbColor;
            }
            set
            {
                thumbColor = value;
                OnPropertyChanged("ThumbColor");
            }
        }

        /// <summary>
        /// Bound to group headers; the command parameter is expected to be the tapped
        /// PowerBiGroupingModel.
        /// </summary>
        public ICommand HeaderTappedCommand => new Command<object>(OnHeaderTapped);


        /// <summary>
        /// Returns the application resource for the key, or null when the key is not defined.
        /// FavorateIconCommand casts the result to string, so those resource entries hold icon
        /// values as strings.
        /// </summary>
        private object GetThemeColor(string key)
        {
            if (Application.Current.Resources.TryGetValue(key, out var result))
                return result;

            return null;

        }

        /// <summary>
        /// Toggles an item's favorite state on the server and then mirrors it locally. The request
        /// sends the opposite of the current IsFavorate as "Y" or "N", with the user's AD id and
        /// the item's CategoryDetaildID; the local flags and icon change only after an OK reply.
        /// </summary>
        public ICommand FavorateIconCommand => new Command<object>(async data =>
        {
            var FavorateIcon = (string)GetThemeColor("FavColor");
            var FavorateIcon_Not = (string)GetThemeColor("FavColorN");
            // A tap made while a request is pending is dropped, not queued.
            if (!IsOperationProgress)
            {
                IsOperationProgress = true;
                IsBusy = true;
                PowerBiModel modelData = data as PowerBiModel;
                var FavorateImages = new PowerBiFavoriateModel();
                FavorateImages.userFavourites = new UserFavourites();
                if (!modelData.IsFavorate)
                    FavorateImages.userFavourites.isFavourite = "Y";
                else
                    FavorateImages.userFavourites.isFavourite = "N";
                string url = Config.SetFavoriateReportAndDashboard;
                string responseString = string.Empty;
                StringBuilder message = new StringBuilder();
                FavorateImages.userFavourites.empId = User.ADuserId;
                FavorateImages.userFavourites.categoryDetailsId = modelData.CategoryDetaildID;
                HttpResponseMessage response = await ServiceProvider.GetHttpService()
                                             .PostAsyncAsString<PowerBiFavoriateModel>(HttpMethod.Post, Common.Serialise(FavorateImages), url, message);
                // A null response is treated as a silent failure: the busy flags are cleared and
                // nothing changes locally.
                if (response == null)
                {
                    IsBusy = false;
                    IsOperationProgress = false;
                    return;
                }
                var test = await response.Content.ReadAsStringAsync();
                // Only an OK status flips the model; any other status shows the raw response body
                // in an alert.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        data = JsonConvert.DeserializeObject<FavReturnModel>(test);
                        // IsFavorate is the flag the filters read, isFavourite its string form and
                        // FavorateIcon the bound image, so all three are updated together.
                        if (!modelData.IsFavorate)
                        {
                            modelData.IsFavorate = true;
                            modelData.isFavourite = "Y";
                            modelData.FavorateIcon = FavorateIcon;
                        }
                        else
                        {

                            modelData.IsFavorate = false;
                            modelData.isFavourite = "N";
                            modelData.FavorateIcon = FavorateIcon_Not;
                            // In the favorites view an unfavorited item has to disappear. The
                            // displayed group holding it is found by item equality and dropped
                            // when none of its shown children is still a favorite; the first
                            // non-favorite child is then removed.
                            if (IsFavoriateToggled)
                            {
                                var caseToMove = PowerBiCollection.Where(x => x.Any(s => s.Equals(modelData))).FirstOrDefault();

                                if (caseToMove.Where(s => s.IsFavorate.Equals(true)).Count() == 0)
                                {
                                    PowerBiCollection.Remove(caseToMove);
                                }

                                var removedData = caseToMove.Where(s => s.IsFavorate.Equals(false)).FirstOrDefault();
                                if (removedData != null)
                                    PowerBiCollection.Any(x => x.Remove(removedData));
                                // An emptied favorites list switches the view to its no-record
                                // state.
                                if (PowerBiCollection == null || PowerBiCollection.Count() == 0)
                                {
                                    IsRecord = true;
                                }
                                else
                                {
                                    IsRecord = false;
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Parse or list-editing errors only reset the busy flags; the item keeps
                        // whatever local state was set before the failure.
                        IsBusy = false;
                        IsOperationProgress = false;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", test, "Cancel");
                }
                // Both OK and error replies end here, so the busy flags are released once a reply
                // has been handled.
                IsBusy = false;
                IsOperationProgress = false;
            }
        });

        /// <summary>
        /// Resolves app config and database access through DependencyService and computes DbPath
        /// from the current user's database name; MainView starts true so the main list area is
        /// shown before loading.
        /// </summary>
        public PowerBiMenuViewModel(PowerBiMenuPage menuPage)
        {
            menuPageInstance = menuPage;
            MainView = true;
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
            DbPath = _dataBaseAccess.DatabasePath(_appConfig.GetUserDbName());

        }

        string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Every change of the text reruns the search, so the list filters as the user
                // types.
                searchText = value;
                OnPropertyChanged("SearchText");

                SearchReportAndDashboard(SearchText);
            }
        }

        /// <summary>
        /// Runs the same search for an explicit search action, taking the command parameter as the
        /// text.
        /// </summary>
        public ICommand ReportAndDashboardSearchCommand => new Command<string>((string searchString) =>
        {
            SearchReportAndDashboard(searchString);
        });

        /// <summary>
        /// Rebuilds PowerBiCollection from ReportsAndDashboards for the given text and the
        /// favorites switch. Blank text restores the master groups or the favorite headers; text of
        /// two or more characters matches item titles without regard to case; one character shows
        /// the master groups, or the favorite headers when the switch is on. IsRecord is then set
        /// from whether the result is empty.
        /// </summary>
        void SearchReportAndDashboard(string searchText)
        {

            // Nothing is filtered until a load has produced items.
            if (powerBiDataFromAPI == null || powerBiDataFromAPI.Count() == 0) return;
            if (string.IsNullOrWhiteSpace(searchText))
            {
                if (IsFavoriateToggled)
                {
                    List<PowerBiGroupingModel> powerBiDataTemp = new List<PowerBiGroupingModel>();
                    foreach (var item in ReportsAndDashboards.ToList())
                    {
                        if (item.PowerBiData.Where(x => x.IsFavorate.Equals(true)).Count() > 0)
                        {
                            PowerBiGroupingModel powerBiGroupingModelNew = new PowerBiGroupingModel();
                            powerBiGroupingModelNew.Title = item.Title;
                            powerBiGroupingModelNew.Header = item.Header;
                            powerBiDataTemp.Add(powerBiGroupingModelNew);
                        }
                    }

                    PowerBiCollection = powerBiDataTemp.ToObservableCollection();
                }
                else
                {
                    // Without the switch the master groups are published again.
                    PowerBiCollection = ReportsAndDashboards.ToObservableCollection();
                }
                if (PowerBiCollection == null || PowerBiCollection.Count() == 0)
                {
                    IsRecord = true;
                    return;
                }
                else
                {
                    IsRecord = false;
                }
                return;
            }

            if (IsFavoriateToggled)
            {
                // Below two characters no title filter is applied.
                if (searchText.Length >= 2)
                {
                    List<PowerBiGroupingModel> powerBiDataTemp = new List<PowerBiGroupingModel>();
                    var childCollection = new PowerBiGroupingModel();
                    // Keeps only master groups with at least one favorite and, from each, the
                    // items whose lowercased Title contains the lowercased text; the loop below
                    // then skips non-favorites.
                    var parentCollection = ReportsAndDashboards.ToList().Where(x => x.PowerBiData.Any(s => s.IsFavorate.Equals(true))).Select(s => s.PowerBiData.Where(x => x.Title.ToLower().Contains(searchText.ToLower())));
                    if (parentCollection.Count() >= 1)
                    {
                        var counter = 0;
                        foreach (var parent in parentCollection)
                        {
                            foreach (var singleItem in parent)
                            {
                                if (singleItem.IsFavorate)
                                {
                                    // Search results are built with their children already filled
                                    // in. The first matching item of a Parent starts a new group;
                                    // later ones are inserted at the next index. Example: matches
                                    // A then B under parent P give counter 0 and group [A], then
                                    // counter 1 and Insert(1, B), giving [A, B] with Title B.
                                    if (powerBiDataTemp.Any(x => x.Header.Equals(singleItem.Parent)))
                                    {
                                        counter++;
                                        childCollection.Insert(counter, singleItem);
                                        childCollection.Title = singleItem.Title;                                     
                                        powerBiDataTemp.Add(childCollection);
                                    }
                                    else
                                    {
                                        counter = 0;
                                        childCollection = new PowerBiGroupingModel();
                                        childCollection.Add(singleItem);
                                        childCollection.Title = singleItem.Title;
                                        childCollection.Header = singleItem.Parent;
                                        powerBiDataTemp.Add(childCollection);
                                    }
                                }
                            }
                        }
                    }
                    // The loop appends a group again for each extra child; Distinct filters those
                    // repeats using the group type's equality.
                    powerBiDataTemp = powerBiDataTemp.Distinct().ToList();


                    PowerBiCollection = powerBiDataTemp.ToObservableCollection();
                }
                else
                {
                    // With a one-character search, the favorites view falls back to the
                    // header-only favorite groups that the switch builds.
                    List<PowerBiGroupingModel> powerBiDataTemp = new List<PowerBiGroupingModel>();
                    foreach (var item in ReportsAndDashboards.ToList())
                    {
                        if (item.PowerBiData.Where(x => x.IsFavorate.Equals(true)).Count() > 0)
                        {
                            PowerBiGroupingModel powerBiGroupingModelNew = new PowerBiGroupingModel();
                            powerBiGroupingModelNew.Title = item.Title;
                            powerBiGroupingModelNew.Header = item.Header;
                            powerBiDataTemp.Add(powerBiGroupingModelNew);
                        }
                    }
                    PowerBiCollection = powerBiDataTemp.ToObservableCollection();
                }
            }
            else if (searchText.Length >= 2)
            {
                List<PowerBiGroupingModel> powerBiDataTemp = new List<PowerBiGroupingModel>();
                var childCollection = new PowerBiGroupingModel();
                // Every master group contributes its items whose Title contains the text, both
                // compared in lowercase; groups without a match yield empty sequences and add
                // nothing.
                var parentCollection = ReportsAndDashboards.Select(s => s.PowerBiData.Where(x => x.Title.ToLower().Contains(searchText.ToLower())));
                if (parentCollection.Count() >= 1)
                {
                    var counter = 0;
                    foreach (var parent in parentCollection)
                    {
                        foreach (var singleItem in parent)
                        {
                            // Same grouping as the favorites search above, without the favorite
                            // check.
                            if (powerBiDataTemp.Any(x => x.Header.Equals(singleItem.Parent)))
                            {
                                counter++;
                                childCollection.Insert(counter, singleItem);
                                childCollection.Title = singleItem.Title;
                                powerBiDataTemp.Add(childCollection);
                            }
                            else
                            {
                                counter = 0;
                                childCollection = new PowerBiGroupingModel();
                                childCollection.Add(singleItem);
                                childCollection.Title = singleItem.Title;
                                childCollection.Header = singleItem.Parent;
                                powerBiDataTemp.Add(childCollection);
                            }
                        }
                    }
                }
                powerBiDataTemp = powerBiDataTemp.Distinct().ToList();
                PowerBiCollection = powerBiDataTemp.ToObservableCollection();
            }
            else
            {
                // A one-character search shows the master groups unfiltered.
                PowerBiCollection = ReportsAndDashboards.ToObservableCollection();
            }
            // IsRecord shows the no-record state when the search leaves nothing.
            if (PowerBiCollection == null || PowerBiCollection.Count() == 0)
            {
                IsRecord = true;
                return;
            }
            else
            {
                IsRecord = false;
            }
        }

        /// <summary>
        /// Opens the detail page for SelectedItem. Offline, it alerts and clears the selection.
        /// Otherwise it confirms the item exists in powerBiDataFromAPI by Id, pushes a
        /// DashboardTilePage for dashboards or a ReportMobileLayoutPage for every other ReportType,
        /// and clears the selection so the same item can be picked again.
        /// </summary>
        public async void GoToDetailPage()
        {
            try
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                    SelectedItem = null;
                    return;
                }
                var data = powerBiDataFromAPI.Find(x => x.Id.Equals(SelectedItem.Id));
                // An Id not found in the loaded list leaves the selection set and opens nothing.
                if (data == null) return;
                if (SelectedItem.ReportType == Models.PowerBi.ReportType.Dashboard)
                {
                    // The two page constructors take Id and Title in opposite orders.
                    await menuPageInstance.Navigation.PushAsync(new DashboardTilePage(SelectedItem.Id, SelectedItem.Title));
                }
                else
                {
                    await menuPageInstance.Navigation.PushAsync(new ReportMobileLayoutPage(SelectedItem.Title, SelectedItem.Id));
                }
                SelectedItem = null;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GoToDetailPage", ex.Message, "", "", "PowerBiMenuViewModel");

            }
        }


        /// <summary>
        /// Fetches the user's reports and dashboards. It gets a Power BI access token through
        /// AuthCaller, posts it with the user's Id to the configured endpoint and deserializes an
        /// OK body into a list of PowerBiModel. A null response, an unparsable body or a non-OK
        /// status returns an empty list; for a non-OK status the error body's status code is shown
        /// in an alert first. Only an exception outside the inner handlers, such as one while
        /// getting the token, returns null.
        /// </summary>
        public async Task<List<PowerBiModel>> GetDashboardAndReport()
        {
            try
            {

                List<PowerBiModel> Items = new List<PowerBiModel>();
                string responseString = string.Empty;
                string url = Config.GetReportAndDashboard;
                StringBuilder message = new StringBuilder();
                var token = await AuthCaller.GetAccessTokenByAuth(Config.PowerBiResourceURL);
                PowerBiAPIModel powerbiModel = new PowerBiAPIModel();
                powerbiModel.Token = token;
                powerbiModel.UID = User.Id;

                HttpResponseMessage response = await ServiceProvider.GetHttpService()
                                              .PostAsyncAsString<List<PowerBiModel>>(HttpMethod.Post, Common.Serialise(powerbiModel), url, message);

                if (response == null) return Items;
                responseString = await response.Content.ReadAsStringAsync();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        Items = JsonConvert.DeserializeObject<List<PowerBiModel>>(responseString);

                    }
                    catch (Exception ex)
                    {
                        Config.WriteLogInfo("GetDashboardAndReport", ex.Message, "", "", "PowerBiMenuViewModel");

                        return Items;

                    }
                }
                else
                {

                    try
                    {
                        PowerBiErrorModel err = JsonConvert.DeserializeObject<PowerBiErrorModel>(responseString);
                        await Application.Current.MainPage.DisplayAlert("Alert", err.ErrorModel.StatusCode.ToString(), "Cancel");
                    }
                    catch (Exception e)
                    {
                        Config.WriteLogInfo("GetDashboardAndReport", e.Message, "", "", "PowerBiMenuViewModel");

                        return Items;
                    }
                }
                return Items;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetDashboardAndReport", ex.Message, "", "", "PowerBiMenuViewModel");

                return null;
            }
        }
        bool isFavEnabled = true;
        /// <summary>
        /// Bound to the enabled state of the favorites switch; CheckTheAcessPermission turns it off
        /// while loading and back on when the load ends or fails.
        /// </summary>
        public bool IsFavEnabled
        {
            get { return isFavEnabled; }
            set
            {
                isFavEnabled = value; OnPropertyChanged("IsFavEnabled");

            }
        }
        /// <summary>
        /// Loads the list and builds the groups the rest of the class works from. Offline it shows
        /// the no-internet state and returns; an empty result shows the no-data state through
        /// IsData. Otherwise it groups items by Parent into ReportsAndDashboards and publishes
        /// those groups as PowerBiCollection. Search, the favorites switch and header taps have
        /// nothing to work on until this completes.
        /// </summary>
        public async Task CheckTheAcessPermission()
        {
            try
            {
                IsBusy = true;
                List<PowerBiModel> powerBiDataTemp = new List<PowerBiModel>();
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                    MainView = false;
                    IsData = false;
                    return;
                }  
                IsFavEnabled = false;
                // A null result from GetDashboardAndReport makes the Count check throw, and this
                // method's catch then re-enables the switch and clears IsBusy.
                powerBiDataFromAPI = await GetDashboardAndReport();

                if (powerBiDataFromAPI.Count == 0)
                {
                    MainView = false;
                    IsData = true;
                    NoInternet = false;
                    IsBusy = false;
                    IsFavEnabled = true;
                    return;
                }

                // The grouping reuses the PowerBiGroupingModel found for an item's Parent; when an
                // item's Parent already has a group, that group receives it, so items of one
                // Parent are kept together whatever their order in the API response.
                PowerBiGroupingModel datadata = new PowerBiGroupingModel();
                List<PowerBiGroupingModel> listData = new List<PowerBiGroupingModel>();
                int count = 0;
                // Example: items R1 under P, D1 under Q and R2 under P give two groups: P holding
                // R1 and R2 with Title R2, and Q holding D1.
                foreach (var item in powerBiDataFromAPI)
                {
                    var nextitem = listData.Find(x => x.Header.Equals(item.Parent));
                    if (nextitem != null)
                    {
                        datadata = nextitem;
                        datadata.Title = item.Title;
                        datadata.PowerBiData.Add(item);
                        count++;
                        // The reused group is appended once more here; the Distinct call after the
                        // loop filters those repeats using the group type's equality.
                        listData.Add(datadata);
                    }
                    else
                    {
                        count = 0;
                        datadata = new PowerBiGroupingModel();
                        datadata.Header = item.Parent;
                        datadata.PowerBiData.Add(item);
                        datadata.Title = item.Title;
                        listData.Add(datadata);
                    }

                }

                listData = listData.Distinct().ToList();
                ReportsAndDashboards = listData;
                // ReportsAndDashboards and PowerBiCollection hold the same group instances, but
                // PowerBiCollection is a separate collection, so removing groups from it leaves
                // the master list intact.
                PowerBiCollection = new ObservableCollection<PowerBiGroupingModel>(listData);
                IsFavEnabled = true;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("CheckTheAcessPermission", ex.Message, "", "", "PowerBiMenuViewModel");
                IsFavEnabled = true;
                IsBusy = false;

            }
        }


        /// <summary>
        /// Loads the page background from the local image store and keeps the current background
        /// when no path comes back. Because it is async void, callers cannot await it, so its
        /// errors are caught and logged here.
        /// </summary>
        public async void GetBackGroundImage()
        {
            try
            {
                string imageToSet = await GetImageTask.GetImageLocal(ScreenID_for_bg, ImageFile);
                if (!string.IsNullOrEmpty(imageToSet))
                {
                    Backgroundimage = ImageSource.FromFile(imageToSet);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetBackGroundImage", ex.Message, "", "", "PowerBiMenuViewModel");

            }
        }

        /// <summary>
        /// Expands or collapses a group header. Collapsing clears the group's own children and
        /// leaves its PowerBiData untouched; expanding refills the children from the master group
        /// with the same Header, limited to favorites while the switch is on. Only the tapped
        /// group's Header is used for the lookup, so it works for master groups and for the
        /// header-only copies the favorites switch makes.
        /// </summary>
        void OnHeaderTapped(object data)
        {
            try
            {
                var modelData = data as PowerBiGroupingModel;
                if (modelData.Expanded)
                {
                    modelData.Expanded = false;
                    modelData.HeaderIcon = ("ic_action_arrow_down.png");
                    modelData.Clear();
                }
                else
                {
                    modelData.HeaderIcon = ("ic_action_arrow_up.png");
                    modelData.Expanded = true;
                    if (IsFavoriateToggled)
                    {
                        // Only master groups holding a favorite are scanned, and only those whose
                        // Header matches the tapped group contribute items.
                        foreach (var item in ReportsAndDashboards.Where(x => x.PowerBiData.Any(s => s.IsFavorate.Equals(true))))
                        {
                            foreach (var itemSingle in item.PowerBiData)
                            {
                                if (modelData.Header == item.Header && itemSingle.IsFavorate)
                                {
                                    modelData.Add(itemSingle);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in ReportsAndDashboards.Where(x => x.Header.Equals(modelData.Header)))
                        {
                            foreach (var item1 in item.PowerBiData)
                            {
                                modelData.Add(item1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("HeaderTappedCommand", ex.Message, "", "", "PowerBiMenuViewModel");

            }
        }

    }

}
