/*
 * Sets up a Xamarin.Forms app. The constructor registers dependency services and the cache,
 * applies the theme, sets the status-bar colour on Android and shows LoginPage. Many static
 * members hold app-wide state, and two view models are created lazily on first read. Menus are
 * read from a menu cache and refreshed from the network through SyncMenu. Colours and font sizes
 * are downloaded with a last-modified query, saved to secure storage and applied to Style. Static
 * helpers serialise back navigation, pick platform image paths and fetch a JWT whose issue time is
 * saved through ITokenService.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Models.ChatBot;
using JalveTo.Services;
using JalveTo.Services.AppSettingServices;
using JalveTo.Services.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.CategoryServices;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using JalveTo.Services.NewsAtNoon.FavoriteServices;
using JalveTo.Services.NewsAtNoon.BookmarkServices;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using JalveTo.Views.Helper.NewsAtNoon.DeviceWrappers;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SecureStorage;
using System.Globalization;
using System.Collections.Generic;
using JalveTo.Cache;
using System.Threading;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using JalveTo.ViewModels;
using JalveTo.Tasks;
using JalveTo.Views.NewsAtNoon;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Views.Home;

namespace JalveTo
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// The static members below act as process-wide state that any code can read or write;
        /// apart from isLoginSucess, the constructor does not reset them.
        /// </summary>
        public static bool isProfileServiceResp { get; set; } = true;
        public static Dictionary<string, string> ImageDictionary = new Dictionary<string, string>();
        public static List<string> NotificationDic = new List<string>();
        public static string Appversion { get; set; } = "2.4";
        public static bool IsNetOn { get; set; } = true;
        public static bool IsAlertToBeShown { get; set; } = false;
        public static bool IsModuleServiceUp { get; set; } = true;
        public static string NoNetMessage = "Please Check Your Internet Connection";
        public static ObservableCollection<ModuleCollection> moduleCollection = new ObservableCollection<ModuleCollection>();
        public static bool IsfromProfile { get; set; } = false;
        public static bool fromWebPage { get; set; } = false;
        public static bool IsProduction { get; set; } = false;
        public static bool IsPushNotificationSuccess { get; set; } = false;
        public static ObservableCollection<results> BackUptopnews = new ObservableCollection<results>();
        public static bool isGoogleLogin { get; set; } = false;

        /// <summary>
        /// Assigned at the end of the constructor; GetMenus and SyncMenu dereference it, so they
        /// must not run before an App instance exists.
        /// </summary>
        private static IMenuCache _menuCache;
        private static AppListViewModel _appListViewModel;
        public static double ScreenWidth;
        public static double ScreenHeight;
        private static HomePageTilesVM homePageVM;
        public static List<string> buttonList = new List<string>();
        public static List<string> buttonListforUrls = new List<string>();
        public static List<JalveTo.Models.ChatBot.Button> buttonWithandWithoutUrls = new List<JalveTo.Models.ChatBot.Button>();
        public static List<string> urlList = new List<string>();
        public static List<JalveTo.Models.ChatBot.FullContents> Items = new List<JalveTo.Models.ChatBot.FullContents>();
        public static List<JalveTo.Models.ChatBot.FullContents> AddtoListItems = new List<JalveTo.Models.ChatBot.FullContents>();
        public static List<JalveTo.Models.ChatBot.ContentCheck> BotHeadingContents = new List<JalveTo.Models.ChatBot.ContentCheck>();
        public static List<JalveTo.Models.ChatBot.Urls> ImageUrls = new List<JalveTo.Models.ChatBot.Urls>();
        public static string UserMessage { get; set; }=null;
        public static string ChatBotString;
        public static ObservableCollection<ChatBotMessageVM> messagesListCopy;
        public static bool GotoLinkFlag { get; set; } = false;
        public static bool AddtoLinkFlag { get; set; } = false;
        public static string SheetID = "";

        /// <summary>
        /// Each read calls NavigationStackHelper.GetNavigationMutex, so GoBack waits on and
        /// releases whatever semaphore that helper returns at that moment.
        /// </summary>
        private static SemaphoreSlim BackButtonSemaphoreSlim
        {
            get
            {
                return NavigationStackHelper.GetNavigationMutex();
            }
        }
        public static bool IsAppCookies { get; set; }
        public static string JwtToken { get; set; }
        public static bool istravelpolicy { get; set; }
        public static string CRM_Url { get; set; }
        public static string Projectstatus = "";
        public static ObservableCollection<NewsBytesData> _searchValue;
        public static bool IsAllDelete = false;
        public static bool isValidDetails = false;

        public static bool IsSubmitted = false;
        public static bool isProfileexcuted { get; set; }
        public static string AndroidIntentDataLastPathSegment { get; set; }

        public static bool IsFirstTime { get; set; }

        public static bool IsTopNewsRF { get; set; }
        public static string Expenseid = "";
        public static bool isRate = false;
        public static bool isattach = false;
        public static string ProjectID = "";
        public static string ExpErrormsg = "";
        public static bool Isdate = false;

        public static string Submitted_ID = "";
        public static string errorMessage { get; set; }
        public static string ExpMessage { get; set; }
        public static ExpenseCommonMessage ExpenseLineItemMessage { get; set; }

        /// <summary>
        /// Both counters start at 1 rather than 0.
        /// </summary>
        public static int Line = 1;
        public static int LineMin = 1;

        public static PdfWebView ViewerObj { get; set; }

        public static bool isLoginSucess = false;

        /// <summary>
        /// For checking if the user had checked In
        /// </summary>
        public static bool WFHIsSubmit = false;

        public static bool IsEsettlementApprove { get; set; }

        /// <summary>
        /// For VMT Approver 
        /// </summary>
        public static bool IsVmtApprove { get; set; }


        public static bool IsSOBack { get; set; }

        public static bool IsPOBack { get; set; }

        /// <summary>
        /// The popup stack that pages open their popups on (RMDetailPage).
        /// </summary>
        public static Rg.Plugins.Popup.Services.IPopupNavigation PopupNavigation => Rg.Plugins.Popup.Services.PopupNavigation.Instance;

        public static bool AppStartUp { get; set; }
        public static double AppScreenHeight { get; set; }
        public static double AppScreenWidth { get; set; }

        public static string Travel_from_ms { get; set; }

        /// <summary>
        /// Lazily creates the view model on the first read and returns the same instance
        /// afterwards; assigning null makes the next read build a fresh one.
        /// </summary>
        public static AppListViewModel AppListVM
        {
            get
            {
                if (_appListViewModel == null)
                {
                    _appListViewModel = new AppListViewModel();
                }

                return _appListViewModel;
            }
            set { _appListViewModel = value; }
        }
        /// <summary>
        /// Same lazy pattern as AppListVM: created on first read, replaceable through the setter.
        /// </summary>
        public static HomePageTilesVM HomePageVM
        {
            get
            {
                if (homePageVM == null)
                {
                    homePageVM = new HomePageTilesVM();
                }

                return homePageVM;
            }
            set { homePageVM = value; }
        }
        public static string AppendButtonMessage { get; set; }

        public static List<ExternalMenus> GetMenuItems { get; set; }

        public static string timeSheetSelectedProjectID = string.Empty;

        public static bool TimeSubmit = false;
        public static bool isTimerChange = false;
        public static DateTime WFHCurrentDate { get; set; }

        /// <summary>
        /// The optional argument is stored in AndroidIntentDataLastPathSegment before any page is
        /// created, so later code can act on it.
        /// </summary>
        public App(string androidIntentDataLastPathSegment = null)
        {
            InitializeComponent();
            // Turns on the experimental Shapes and SwipeView features before the login page below
            // is built.
            Device.SetFlags(new string[] { "Shapes_Experimental", "SwipeView_Experimental" });
            AndroidIntentDataLastPathSegment = androidIntentDataLastPathSegment;
            // Services are registered first so that the theme code, the cache registration and the
            // IMenuCache lookup below can resolve them through DependencyService.
            RegisterServices();
            Cache.Cache.RegisterCache();
            // Every new App instance starts logged out; OnSleep only refreshes menus once this
            // becomes true.
            isLoginSucess = false;
            Config.AutoLogin = true;
            // A theme or status-bar failure is only logged, so the app still reaches LoginPage
            // with whatever theme state exists.
            try
            {
                ThemeManager.SetupCurrentTheme();
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    // Only Android sets the status bar: the window is not fitted to the status
                    // bar, and the bar takes the non-dark theme colour (false is passed).
                    var color = ThemeManager.GetThemeColor(false);
                    var service = DependencyService.Get<IAppStatusBarService>();
                    service.SetStatusBarToFitWindowSize(false);
                    service.SetAppBarColor(color);
                }
            }
            catch (Exception msg)
            {
                Config.WriteLogInfo("Error", msg.Message, "", "", "App", "");
            }
            MainPage = new LoginPage();
            _menuCache = DependencyService.Get<IMenuCache>();
        }

        /// <summary>
        /// Not awaited by OnStart. It stores the screen scale as a suffix, for example a scale of 2
        /// gives "_x2". If the DPI service is missing or fails, Config.Scale keeps its previous
        /// value.
        /// </summary>
        async void Init()
        {
            try
            {
                double scale = DependencyService.Get<IDPIProvider>().Scale;
                Config.Scale = "_x" + scale.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns cached menus at once when the cache has any and starts SyncMenu without awaiting
        /// it, so the refreshed list lands in GetMenuItems later. With an empty cache it waits for
        /// the network result. Any exception yields an empty list.
        /// </summary>
        public static async Task<List<ExternalMenus>> GetMenus()
        {
            try
            {
                ExternalMenusList _List = await _menuCache.GetMenu();
                if (_List != null)
                {
                    SyncMenu();
                    GetMenuItems = _List.ExternalMenusResult;
                    return GetMenuItems;
                }
                else
                {
                    return await SyncMenu();
                }

            }
            catch (Exception)
            {
                GetMenuItems = new List<ExternalMenus>();
                return GetMenuItems;
            }
        }

        /// <summary>
        /// Fetches menus from Config.GetMenusUrl with an empty identifier. Only a non-null result
        /// with at least one item is saved to the cache; otherwise GetMenuItems is reset to an
        /// empty list, so callers never get null back.
        /// </summary>
        public static async Task<List<ExternalMenus>> SyncMenu()
        {
            string URL = Config.GetMenusUrl;
            string CommunicationIdentifier = "";
            var ServicePerformance = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().GetAsync<ExternalMenusList>(CommunicationIdentifier, URL, ServicePerformance, true, true, false, false);
            if (result != null && result.ExternalMenusResult.Count > 0)
            {
                await _menuCache.SaveMenu(result);
                GetMenuItems = result.ExternalMenusResult;
                return GetMenuItems;
            }
            else
            {
                GetMenuItems = new List<ExternalMenus>();
                return GetMenuItems;
            }
        }

        public async Task GetResources()
        {
            try
            {
                string URL = Config.GetResources;
                var ServicePerformance = new StringBuilder();
                // The time of the last saved resources is sent as lastupdateat in en-US "G" format
                // (M/d/yyyy h:mm:ss tt), which keeps the query text the same whatever the device
                // culture is.
                DateTime modified_at = CommonSettings.Resources.Modified_At;
                var lastupdatedate = modified_at.ToString("G", new CultureInfo("en-US"));
                string CommunicationIdentifier = "?lastupdateat=" + lastupdatedate;
                Models.Resources result = await ServiceProvider.GetHttpService().GetAsync<Models.Resources>(CommunicationIdentifier, URL, ServicePerformance, true, false, false, false);
                // The exact type check rejects null and any derived type. Only then are the
                // resources replaced, saved as JSON under the "Resources" key and applied; on
                // failure the previous resources stay in effect.
                if (result != null && result.GetType() == typeof(Models.Resources))
                {
                    CommonSettings.Resources = result;
                    CrossSecureStorage.Current.SetValue("Resources", JsonConvert.SerializeObject(CommonSettings.Resources));
                    InitialiseResources(CommonSettings.Resources);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies downloaded theme values into Style. Colour fields are hex strings parsed with
        /// Color.FromHex, BrandTheme is copied unchanged, and font sizes are assigned directly.
        /// </summary>
        private void InitialiseResources(Models.Resources res)
        {
            Style.BrandTheme = res.colors.brandTheme;
            Style.BackgroundColor_Gray = Xamarin.Forms.Color.FromHex(res.colors.backgroundColor_Gray);
            Style.BackgroundColor_Light = Xamarin.Forms.Color.FromHex(res.colors.backgroundColor_Light);
            Style.BackgroundColor_LightGreen = Xamarin.Forms.Color.FromHex(res.colors.backgroundColor_LightGreen);
            Style.BarBackgroundColor = Xamarin.Forms.Color.FromHex(res.colors.barBackgroundColor);
            Style.BarTextColor = Xamarin.Forms.Color.FromHex(res.colors.barTextColor);
            Style.BrandColor = Xamarin.Forms.Color.FromHex(res.colors.brandColor);
            Style.Color_Layer_Black = Xamarin.Forms.Color.FromHex(res.colors.color_Layer_Black);
            Style.Color_Layer_White = Xamarin.Forms.Color.FromHex(res.colors.color_Layer_White);
            Style.ShadowColor = Xamarin.Forms.Color.FromHex(res.colors.shadowColor);
            Style.TextColor_DefaultBlack = Xamarin.Forms.Color.FromHex(res.colors.textColor_DefaultBlack);
            Style.TextColor_DefaultWhite = Xamarin.Forms.Color.FromHex(res.colors.textColor_DefaultWhite);
            Style.TextColor_Disabled = Xamarin.Forms.Color.FromHex(res.colors.textColor_Disabled);
            Style.TextColor_Gray = Xamarin.Forms.Color.FromHex(res.colors.textColor_Gray);
            Style.TextColor_Highlighted = Xamarin.Forms.Color.FromHex(res.colors.textColor_Highlighted);
            Style.TextColor_LightGray = Xamarin.Forms.Color.FromHex(res.colors.textColor_LightGray);
            Style.TextColor_Theme = Xamarin.Forms.Color.FromHex(res.colors.textColor_Theme);
            Style.TextColor_DefaultBlue = Xamarin.Forms.Color.FromHex(res.colors.textColor_DefaultBlue);

            Style.FontSize_Details = res.fontSizes.FontSize_Details;
            Style.FontSize_Details_Mini = res.fontSizes.FontSize_Details_Mini;
            Style.FontSize_Heading = res.fontSizes.FontSize_Heading;
            Style.FontSize_Options = res.fontSizes.FontSize_Options;
        }

        /// <summary>
        /// Sets the startup flags before Init runs, then starts the log service with
        /// Config.AppcenterURL.
        /// </summary>
        protected override void OnStart()
        {
            AppStartUp = true;
            IsFirstTime = true;
            IsTopNewsRF = true;
            Init();
            DependencyService.Get<IJalveToLogService>().Initialize(Config.AppcenterURL);
        }

        protected override void OnSleep()
        {
            try
            {
                // Queued onto the main thread and only acted on after a successful login; GetMenus
                // is started without awaiting, so sleep handling does not wait for the network.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (isLoginSucess)
                    {
                        GetMenus();
                    }
                });

            }
            catch (Exception)
            {
            }

        }

        void RegisterServices()
        {
            // Each interface maps to one concrete type; DependencyService.Get resolves these as
            // shared instances by default.
            DependencyService.Register<IJalveToLogService, JalveToLogService>();
            DependencyService.Register<ILocalStorage, LocalStorage>();
            DependencyService.Register<IAppConfig, AppConfig>();
            DependencyService.Register<IAppSettingService, AppSettingService>();
            DependencyService.Register<INetworkHelper, NetworkHelper>();
            DependencyService.Register<ICategoriesService, CategoriesService>();
            DependencyService.Register<ICategoriesRepository, CategoriesRepository>();
            DependencyService.Register<IArticlesService, ArticlesService>();
            DependencyService.Register<IArticlesRepository, ArticlesRepository>();
            DependencyService.Register<IFavoriteService, FavoriteService>();
            DependencyService.Register<IFavoriteRepository, FavoriteRepository>();
            DependencyService.Register<IBookmarkService, BookmarkService>();
            DependencyService.Register<IAppResourceService, AppResourceService>();
            DependencyService.Register<ITicketCountService, TicketCountService>();
            DependencyService.Register<ITokenService, TokenService>();
            DependencyService.Register<IExpenseids, ExpenseIDService>();

        }
        /// <summary>
        /// Serialises back navigation through the shared semaphore. If it is already taken, the
        /// method first pauses 100 ms, then waits its turn anyway. With more than one page on the
        /// stack it pops and returns that page. Otherwise, if the main page is HomeShellPage, it
        /// shows the apps list and returns null.
        /// </summary>
        public static async Task<Page> GoBack(INavigation navigation)
        {
            try
            {
                if (BackButtonSemaphoreSlim.CurrentCount == 0)
                {
                    await Task.Delay(100);//delayed execution
                }
                await BackButtonSemaphoreSlim.WaitAsync();
                if (navigation.NavigationStack.Count > 1)
                {
                    return await navigation.PopAsync();
                }
                else
                {
                    if (Xamarin.Forms.Application.Current.MainPage is HomeShellPage homeShellPage)
                    {
                        homeShellPage.NavigateToAppsListPage();
                    }
                    return null;
                }
            }
            finally
            {
                // Releases in finally, so an exception from PopAsync or the shell navigation does
                // not leave the semaphore held.
                BackButtonSemaphoreSlim.Release();
            }
        }
        /// <summary>
        /// Does nothing unless the current main page is HomeShellPage.
        /// </summary>
        public static void LauncNewsAtNoonApp()
        {
            if (Xamarin.Forms.Application.Current.MainPage is HomeShellPage homeShellPage)
            {
                homeShellPage.LaunchNewsAtNoon();
            }
        }
        /// <summary>
        /// Reads the live size of MainPage; before the first layout pass Xamarin.Forms reports -1
        /// for both values, so call this after the page has been measured.
        /// </summary>
        public static void UpdateScreenSizeConstants()
        {
            ScreenWidth = Xamarin.Forms.Application.Current.MainPage.Width;
            ScreenHeight = Application.Current.MainPage.Height;
        }

        protected override void OnResume()
        {
            // Only iOS broadcasts "isupdateResume", with this App as sender; on other platforms
            // resuming sends no message.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                MessagingCenter.Send<App>(this, "isupdateResume");
            }
        }

        /// <summary>
        /// iOS and Android resolve the bare file name from their native resources; every other
        /// platform gets a path under Assets/Images. The two helpers below follow the same rule.
        /// </summary>
        public static string BgAppReport()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    return "Bg_App_report.jpg";
                default:
                    return "Assets/Images/Bg_App_report.jpg";
            }
        }

        public static string BgAppReportDetails()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    return "Bg_App_report_detail.jpg";
                default:
                    return "Assets/Images/Bg_App_report_detail.jpg";
            }
        }

        public static string BgAppReportFeedback()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    return "Feedback.png";
                default:
                    return "Assets/Images/Feedback.png";
            }
        }
        /// <summary>
        /// Returns true when the device service reports animations as disabled.
        /// </summary>
        public static bool IsPowerModeOn()
        {
            return DependencyService.Get<IDeviceState>().IsAnimationsDisabled();
        }
        /// <summary>
        /// Builds a record with the fixed ID 1 stamped with the current local time and hands it to
        /// ITokenService.SaveTokenTime. Returns null if building or saving throws.
        /// </summary>
        public static LeapoverToken GetToken()
        {
            try
            {
                DateTime expdate = DateTime.Now;
                LeapoverToken token = new LeapoverToken()
                {
                    ID = 1,
                    TokenGenerated = expdate
                };
                DependencyService.Get<ITokenService>().SaveTokenTime(token, System.Threading.CancellationToken.None);
                return token;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the serialised Config.UserId to Config.GetJwtTokeniOS. A non-empty reply is stored
        /// in JwtToken and its issue time saved through GetToken. An empty reply returns
        /// string.Empty and leaves JwtToken unchanged, while an exception clears JwtToken and also
        /// returns string.Empty.
        /// </summary>
        public static async Task<string> GetJWtToken()
        {
            try
            {
                string ServiceName = Config.GetJwtTokeniOS;
                var ServicePerformance = new StringBuilder();

                var _JWTtoken = await ServiceProvider.GetHttpService().PostAsync<string>(HttpMethod.Post, Tasks.Common.Serialise(Config.UserId), ServiceName, ServicePerformance, true, true);
                if (!string.IsNullOrEmpty(_JWTtoken))
                {
                    JwtToken = _JWTtoken;
                    LeapoverToken token = GetToken();
                    return _JWTtoken;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                JwtToken = string.Empty;
                return string.Empty;
            }

        }
    }
}
