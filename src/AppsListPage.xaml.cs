/*
 * Acts as the home screen of the app. It routes Android shortcut messages to specific pages, sizes
 * module tiles for phone or tablet, and advances cv through the top news every four seconds while
 * recolouring a, b, c (or d and E) to mark the current position. The constructor ends by calling
 * LoadData, which starts a batch of startup syncs half a second later, including the menu fetch
 * and the version check. Each time the page appears it recomputes indicator flags, reapplies the
 * phone list height and runs a background message-alert check that also turns logging on or off
 * for the current user. The isMandatoryUpdate flag, set by ShowVersion, makes OnAppearing repeat
 * the version check instead of re-enabling interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Services;
using JalveTo.Tasks;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Services.NewsAtNoon.ArticleServices;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppsListPage : ContentPage
    {
        /// <summary>
        /// Index the four-second timer advances. It wraps to zero at ViewModel.TopnewsCount and is
        /// overwritten when a circular button sets cv.Position, so the next tick continues from the
        /// chosen item.
        /// </summary>
        private int SlidePosition;
        private int Count;
        private short Counter;
        /// <summary>
        /// Set from the server response in ShowVersion. While true, OnAppearing calls ShowVersion
        /// again instead of restoring gestures or UI interaction.
        /// </summary>
        private bool isMandatoryUpdate;
        /// <summary>
        /// Built in ShowVersion from the device version string with ".0" appended, so "2.3" becomes
        /// 2.3.0.
        /// </summary>
        private Version localVersion;

        /// <summary>
        /// Yields null if BindingContext is not an AppListViewModel. The constructor sets it from
        /// App.AppListVM, so every member that reads ViewModel depends on that being set.
        /// </summary>
        public AppListViewModel ViewModel => BindingContext as AppListViewModel;

        /// <summary>
        /// Refreshes menus through App.GetMenus and logs a failure instead of rethrowing. It then
        /// makes sure App.GetMenuItems holds a list and returns that list.
        /// </summary>
        public async Task<List<ExternalMenus>> GetMenus()
        {
            try
            {
                await App.GetMenus();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AppListPage", ex.Message, "", "", "GetMenus", "");
            }
            // If the fetch failed or left nothing, an empty list is stored back, so later readers
            // of App.GetMenuItems get an empty list rather than null.
            var responseDetail = App.GetMenuItems ?? new List<ExternalMenus>();
            App.GetMenuItems = responseDetail;
            return responseDetail;
        }
        /// <summary>
        /// Replaced in ShowVersion by the platform-specific fields of the server response. It stays
        /// "0.0" when no response arrives.
        /// </summary>
        String versionNumber = "0.0";
        String versionDescription = "";
        public AppsListPage()
        {
            // Must run first so that the named elements used below (dia, list, cv, a to E) exist
            // before they are touched.
            InitializeComponent();

            // Unsubscribing before subscribing leaves exactly one handler for this message even if
            // the page is constructed again. Otherwise a single shortcut would push its target
            // page more than once.
            MessagingCenter.Unsubscribe<string, string>(string.Empty, "DroidAppShortcutInvoked");
            MessagingCenter.Subscribe<string, string>(string.Empty, "DroidAppShortcutInvoked", (sender, intentDataLastPathSegment) =>
            {
                // The message carries the last path segment of the shortcut intent. Each of the
                // four fixed values pops the current top page without animation and then pushes
                // its target.
                if (intentDataLastPathSegment == "vmtApproval")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // Pushing this page on the Navigation Stack navigates this app to the 
                        // page which is registered for the shortcut invocation.
                        await Navigation.PushAsync(new VMTApprovalReport());
                    });
                }
                else if (intentDataLastPathSegment == "expense")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // Pushing this page on the Navigation Stack navigates this app to the 
                        // page which is registered for the shortcut invocation.
                        await Navigation.PushAsync(new ExpenseListPage());
                    });
                }
                else if (intentDataLastPathSegment == "expenseApproval")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // Pushing this page on the Navigation Stack navigates this app to the 
                        // page which is registered for the shortcut invocation.
                        await Navigation.PushAsync(new ExpenseReportsPage());
                    });
                }
                else if (intentDataLastPathSegment == "raiseVister")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // Pushing this page on the Navigation Stack navigates this app to the 
                        // page which is registered for the shortcut invocation.
                        await Navigation.PushAsync(new VMTCreateRequest());
                    });
                }
                else if (intentDataLastPathSegment.StartsWith("oblelin-"))
                {
                    // Strips the eight-character "oblelin-" prefix, so "oblelin-Helpdesk" leaves
                    // "Helpdesk". Unlike the fixed values above, these cases push without popping
                    // first, and an unmatched remainder does nothing.
                    string data = intentDataLastPathSegment.Remove(0, 8);
                    if (data == "Visitor Request Approval")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Pushing this page on the Navigation Stack navigates this app to the 
                            // page which is registered for the shortcut invocation.
                            await Navigation.PushAsync(new VMTApprovalReport());
                        });
                    }
                    else if (data == "Expense Reports Approval")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Pushing this page on the Navigation Stack navigates this app to the 
                            // page which is registered for the shortcut invocation.
                            await Navigation.PushAsync(new ExpenseReportsPage());
                        });
                    }
                    else if (data == "Raise Visitor Request")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Pushing this page on the Navigation Stack navigates this app to the 
                            // page which is registered for the shortcut invocation.
                            await Navigation.PushAsync(new VMTCreateRequest());
                        });
                    }
                    else if (data == "Helpdesk")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Pushing this page on the Navigation Stack navigates this app to the 
                            // page which is registered for the shortcut invocation.
                            await Navigation.PushAsync(new HelpContentPage());
                        });
                    }
                }
            });

            // An empty title is shown on the back button of pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = App.AppListVM;
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // The recognizer invokes the Click of a SingleClickHandle built around
            // Registration_Tapped, not Registration_Tapped directly.
            tapGestureRecognizer.Tapped += new SingleClickHandle(Registration_Tapped).Click;
            dia.GestureRecognizers.Add(tapGestureRecognizer);

            // The main page width, minus 20, is split into two columns on phones and three
            // elsewhere. For example, width 400 on a phone gives "190". The result is stored as a
            // string.
            var ModuleWidth = Application.Current.MainPage.Width;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                ViewModel.IsTab = false;
                ViewModel.IsPhone = true;
                ViewModel.ModuleWidth = ((ModuleWidth - 20) / 2).ToString();

                // Caps the list at 600 on phones taller than 600. OnAppearing repeats this check.
                if (Application.Current.MainPage.Height > 600)
                {
                    list.HeightRequest = 600;
                }

            }
            else
            {
                ViewModel.IsTab = true;
                ViewModel.IsPhone = false;
                ViewModel.ModuleWidth = ((ModuleWidth - 20) / 3).ToString();
            }

            SetLabels();
            try
            {
                // Returning true keeps the timer repeating. With TopnewsCount 3, SlidePosition
                // goes 1, 2, 0, 1 from its initial 0. While the count is zero, SlidePosition still
                // increments but cv is not moved.
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(4), () =>
                {
                    SlidePosition = SlidePosition + 1;
                    if (ViewModel.TopnewsCount > 0)
                    {
                        if (SlidePosition >= ViewModel.TopnewsCount)
                            SlidePosition = 0;
                        cv.Position = SlidePosition;
                    }

                    return true;
                });
                // Runs on any property change of cv, but only its Position is read. The current
                // item gets #ff5e00 and the others #DDDDDD. Counts other than 2 or 3 recolour
                // nothing.
                this.cv.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler((object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
                {
                    if (ViewModel.TopnewsCount == 3)
                    {
                        if (cv.Position == 0)
                        {
                            a.BackgroundColor = Color.FromHex("#ff5e00");
                            b.BackgroundColor = Color.FromHex("#DDDDDD");
                            c.BackgroundColor = Color.FromHex("#DDDDDD");
                        }
                        else if (cv.Position == 1)
                        {
                            a.BackgroundColor = Color.FromHex("#DDDDDD");
                            b.BackgroundColor = Color.FromHex("#ff5e00");
                            c.BackgroundColor = Color.FromHex("#DDDDDD");
                        }
                        else if (cv.Position == 2)
                        {
                            a.BackgroundColor = Color.FromHex("#DDDDDD");
                            b.BackgroundColor = Color.FromHex("#DDDDDD");
                            c.BackgroundColor = Color.FromHex("#ff5e00");
                        }
                    }
                    else if (ViewModel.TopnewsCount == 2)
                    {
                        if (cv.Position == 0)
                        {
                            d.BackgroundColor = Color.FromHex("#ff5e00");
                            E.BackgroundColor = Color.FromHex("#DDDDDD");
                        }
                        else if (cv.Position == 1)
                        {
                            d.BackgroundColor = Color.FromHex("#DDDDDD");
                            E.BackgroundColor = Color.FromHex("#ff5e00");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // The alert is started, not awaited, because a constructor cannot await.
                DisplayAlert("Error: ", ex.ToString(), "ok");
            }
            LoadData();
        }
        /// <summary>
        /// Schedules a one-shot timer on the main thread; returning false stops it after the first
        /// run. The try block only covers the scheduling, since the callback runs after the block
        /// has exited. The task-returning calls inside are started without being awaited.
        /// </summary>
        private void LoadData()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                    {
                        GetMenus();
                        ShowVersion();
                        UserTask.SyncEmpBasicInfo(false, false);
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
        /// Gives LoadData a method to start the UserTask.AddLog work from.
        /// </summary>
        private async Task AddLog()
        {
            await UserTask.AddLog();
        }

        private void CircularButton_Clicked(object sender, EventArgs e)
        {
            // The button's ClassId holds the target index as text, so "2" moves cv to the third
            // item. Copying the position into SlidePosition makes the timer continue from there.
            Button button = (Button)sender;
            string classId = button.ClassId;
            cv.Position = Convert.ToInt32(classId);
            SlidePosition = cv.Position;
        }
        /// <summary>
        /// Acts on whichever item cv currently shows and does nothing when TopNews is empty. An
        /// item whose Id is -2 launches the separate news app and logs the launch; any other item
        /// opens its detail page.
        /// </summary>
        public async void OnTap(Object sender, EventArgs e)
        {
            App.IsNetOn = true;
            if (ViewModel.TopNews.Count >= 1)
            {
                if (ViewModel.TopNews[cv.Position].Id == -2)
                {
                    App.LauncNewsAtNoonApp();
                    Config.NewsNoonLog("NEWS@NOON", "", "RALRARIX", "Category", "Page", "Version", "");
                }
                else
                {
                    Navigation.PushAsync(new TopNewsDetailPage(ViewModel.TopNews[cv.Position]));
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // While a mandatory update is pending, the enabling branch is skipped and the version
            // is checked again on every appearance.
            if (isMandatoryUpdate)
            {
                ShowVersion();
            }
            else
            {if(Device.OS==TargetPlatform.Android)
                {
                    (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                }
                else
                {
                    // On non-Android platforms, interaction is re-enabled by message, and this
                    // page's subscriptions to "uiInteractionEnable" and "isupdateResume" are then
                    // dropped.
                    MessagingCenter.Send(this, "uiInteractionEnable", true);
                    MessagingCenter.Unsubscribe<AppsListPage, string>(this, "uiInteractionEnable");
                    MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                }
                
            }
            // IsfromProfile is checked second, so when both flags are true, isVisible ends up
            // true.
            if (App.IsFirstTime) { ViewModel.isVisible = false; }
            if (App.IsfromProfile) { ViewModel.isVisible = true; }
            // Both indicator flags are reset first, and ShowIndicators is turned on only when
            // App.AppListVM holds three or more top news items.
            ViewModel.ShowIndicators = false;
            ViewModel.ShowIndicators2 = false;
            if (App.AppListVM != null && App.AppListVM.TopNews != null && App.AppListVM.TopNews.Count >= 3)
            {
                ViewModel.ShowIndicators = true;
                ViewModel.ShowIndicators2 = false;
            }
            else
                ViewModel.ShowIndicators = false;
            // Dispatched to the main thread because it changes a view.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Device.Idiom == TargetIdiom.Phone && Application.Current.MainPage.Height > 600)
                {
                    list.HeightRequest = 600;
                }
            });
            // Runs on a thread-pool thread. ShowMessageAlert marshals each alert back to the main
            // thread itself.
            Task.Run(() => ShowMessageAlert());

        }

        /// <summary>
        /// Does nothing once Config.RemindMelater is true, which is set after an alert is
        /// dismissed, so an alert shows only until the user closes one. When IsShowAll is set, the
        /// alert goes to everyone. Otherwise it goes only to a user whose User.Id equals an
        /// upper-cased EmpId entry, so "ab12" matches "AB12". A repeated matching entry queues the
        /// alert once per match.
        /// </summary>
        private async void ShowMessageAlert()
        {
            try
            {

                if (!Config.RemindMelater)
                {
                    var resp = await ViewModel.ShowMessageAlertInfo();
                    if (resp != null)
                    {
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
                                foreach (string item in resp.EmpId)
                                {
                                    if (item.ToUpper()== User.Id)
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
                        // Logging is switched off and then on if any LogEmpId entry matches the
                        // user, upper-cased as above. This runs whether or not an alert was shown.
                        if(resp.IsLogShow && resp.LogEmpId!=null)
                        {
                            Config.iSLogEnabled = false;
                            foreach (string item in resp.LogEmpId)
                            {
                                if (item.ToUpper() == User.Id)
                                {
                                    Config.iSLogEnabled = true;
                                }
                            }
                        }
                        else
                        {
                            Config.iSLogEnabled = false;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the server call, is shown as an alert with an
                // empty title.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK");
                });
            }
        }

        /// <summary>
        /// Adds nothing on iOS. On other platforms it adds a priority-1 menu item whose command
        /// calls ToolbarMenu_Clicked.
        /// </summary>
        private void InitToolbar()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                return;
            }
            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Priority = 1,
                Command = new Command(() => { ToolbarMenu_Clicked(); }),
                Name = "Toolbar_Menu"
            });
        }

        private void ToolbarMenu_Clicked()
        {
        }
        /// <summary>
        /// ViewModel.IsTapEnabled acts as a guard: it is cleared on entry and restored one second
        /// after navigation, so quick repeated taps on any tile are ignored.
        /// </summary>
        private async void App_Selected(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsTapEnabled)
                {
                    ViewModel.IsTapEnabled = false;
                    (sender as View).IsEnabled = false;
                    var grid = (sender as Grid);
                    // Takes the first child Grid and the first CurvedLayout of the tapped Grid.
                    // The first Label inside that inner Grid supplies the module name.
                    var innerGrid = grid.Children.Where(x => x.GetType() == typeof(Grid)).First() as Grid;

                    var curvedStack = grid.Children.Where(x => x.GetType() == typeof(CurvedLayout)).First() as CurvedLayout;
                    // The tile is greyed at 0.6 opacity as tap feedback while navigation is in
                    // progress.
                    curvedStack.BackgroundColor = Color.Gray;
                    curvedStack.Opacity = 0.6;
                    var ImageLabel = innerGrid.Children.Where(x => x.GetType() == typeof(Label)).First() as Label;
                    var name = ImageLabel.Text;
                    // Matches the label text exactly. TIME and ABSENCE open the same page, TRAVEL
                    // and LEAPOVER likewise. An unmatched name navigates nowhere but is still
                    // logged below.
                    switch (name)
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
                        case "TIME":
                        case "ABSENCE":
                            await Navigation.PushAsync(new AbsenceModulePage());
                            break;
                        case "NEWS@NOON":
                            App.LauncNewsAtNoonApp();
                            break;
                        case "HRMS":
                            await Navigation.PushAsync(new JalveTo.Views.HRMSPage(Config.HRMS_Title, PageType.Fusion, Config.HRMSURL));
                            break;
                        case "REPORT":
                        case "BASECAMP":
                        case "BASE CAMP":

                            // REPORT is passed on as "REPORTS". Both base camp spellings pass
                            // through unchanged.
                            string page = string.Empty;
                            switch (name)
                            {
                                case "REPORT":
                                    page = "REPORTS";
                                    break;
                                case "BASE CAMP":
                                    page = "BASE CAMP";
                                    break;
                                case "BASECAMP":
                                    page = "BASECAMP";
                                    break;
                            }
                            await Navigation.PushAsync(new PowerBiMenuPage(page));
                            break;
                        case "CRM":
                            await Navigation.PushAsync(new JalveTo.Views.CRMMenu(Config.CRMMenu_Title));
                            break;
                        case "TRAVEL":
                        case "LEAPOVER":
                            await Navigation.PushAsync(new JalveTo.Views.Leapover.TravelHomePage());
                            break;

                        default:
                            break;
                    }

                    // Each tap is logged twice, with the module name in a different argument
                    // position each time.
                    Config.NewsNoonLog(name, "", "RALRARIX", "Category", "Page", "Version", "");
                    Config.NewsNoonLog("", "", name, "Category", "Page", "Version", "");
                    
                    // Runs once the awaited push has completed, leaving the tile grey at 0.4
                    // opacity.
                    curvedStack.BackgroundColor = Color.Gray;
                    curvedStack.Opacity = 0.4;

                    (sender as View).IsEnabled = true;
                    // The one-second delay before restoring IsTapEnabled absorbs taps made right
                    // after navigation returns.
                    await Task.Delay(1000);
                    ViewModel.IsTapEnabled = true;

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sets the fixed English captions of three named labels; the constructor calls it once.
        /// </summary>
        public void SetLabels()
        {
            Your_Apps_Label.Text = "YOUR APPS";
            View_All_Button.Text = "View all >";
            comingsoon_label.Text = "COMING SOON";
        }



        private async void listSelected(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection leaves no item highlighted after a tap. The sender is
            // disabled around this step and enabled again right after.
            list.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Checks reachability first. Without a network it returns, showing an alert only when
        /// App.IsAlertToBeShown is set; otherwise it opens ChatBotWebView.
        /// </summary>
        private async void Registration_Tapped(object sender, EventArgs e)
        {
            App.IsNetOn = true;
            if (DependencyService.Get<IDeviceState>().isNetworkReachable(false) == false)
            {
                if (App.IsAlertToBeShown)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                }
                return;
            }
            await Navigation.PushAsync(new ChatBotWebView());
        }
        
        /// <summary>
        /// Show login action code
        /// </summary>
        public async void ShowLogin()
        {
            // Dispatched to the main thread so the modal login page can be pushed from any thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage());
            });
        }
        /// <summary>
        /// Stores the device version in Config.GetVersion and stops early if it is empty. Otherwise
        /// it fetches the server version info, copies the fields for the current platform, records
        /// the mandatory flag and calls ShowUpdatePop. When no info comes back, interaction is
        /// re-enabled instead. Any exception also re-enables interaction and is logged.
        /// </summary>
        private async Task ShowVersion()
        {
            try
            {
                var version = DependencyService.Get<IAppVersion>().GetVersion();

                Config.GetVersion = version;
                if (string.IsNullOrEmpty(version))
                {
                    return;
                }
                // Appends ".0" before parsing, so "2.3" parses as 2.3.0 and "2.3.1" as 2.3.1.0.
                localVersion = new Version(version + ".0");
                var responseDetail = await ViewModel.GetAppVersionInfo();
                if (responseDetail != null)
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        versionNumber = responseDetail.iOSVersion;
                        versionDescription = responseDetail.iOSDescription;
                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        versionNumber = responseDetail.AndroidVersion;
                        versionDescription = responseDetail.AndroidDescription;
                    }
                    isMandatoryUpdate = responseDetail.IsMandatoryUpdate;
                    ShowUpdatePop();

                }
                else
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                    }
                    else
                    {
                        MessagingCenter.Send(this, "updateEnable", false);
                    }

                }
                // Checked after both branches above. When overlay is visible, iOS sends
                // "updateEnable" true and Android disables gestures, the reverse of what the
                // null-response branch does.
                if (overlay.IsVisible)
                {
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        MessagingCenter.Send(this, "updateEnable", true);
                    }
                    else
                    {
                        (Application.Current.MainPage as HomePage).IsGestureEnabled = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // On failure the page is left interactive: gestures on Android, and "updateEnable"
                // false elsewhere.
                if (Device.OS == TargetPlatform.Android)
                {
                    (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                }
                else
                {
                    MessagingCenter.Send(this, "updateEnable", false);
                }
                Config.WriteLogInfo("AppListPage", ex.Message, "", "", "AppListPage_ShowVersion", "");
            }
        }
    }
}
