/*
 * Runs the home screen of tiles. The constructor binds the page to the shared home view model,
 * registers shortcut and connectivity handlers, and schedules startup work once on the main
 * thread. Tapping a tile maps its upper-cased application name to a page push or an app launch,
 * and a flag in the view model blocks further taps until OnAppearing resets it. ShowVersion
 * compares the installed version with the remote one for the current platform and hands off to
 * ShowUpdatePop. The version fields carry that state to the update and cancel handlers, and a
 * remote message alert is shown while Config.RemindMelater is false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Tasks;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using JalveTo.Views.Leapover;
using JalveTo.Helper;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using System.Collections.Generic;
using Xamarin.Forms;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Plugin.SecureStorage;
using Xamarin.Forms.Shapes;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageTiles : ContentPage
    {
        /// <summary>
        /// Same instance as App.HomePageVM, so state set on it here, such as SearchText or
        /// IsTapEnabled, is visible wherever else that shared view model is used.
        /// </summary>
        public HomePageTilesVM vm;
        /// <summary>
        /// Set from the remote version info. While true, the overlay's cancel label is hidden and
        /// the update button leaves the overlay open.
        /// </summary>
        bool isMandatoryUpdate = false;
        /// <summary>
        /// Replaced by the remote platform version in ShowVersion. ShowUpdatePop appends ".0"
        /// before parsing it.
        /// </summary>
        string versionNumber = "0.0";
        string versionDescription = string.Empty;
        /// <summary>
        /// Stays null until ShowVersion parses the installed version. ShowUpdatePop compares
        /// nothing while it is null.
        /// </summary>
        Version localVersion = null;
        public HomePageTiles()
        {
            InitializeComponent();
            // The template must be in place before the binding context supplies items to the list.
            listItems.ItemTemplate = new DataTemplate(LoadDataTemplate);
            // Registered before binding so that shortcut messages can be handled as soon as the
            // page exists.
            ActionMenuShortCuts();
            BindingContext = vm = App.HomePageVM;
            LoadData();
            // Removing this page's handler before adding it keeps one page instance from being
            // attached to the static event twice.
            Xamarin.Essentials.Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Xamarin.Essentials.Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// Only a change to full internet access acts. The list is made visible, and tiles are
        /// fetched only when the view model has none yet (null or empty), so an already loaded list
        /// is not reloaded.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var access = Xamarin.Essentials.Connectivity.NetworkAccess;
            var profiles = e.NetworkAccess;
            var profiles1 = e.ConnectionProfiles;

            if (access == NetworkAccess.Internet)
            {
                listItems.IsVisible = true;
                if (vm != null)
                {
                    if (vm.GetHomeTilesItems == null || vm.GetHomeTilesItems.Count <= 0)
                    {
                        vm.GetItems();
                    }
                }
            }
        }

        /// <summary>
        /// Each return to this page re-enables tile taps, which the selection handler switched off,
        /// and resets the view model's values before the themed status bar color is applied.
        /// </summary>
        protected override void OnAppearing()
        {
            vm.IsTapEnabled = true;
            vm.RestValues();
            Color themeColor = ThemeManager.GetThemeColor(true);
            DependencyService.Get<IAppStatusBarService>().SetAppBarColor(themeColor);
            base.OnAppearing();
        }

        /// <summary>
        /// The IsTapEnabled flag and the disabled sender view together stop a second tap from
        /// pushing another page while one navigation is in flight.
        /// </summary>
        async void listItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (vm.IsTapEnabled)
            {
                vm.IsTapEnabled = false;

                var b = sender as View;
                b.IsEnabled = false;

                // Takes the first selected item only. Anything that is not an MstApplication ends
                // the handler here.
                var app = e.CurrentSelection.Cast<object>().FirstOrDefault() as MstApplication;

                if (app == null)
                    return;

                if (!string.IsNullOrEmpty(vm.SearchText))
                {
                    vm.SearchText = string.Empty;
                }

                // Detaches the connectivity handler before leaving the page. In this file only the
                // constructor attaches it.
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

                // A null name makes the switch value null, which falls to the default case and
                // navigates nowhere. Matching ignores case, so "Time" becomes "TIME" and opens
                // AbsenceModulePage.
                switch (app.applicationName?.ToUpper())
                {
                    case "APPROVALS":
                        await Navigation.PushAsync(new ApprovalsPage());
                        break;
                    case "SELF SERVICE":
                        await Navigation.PushAsync(new EmployeeSelfServicePage());
                        break;
                    case "TICKETING":
                        await Navigation.PushAsync(new TicketingListPage());
                        break;
                    case "PEOPLE FINDER":
                        await Navigation.PushAsync(new PeopleFinderSearch());
                        break;
                    case "PARTNERS":
                        await Navigation.PushAsync(new PartnersListingPage());
                        break;
                    case "PLATINUM SUPPORT":
                        await Navigation.PushAsync(new PlatSupportHistoryPage());
                        break;
                    case "NEWSBYTES":
                        await Navigation.PushAsync(new NewsbytesPage());
                        break;
                    case "SURVEY":
                        await Navigation.PushAsync(new SurveyListPage());
                        break;
                    case "EXPENSE":
                        await Navigation.PushAsync(new ExpenseListPage());
                        break;
                    case "COMPETENCY":
                        await Navigation.PushAsync(new CompetencyPage());
                        break;

                    case "ABSENCE":
                    case "TIME":
                        await Navigation.PushAsync(new AbsenceModulePage());
                        break;

                    case "NEWS@NOON":
                    case "N@N":
                        // Launches another app through App instead of pushing a page onto this
                        // navigation stack.
                        App.LauncNewsAtNoonApp();
                        break;

                    case "HRMS":
                        await Navigation.PushAsync(new HRMSPage(Config.HRMS_Title, PageType.Fusion, Config.HRMSURL));
                        break;

                    case "REPORT":
                        await Navigation.PushAsync(new PowerBiMenuPage("REPORTS"));
                        break;

                    case "BASECAMP":
                    case "BASE CAMP":
                        // For the two spellings that reach this case, the title passed to the
                        // report menu is the upper-cased name itself, for example "BASE CAMP".
                        var BaseCampTitle = string.Empty;
                        if (app.applicationName?.ToUpper() == "REPORT")
                        {
                            BaseCampTitle = "REPORTS";
                        }
                        else if (app.applicationName?.ToUpper() == "BASE CAMP")
                        {
                            BaseCampTitle = "BASE CAMP";
                        }
                        else if (app.applicationName?.ToUpper() == "BASECAMP")
                        {
                            BaseCampTitle = "BASECAMP";
                        }
                        await Navigation.PushAsync(new PowerBiMenuPage(BaseCampTitle));
                        break;

                    case "CRM":
                        await Navigation.PushAsync(new CRMMenu(Config.CRMMenu_Title));
                        break;
                    case "TRAVEL":
                    case "LEAPOVER":
                        await Navigation.PushAsync(new TravelHomePage());
                        break;
                    default:
                        break;
                }

                ((CollectionView)sender).SelectedItem = null;
                var a = sender as View;
                a.IsEnabled = true;

                // Two usage entries are written once navigation returns: the first puts the tile
                // name in the first argument, the second in the third.
                Config.NewsNoonLog(app.applicationName?.ToUpper(), "", "U&OBLELIN", "Category", "Page", "Version", "");
                Config.NewsNoonLog("", "", app.applicationName?.ToUpper(), "Category", "Page", "Version", "");

                // Every tile except the "NEWS@NOON" spelling switches the status bar to the other
                // theme color.
                if (app.applicationName?.ToUpper() != "NEWS@NOON")
                {
                    Color themeColor = ThemeManager.GetThemeColor(false);
                    DependencyService.Get<IAppStatusBarService>().SetAppBarColor(themeColor);
                }
            }
        }

        /// <summary>
        /// The search command runs only when the text becomes empty or whitespace, such as after
        /// the box is cleared. Other edits do not trigger it here.
        /// </summary>
        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.NewTextValue) || string.IsNullOrEmpty(e.NewTextValue))
            {
                vm.PerformSearch.Execute(null);
            }
        }

        /// <summary>
        /// Routes app-shortcut messages to pages. Direct names pop one page without animation when
        /// the stack is deeper than the root, then push the target. Prefixed names push on top of
        /// the current stack without popping.
        /// </summary>
        void ActionMenuShortCuts()
        {
            //My Approval Report
            MessagingCenter.Unsubscribe<string, string>(string.Empty, "DroidAppShortcutInvoked");
            MessagingCenter.Subscribe<string, string>(string.Empty, "DroidAppShortcutInvoked", (sender, intentDataLastPathSegment) =>
            {
                if (intentDataLastPathSegment == "vmtApproval")
                {
                    // Navigation must run on the UI thread because the message can arrive from
                    // platform code.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            await Navigation.PopAsync(false);
                        }
                        await Navigation.PushAsync(new VMTApprovalReport());
                    });
                    return;
                }
                else if (intentDataLastPathSegment == "expense")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            await Navigation.PopAsync(false);
                        }
                        await Navigation.PushAsync(new ExpenseListPage());
                    });
                    return;
                }

                else if (intentDataLastPathSegment == "expenseApproval")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            await Navigation.PopAsync(false);
                        }
                        await Navigation.PushAsync(new ExpenseReportsPage());
                    });
                    return;
                }

                else if (intentDataLastPathSegment == "raiseVister")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            await Navigation.PopAsync(false);
                        }
                        await Navigation.PushAsync(new VMTCreateRequest());
                    });
                    return;
                }

                else if (intentDataLastPathSegment.StartsWith("oblelin-"))
                {
                    // Strips the prefix, so the remaining text must equal one of the menu names
                    // below exactly. Unmatched names are ignored.
                    string newMenuName = intentDataLastPathSegment.Remove(0, "oblelin-".Length);
                    if (newMenuName == "Visitor Request Approval")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(new VMTApprovalReport());
                        });
                    }
                    else if (newMenuName == "Expense Reports Approval")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(new ExpenseReportsPage());
                        });
                    }
                    else if (newMenuName == "Raise Visitor Request")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(new VMTCreateRequest());
                        });
                    }
                    else if (newMenuName == "Helpdesk")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(new HelpContentPage());
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Startup work is posted to the main thread. The version check runs first, and only while
        /// Config.IsVersionUpdateEnable is true. The other calls wait for a single timer tick.
        /// </summary>
        void LoadData()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Config.IsVersionUpdateEnable)
                    {
                        ShowVersion();
                    }

                    // Returning false from the callback stops the timer after its first tick, 0.5
                    // s later. The async calls inside are started without being awaited.
                    Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                    {
                        GetMenus();

                        ShowMessageAlert();

                        UserTask.SyncEmpBasicInfo();

                        DependencyService.Get<IAppResourceService>().Sync(CancellationToken.None);

                        DependencyService.Get<INotificationHelper>().ClearBadgeCount();

                        UserTask.GetNewsNoonTitle();

                        App.GetJWtToken();

                        AddLog();

                        return false;
                    });
                });
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AppListPage", ex.Message, "", "", "LoadData", "");
            }
        }

        /// <summary>
        /// Returns null, and LoadData discards the result.
        /// </summary>
        public async Task<List<Models.ExternalMenus>> GetMenus()
        {
            return null;
        }

        async Task AddLog()
        {
            Config.NewsNoonLog("U&OBLELIN_Home", "", "U&OBLELIN", "Category", "Page", "Version", "");
        }

        /// <summary>
        /// Clears any search, opens the shell flyout and sends a "PowerBy" message with an empty
        /// sender to whichever subscribers listen for it.
        /// </summary>
        void ImageButtonMenu_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(vm.SearchText))
            {
                vm.SearchText = string.Empty;
            }

            Shell.Current.FlyoutIsPresented = true;
            MessagingCenter.Send(string.Empty, "PowerBy", "");
        }

        async void ImageButton_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(vm.SearchText))
            {
                vm.SearchText = string.Empty;
            }

            // The flag is set before reachability is checked, whatever the result.
            App.IsNetOn = true;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                // When the network is unreachable, the page is never pushed. The alert appears
                // only if App allows alerts.
                if (App.IsAlertToBeShown)
                    await Application.Current.MainPage.DisplayAlert("Alert", "Network Unavailable. Please check your network connection.", "Cancel");
                return;
            }

            await Navigation.PushAsync(new ChatBotWebView());
            Config.NewsNoonLog("", "", "DIA", "Category", "Page", "Version", "");
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The profile animation is skipped while the device's power mode is on.
            if (!App.IsPowerModeOn())
            {
                await this.ProfileAnimation();
            }
        }

        /// <summary>
        /// The profile picture grows to 130% over 1.5 s and comes back over 2 s.
        /// </summary>
        async Task ProfileAnimation()
        {
            await imgProfile.ScaleTo(1.3, 1500, Easing.CubicInOut);
            await imgProfile.ScaleTo(1.0, 2000);
        }

        /// <summary>
        /// Clearing Config.IsVersionUpdateEnable first limits LoadData to one check. Calls from the
        /// iOS resume message bypass that flag because ShowVersion does not test it.
        /// </summary>
        async Task ShowVersion()
        {
            try
            {
                Config.IsVersionUpdateEnable = false;
                vm.IsUpdateView = false;
                string ver = VersionTracking.CurrentVersion;
                Config.GetVersion = ver;

                // Without an installed version string there is nothing to compare, so the overlay
                // stays hidden.
                if (string.IsNullOrEmpty(ver)) { return; }
                // Appending ".0" turns "2.5" into 2.5.0. A string that Version cannot parse
                // throws, and the catch below logs it.
                localVersion = new Version(ver + ".0");
                AppVersionInfo versionInfo = await vm.GetAppVersionInfo();
                if (versionInfo != null)
                {
                    // Platforms other than iOS and Android keep the default "0.0" and an empty
                    // description.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        versionNumber = versionInfo.iOSVersion;
                        versionDescription = versionInfo.iOSDescription;
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        versionNumber = versionInfo.AndroidVersion;
                        versionDescription = versionInfo.AndroidDescription;
                    }
                    isMandatoryUpdate = versionInfo.IsMandatoryUpdate;
                    ShowUpdatePop();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AppListPage", ex.Message, "", "", "AppListPage_ShowVersion", "");
            }
        }

        /// <summary>
        /// The overlay appears only when the remote version is strictly newer. Remote "2.6" becomes
        /// 2.6.0, which is greater than a local 2.5.0, so the overlay shows. An equal or older
        /// remote version hides it and clears the mandatory flag.
        /// </summary>
        void ShowUpdatePop()
        {
            vm.VersionDescription = versionDescription;
            vm.VersionNumber = versionNumber;

            if (isMandatoryUpdate)
            {
                // Hiding the cancel label leaves the update button as the only action on a
                // mandatory overlay.
                lblCancel.IsVisible = false;
            }
            else
            {
                lblCancel.IsVisible = true;
            }

            if (!string.IsNullOrEmpty(vm.VersionNumber))
            {
                if (localVersion != null)
                {
                    lblVersion.Text = "WHAT'S NEW ( Version " + vm.VersionNumber + ")";
                    Version verUpdate = new Version(vm.VersionNumber + ".0");
                    if (verUpdate.CompareTo(localVersion) > 0)
                    {
                        overlay.IsVisible = true;
                        vm.IsUpdateView = true;
                        // An eight-digit hex value is read as alpha then RGB, giving a translucent
                        // grey over the page.
                        overlay.BackgroundColor = Color.FromHex("#C0808080");
                    }
                    else
                    {
                        overlay.IsVisible = false;
                        vm.IsUpdateView = false;
                        isMandatoryUpdate = false;
                    }
                }
            }
        }

        private void UpdateButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A mandatory update keeps the overlay up after the store opens, so the user
                // cannot continue without updating.
                if (!isMandatoryUpdate)
                {
                    overlay.IsVisible = false;
                    vm.IsUpdateView = false;
                    isMandatoryUpdate = false;
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS, each "isupdateResume" message from App repeats the version check
                    // while the update is mandatory. Once it is not mandatory, the handler
                    // unsubscribes itself.
                    MessagingCenter.Subscribe<App>(this, "isupdateResume", (App sender1) =>
                    {
                        if (isMandatoryUpdate)
                        {
                            ShowVersion();
                        }
                        else
                        {
                            MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                        }
                    });
                }

                // The store page for the current platform is opened from the UI thread. The
                // returned task is not awaited.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        Launcher.OpenAsync(new System.Uri("https://play.google.com/store/apps/details?id=com.example.app"));
                    }
                    else
                    {
                        Launcher.OpenAsync(new System.Uri("https://itunes.apple.com/us/app/example-app/id0000000000?ls=1&mt=8"));
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the overlay. On iOS it also drops the resume subscription, so no later version
        /// recheck happens.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = false;
            if (Device.RuntimePlatform == Device.iOS)
            {
                MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
            }
        }

        async void ShowMessageAlert()
        {
            try
            {
                // Once an alert has been dismissed, RemindMelater is true and later loads skip the
                // request entirely.
                if (!Config.RemindMelater)
                {
                    var resp = await vm.ShowMessageAlertInfo();
                    if (resp != null)
                    {
                        // IsShowAll shows the message to every user. Otherwise IsShow must be set
                        // and the user's id must be in EmpId.
                        if (resp.IsShowAll)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Application.Current.MainPage.DisplayAlert(resp.Title, resp.Message, "OK");
                                Config.RemindMelater = true;
                            });
                        }
                        else
                        {
                            if (resp.IsShow && resp.EmpId != null)
                            {
                                foreach (var id in resp.EmpId)
                                {
                                    // The listed id is upper-cased before comparing but User.Id is
                                    // not. Each matching entry queues its own alert, so a
                                    // duplicated id shows the message twice.
                                    if (id.ToUpper() == User.Id)
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await Application.Current.MainPage.DisplayAlert(resp.Title, resp.Message, "OK");
                                            Config.RemindMelater = true;
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Any failure while fetching or checking the message is shown to the user as an
                // untitled alert holding the exception text.
                Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK"); });
            }
        }
    }
}
