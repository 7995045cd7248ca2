/*
 * Hosts the app's master-detail shell: a side menu picks which page fills the detail area, and the
 * hardware back button decides where to go next. The PageTitle string is the shared state behind
 * this. Menu choices and messages from child pages set it, and OnBackButtonPressed switches on it
 * to choose between going home, rebuilding a list page or passing the press to the base class.
 * Each menu choice wraps its page in a new NavigationPage, so the old detail stack is dropped
 * rather than pushed onto. The menu also handles sign-out, a test mode that reloads another user's
 * profile, and a settings page pushed onto the current stack.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Tasks;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Styles.NewsAtNoon;
using JalveTo.ViewModels;
using JalveTo.Views.NewsAtNoon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Views;
using System.Linq;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class HomePage : MasterDetailPage
    {
        string _title;

        /// <summary>
        /// Raises PropertyChanged only when the text really changes. The exact strings stored here
        /// are compared literally in OnBackButtonPressed, so a new title must match one of those
        /// branches to get special back handling.
        /// </summary>
        public string PageTitle
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("PageTitle");
                }
            }
        }

        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            PageTitle = "JalveTo";

            // Child pages post these messages with a true payload to set the title that the back
            // button reacts to. A false payload is ignored and leaves the title as it was. For
            // example, ITOnboardingDetailPage sending true sets ProfileDetails, so the next back
            // press resets the title to JalveTo and forwards to the base handling.
            MessagingCenter.Subscribe<MyProfileListPage, bool>(this, "MyProfileListPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "MY PROFILE";
                }
            });
            MessagingCenter.Subscribe<MyProfileDetailPage, bool>(this, "MyProfileDetailPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "Details";
                }
            });
            MessagingCenter.Subscribe<ITOnboardingListPage, bool>(this, "ITOnboardingListPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "MY NEW PROFILE";
                }
            });
            MessagingCenter.Subscribe<ITOnboardingDetailPage, bool>(this, "ITOnboardingDetailPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "ProfileDetails";
                }
            });
            MessagingCenter.Subscribe<AssetPage, bool>(this, "AssetPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "ProfileDetails";
                }
            });
            MessagingCenter.Subscribe<ProjectDetailPage, bool>(this, "ProjectDetailPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "ProfileDetails";
                }
            });
            MessagingCenter.Subscribe<ReporteePage, bool>(this, "ReporteePage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "ProfileDetails";
                }
            });
            MessagingCenter.Subscribe<MyAllocationPage, bool>(this, "MyAllocationPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "Details";
                }
            });
            MessagingCenter.Subscribe<TileManagementPage, bool>(this, "TileManagementPage", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "AdminPage";
                }
            });
            MessagingCenter.Subscribe<MessageAdmin, bool>(this, "MessageAdmin", (sender, args) =>
            {
                if (args)
                {
                    this.PageTitle = "MY PROFILE";
                }
            });

            // Attached after the subscriptions and before the first Detail is built, so any menu
            // tap is routed to Menu_Options_Selected.
            Menu.MenuList.ItemSelected += Menu_Options_Selected;

            // When PageLoader.NotificationType is NEWSNOON, the first detail page gets the black
            // status bar and nav bar and the NEWS @ NOON title. This lets the back handler treat
            // it like a news page launched from the menu. Otherwise the page from
            // PageLoader.GetPage opens with the normal app colours and the JalveTo title set
            // above.
            if (JalveTo.Helper.PageLoader.NotificationType == "NEWSNOON")
            {
                DependencyService.Get<IAppStatusBarService>().SetAppBarColor(BrandStyleResources.PageBackgroundColorBlack);
                Detail = new NavigationPage(JalveTo.Helper.PageLoader.GetPage)
                {
                    BarBackgroundColor = BrandStyleResources.PageBackgroundColorBlack,
                    BarTextColor = JalveTo.Style.BarTextColor
                };
                PageTitle = "NEWS @ NOON";
            }
            else
            {
                Detail = new NavigationPage(JalveTo.Helper.PageLoader.GetPage)
                {
                    BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                    BarTextColor = JalveTo.Style.BarTextColor
                };
            }
        }

        /// <summary>
        /// Hides the base Detail so every assignment in this class moves the Appearing handler from
        /// the outgoing page to the incoming one. A replaced page therefore no longer calls back
        /// into this object.
        /// </summary>
        public new Page Detail
        {
            get
            {
                return base.Detail;
            }
            set { 
                // Reads the current detail before base.Detail is overwritten, so this unhooks the
                // page being replaced; a null current detail skips the unhook.
                if(Detail != null)
                {
                    Detail.Appearing -= this.Detail_Appearing;
                }
                base.Detail = value;
                if(Detail != null)
                {
                    Detail.Appearing += this.Detail_Appearing;
                }
            }
        }

        private void Detail_Appearing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the press was handled here; calling the base lets the
        /// default handling run. IsfromProfile is cleared first and set back to true only on the
        /// two profile-list branches. The title checks come before the web-page check, so
        /// App.fromWebPage matters only when the title matches none of them.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.IsfromProfile = false;

            // The menu sets the title My Profile in a different case, which does not match here. A
            // back press after that menu choice falls to the final branch and goes home because
            // the title is not JalveTo.
            if (PageTitle == "MY PROFILE") //MY PROFILE
            {                    
                NavigateToAppsListPage();
                App.IsfromProfile = true;
                return true;

            }
            else if (PageTitle == "Details")
            {
                // From a detail page, back rebuilds a fresh MyProfileListPage as the new root
                // instead of popping, and resets the title.
                Detail = new NavigationPage(new MyProfileListPage())
                {
                    BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                    BarTextColor = JalveTo.Style.BarTextColor
                };
                PageTitle = "JalveTo";
                return true;
            }
            else if (PageTitle == "MY NEW PROFILE") //ITOnboardingListPage
            {
                NavigateToAppsListPage();
                App.IsfromProfile = true;
                return true;

            }
            else if (PageTitle == "ProfileDetails")//ITOnboardingDetailPage
            {
                // The base call's result is discarded and true is always returned, so the press
                // never reaches the platform from this branch.
                PageTitle = "JalveTo";
                base.OnBackButtonPressed();
                return true;

            }
            else if (PageTitle == "AdminPage") //Message Admin
            {
                Detail = new NavigationPage(new MessageAdmin())
                {
                    BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                    BarTextColor = JalveTo.Style.BarTextColor
                };
                PageTitle = "JalveTo";
                return true;
            }
            else if (PageTitle == "NEWS @ NOON")
            {
                // With one page or fewer on the news stack, the user is at its root, so back goes
                // to the home list instead of leaving the app. Deeper in, the base handling takes
                // the press.
                if (Detail is NavigationPage page && page.Navigation.NavigationStack.Count <= 1)
                {
                    NavigateToAppsListPage();
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
            //TO Go back from inner Web Browser
            else if (App.fromWebPage)
            {
                // Steps back inside the viewer held in App.ViewerObj while it has history. When it
                // has none, the press falls to the base class. fromWebPage stays true in both
                // cases.
                if (App.ViewerObj.CanGoBack)
                {
                    App.ViewerObj.GoBack();
                    App.fromWebPage = true;
                    return true;
                }
                else
                {
                    App.fromWebPage = true;
                    return base.OnBackButtonPressed();
                }
            }
            else
            {
                // Any other non-home title, including the empty title from the default menu case,
                // goes home. Only on the JalveTo home title does the press reach the base class.
                if (PageTitle != "JalveTo")
                {
                    NavigateToAppsListPage();
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
        }
        /// <summary>
        /// Runs on each menu selection. It swaps the detail page, sets the matching title and
        /// closes the menu at the end.
        /// </summary>
        private async void Menu_Options_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same item be chosen again. It also raises
            // ItemSelected again with a null item, which the null check below ignores.
            Menu.MenuList.SelectedItem = null;
            var item = e.SelectedItem as MenuItem;

            if (item == null) return;

            // Every choice except news resets the status bar to the app theme colour. This undoes
            // the black bar left by a news page.
            if (item.Title != "NEWS @ NOON")
            {
                DependencyService.Get<IAppStatusBarService>().SetAppBarColor(BrandStyleResources.AppThemeStatusBarColor);
            }
            
            switch (item.Title)
            {

                case "HOME":
                    Detail = new NavigationPage(new AppsListPage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "JalveTo";
                    // Raises the IsFirstTime and IsTopNewsRF flags when going home from the menu;
                    // the navigation helper used by the back button does not set them.
                    App.IsFirstTime = true;
                    App.IsTopNewsRF = true;
                    break;

                case "Approval App":
                    Detail = new NavigationPage(new ApprovalsPage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "Approval App";
                    break;

                case "EmployeeSelfService":
                    Detail = new NavigationPage(new EmployeeSelfServicePage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "EmployeeSelfService";
                    break;

                case "OLD_PROFILE":
                    Detail = new NavigationPage(new MyProfileListPage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "My Profile";
                    break;
                case "MY PROFILE":
                    Detail = new NavigationPage(new ITOnboardingListPage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "My Profile";
                    break;
                case "RATE THE APP":
                    Detail = new NavigationPage(new RateTheApp())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "Rate the App";
                    break;
                case "HELP & SUPPORT":
                    Detail = new NavigationPage(new HelpnSupport())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "HELP & SUPPORT";
                    break;
                case "ABOUT":
                    Detail = new NavigationPage(new About())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "ABOUT";
                    break;
                case "TERMS AND CONDITIONS":
                    Detail = new NavigationPage(new TermsndConditions())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "TERMS AND CONDITIONS";
                    break;
                case "TIME APPROVAL":
                    Detail = new NavigationPage(new TimeManagerReportees())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "TERMS AND CONDITIONS";
                    break;
                case "ADMIN":
                    Detail = new NavigationPage(new MessageAdmin())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "ADMIN";
                    break;
                case "Testing":
                    // Awaits the modal box from InputBox; an empty or cancelled entry (null)
                    // changes nothing. The ids are set to the upper-cased value before SyncProfile
                    // runs, so they keep that value even if the profile fetch fails.
                    var response = await InputBox(Navigation);
                    if (!String.IsNullOrEmpty(response))
                    {
                        Config.UserId = response.ToUpper();
                        User.Id = response.ToUpper();
                        User.ADuserId = response.ToUpper();
                        Config.iSTestingEnabled = true;
                        await SyncProfile(response.ToUpper());
                    }
                    break;
                case "Log":
                    // Opens the log page only when Config.iSLogEnabled is set; otherwise it shows
                    // an alert and leaves the current detail page.
                    if (Config.iSLogEnabled)
                    {
                        this.Detail = new NavigationPage(new Log())
                        {
                            BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                            BarTextColor = JalveTo.Style.BarTextColor
                        };
                        this.PageTitle = "Log";
                    }
                    else
                    {
                        await DisplayAlert("Log Info", "No Log Found!", "Ok");
                    }
                    break;
                case "Tile Management":
                    Detail = new NavigationPage(new TileManagementPage())
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "Tile Management";
                    break;
                case "Survey":
                    Detail = new NavigationPage(new SatisfactionSurveyView(Config.UserId))
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "Survey";
                    break;
                case "SETTINGS":
                    // Pushes onto the current stack instead of replacing Detail, so the title is
                    // unchanged and back returns to the page underneath.
                    await NavigateToSettingsPage();
                    break;
                case "NEWS @ NOON":
                    LaunchNewsAtNoon();
                    break;
                case "SIGN OUT":
                    // Only a yes answer signs out; a no leaves everything as it was.
                    if (await DisplayAlert("Logout", "Do you want to exit ?", "yes", "no"))
                    {
                        // Unregistering the device is attempted only when a device id is stored.
                        // Any exception is reported to App Center and sign-out carries on, so a
                        // network failure never blocks logout.
                        try
                        {
                            App.isGoogleLogin = false;
                            if (!string.IsNullOrEmpty(Config.JalveToDeviceId))
                            {
                                MeassageAdminViewmodel sendMsg = new MeassageAdminViewmodel();
                                await sendMsg.UnregisterUser(Config.UserId, Config.JalveToDeviceId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                        // Clears cookies, auto-login and the cached secure-storage entries. Each
                        // key is checked first, so keys that are missing are skipped. MainPage is
                        // then replaced with LoginPage, which drops this whole shell.
                        AuthCaller.ClearCookies();
                        Config.AutoLogin = false;

                        App.isLoginSucess = false;
                        if (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey("profile"))
                        {
                            Plugin.SecureStorage.CrossSecureStorage.Current.DeleteKey("profile");
                        }
                        if (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey("pendingtickets"))
                        {
                            Plugin.SecureStorage.CrossSecureStorage.Current.DeleteKey("pendingtickets");
                        }
                        if (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey("tmprojects"))
                        {
                            Plugin.SecureStorage.CrossSecureStorage.Current.DeleteKey("tmprojects");
                        }
                        if (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey("tmprojectcat"))
                        {
                            Plugin.SecureStorage.CrossSecureStorage.Current.DeleteKey("tmprojectcat");
                        }
                        if (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey("tsapprv"))
                        {
                            Plugin.SecureStorage.CrossSecureStorage.Current.DeleteKey("tsapprv");
                        }
                        Config.RemoveCRMCache();
                        DependencyService.Get<INotificationHelper>().ClearBadgeCount();
                        Application.Current.MainPage = new LoginPage();
                        GC.Collect();
                    }
                    break;
                default:
                    // Any title not listed above gets an empty ContentPage carrying that title and
                    // an empty PageTitle. A back press from there goes home.
                    var page = new ContentPage();
                    page.Title = item.Title;
                    Detail = new NavigationPage(page)
                    {
                        BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                        BarTextColor = JalveTo.Style.BarTextColor
                    };
                    PageTitle = "";
                    break;
            }

            // Closes the side menu after every non-null selection, including those that only
            // showed an alert or pushed the settings page.
            IsPresented = false;
        }

        /// <summary>
        /// Pushes AppSettingsPage onto the current detail stack. It does nothing if the detail is
        /// not a NavigationPage or if a settings page is already on that stack, so repeated taps
        /// never stack duplicates.
        /// </summary>
        private async Task NavigateToSettingsPage()
        {
            if (!(Detail is NavigationPage page))
            {
                return;
            }
            if (page.Navigation.NavigationStack.OfType<AppSettingsPage>().Any())
            {
                return;
            }

            AppSettingsPage settings = new AppSettingsPage();
            // Saves the current bar colours, for example the black news bar, so they can be put
            // back when settings closes.
            Color pageBarBackgroundColor = page.BarBackgroundColor;
            Color pageBarTextColor = page.BarTextColor;

            string prevTitle = PageTitle;
            settings.Disappearing += (object sender, EventArgs args) =>
            {
                // Restores the colours only if the title is unchanged. If the user picked another
                // menu item while settings was open, Detail was replaced and the saved colours
                // belong to a stack no longer shown. For a news title the black status bar is also
                // restored, because the menu handler reset it.
                if (prevTitle == PageTitle)
                {
                    if (PageTitle == "NEWS @ NOON")
                    {
                        DependencyService.Get<IAppStatusBarService>().SetAppBarColor(BrandStyleResources.PageBackgroundColorBlack);
                    }

                    page.BarBackgroundColor = pageBarBackgroundColor;
                    page.BarTextColor = pageBarTextColor;
                }
            };

            // The settings page always shows with the standard app bar colours, whatever the
            // underlying page used.
            page.BarBackgroundColor = JalveTo.Style.BarBackgroundColor;
            page.BarTextColor = JalveTo.Style.BarTextColor;

            await page.PushAsync(settings);
        }

        /// <summary>
        /// Replaces the detail with a black-themed news stack rooted at DiscoverPage. It sets the
        /// title the back handler checks for news, then calls UserTask.GetNewsNoonTitle.
        /// </summary>
        public void LaunchNewsAtNoon()
        {
            DependencyService.Get<IAppStatusBarService>().SetAppBarColor(BrandStyleResources.PageBackgroundColorBlack);
            Detail = new NavigationPage(new DiscoverPage())
            {
                BarBackgroundColor = BrandStyleResources.PageBackgroundColorBlack,
                BarTextColor = JalveTo.Style.BarTextColor
            };
            PageTitle = "NEWS @ NOON";

            UserTask.GetNewsNoonTitle();
        }

        /// <summary>
        /// Rebuilds the home list as a fresh root, resets the title to JalveTo and restores the
        /// theme status bar colour. It always returns true.
        /// </summary>
        public bool NavigateToAppsListPage()
        {
            Detail = new NavigationPage(new AppsListPage())
            {
                BarBackgroundColor = JalveTo.Style.BarBackgroundColor,
                BarTextColor = JalveTo.Style.BarTextColor
            };
            PageTitle = "JalveTo";
            DependencyService.Get<IAppStatusBarService>().SetAppBarColor(BrandStyleResources.AppThemeStatusBarColor);
            return true;
        }
        /// <summary>
        /// Builds a simple modal prompt and returns a task that completes when a button is tapped.
        /// The result is the entry text (possibly empty) for Ok and null for Cancel. Each handler
        /// pops the modal before completing the task, so awaiting callers resume with the prompt
        /// already closed.
        /// </summary>
        public static Task<string> InputBox(INavigation navigation)
        {
            // create a Task that returns a String
            var tcs = new TaskCompletionSource<string>();

            // create the GUI controls
            var lblQuestion = new Label { Text = "OBLELIN Development Purpose", HorizontalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold };
            // The entry starts as an empty string, so Ok with no typing returns an empty string,
            // not null.
            var lblInput = new Label { Text = "Enter OBLELIN:" };
            var txtInput = new Entry { Text = "" };

            var btnOk = new Button
            {
                Text = "Ok",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };

            // event handler for the Ok button
            btnOk.Clicked += async (s, e) =>
            {
                // close the dialog
                var result = txtInput.Text;

                // The result is read before the pop and set after it, so the awaiting code only
                // runs once the modal is off the stack.
                await navigation.PopModalAsync();
                tcs.SetResult(result);
            };

            var btnCancel = new Button
            {
                Text = "Cancel",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };

            // event handler for the Cancel button
            btnCancel.Clicked += async (s, e) =>
            {
                // close the dialog
                await navigation.PopModalAsync();
                tcs.SetResult(null);
            };

            var slButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { btnOk, btnCancel }
            };

            var layout = new StackLayout
            {
                Padding = new Thickness(0, 40, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { lblQuestion, lblInput, txtInput, slButtons }
            };

            // create and show the dialog
            var page = new ContentPage
            {
                Content = layout
            };
            // The push is not awaited, so the task is returned to the caller right away and
            // completes only when a button handler calls SetResult.
            navigation.PushModalAsync(page);
            // open keyboard
            txtInput.Focus();
            // The caller awaits this task; it stays pending until Ok or Cancel is tapped.
            return tcs.Task;
        }

        /// <summary>
        /// Fetches the employee profile for userId and, if a usable profile comes back, makes that
        /// user current and reloads user data through UserTask. A success or failure alert is shown
        /// either way.
        /// </summary>
        public async Task SyncProfile(string userId)
        {
            var url = Config.GetEmpProfileUrl;
            StringBuilder paramData = new StringBuilder();
            // The id is added to the query string as given; the Testing menu case passes it
            // upper-cased.
            var param = "?employeeId=" + userId;
            Profile profDetails =
            await ServiceProvider.GetHttpService().GetAsync<Profile>(param, url, paramData, true, true, false, false);

            // A result counts as usable only if it is non-null, is exactly a Profile rather than a
            // subclass, and has both EmployeeProfile and its Details filled in. Anything else
            // takes the failure branch.
            if (profDetails != null && profDetails.GetType() == typeof(Profile) && profDetails.EmployeeProfile != null && profDetails.EmployeeProfile.Details != null)
            {
                Config.UserId = userId;
                User.Id = userId;
                User.ADuserId = userId;
                
                // Runs after the ids are set, so the basic-info sync and GetUser work with the new
                // user.
                UserTask.SyncEmpBasicInfo(true, true);
                UserTask.GetUser(profDetails);            

                // Both alerts are queued onto the main thread, so they appear whatever thread the
                // awaited call resumed on. They are not awaited, so this method finishes without
                // waiting for Ok.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Updated Profile Data", "Ok");
                    
                });

            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Failed", "Failed Profile Data", "Ok");

                });
            }
        }
    }

}
