/*
 * Drives the app from start-up: company and Google sign-in, the shell home and its tiles, launcher
 * shortcuts, the master-detail menu home, tile management, dashboard tiles, and the menu's pages
 * such as settings, rating, help, about and sign out. Screen shows a page and taps or types on it.
 * Each test then checks the text shown, the current page or the body posted to the test API
 * server. Until polls for pages that change in the background, and Sent renders an object as the
 * app serialises it, so expected and posted bodies compare as text.
 */
using System;
using System.Threading;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views.Google;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using JalveTo.Views.Home;
using Plugin.SecureStorage;
using Xamarin.Auth;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Shell
{
    /// <summary>
    /// The start and the shell: sign-in, the home tiles, tile management and the menu's pages.
    /// </summary>
    public class ShellTests : IClassFixture<Api>
    {
        readonly Api api;

        public ShellTests(Api api)
        {
            this.api = api;
            // Clear comes before AnswerFrom so that no answer or received body from an earlier
            // test remains.
            api.Clear();
            api.AnswerFrom("Shell/Data");
            HostPlatform.CreateApp();
            // A new user: no account, no profile and no home loaded yet.
            DependencyService.Get<ILocalStorage>().DeleteAll();
            // The profile key is deleted only when present; HomePageVM and isGoogleLogin are
            // statics that would otherwise carry over from the previous test.
            if (CrossSecureStorage.Current.HasKey("profile"))
                CrossSecureStorage.Current.DeleteKey("profile");
            App.HomePageVM = null;
            App.isGoogleLogin = false;
            Config.UserId = Models.User.Id = "U00001";
        }

        /// <summary>
        /// Polls done up to 100 times, 100 ms apart, so about ten seconds, then asserts it once
        /// more: a condition met during the last sleep still passes, and one never met fails the
        /// test.
        /// </summary>
        internal static void Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        /// <summary>A body as the app posts it (Tasks/Common.Serialise).</summary>
        internal static string Sent(object body) => Tasks.Common.Serialise(body).ReadAsStringAsync().Result;

        [Fact]
        public void Company_sign_in_shows_the_home_with_the_modules_as_tiles()
        {
            // Company sign-in is expected to make HomeShellPage the main page and keep the user
            // id; the profile reaches secure storage only later, hence the Until.
            Screen.Show(new LoginPage());
            Screen.Tap("Login With OBLELIN");

            var home = Screen.WaitFor("PEOPLE FINDER");
            Assert.Contains("APPROVALS", home);
            Assert.IsType<HomeShellPage>(Application.Current.MainPage);
            Assert.Equal("U00001", Config.UserId);
            Until(() => CrossSecureStorage.Current.HasKey("profile"));
        }

        [Fact]
        public void A_launcher_shortcut_opens_its_page_from_the_home()
        {
            Screen.Show(new HomeShellPage());
            Screen.WaitFor("PEOPLE FINDER");

            // The shortcut arrives as the DroidAppShortcutInvoked message with a string sender;
            // its argument names the target, which here is expected to open HelpContentPage.
            MessagingCenter.Send(string.Empty, "DroidAppShortcutInvoked", "oblelin-Helpdesk");

            Until(() => Xamarin.Forms.Shell.Current.CurrentPage is HelpContentPage);
        }

        [Fact]
        public void A_failed_sign_in_with_a_stored_profile_offers_the_login_again()
        {
            // A stored profile with an empty Authenticator.User makes the sign-in fail; the login
            // page must stay the main page, and finally restores the previous user for later
            // tests.
            CrossSecureStorage.Current.SetValue("profile", "{}");
            var user = Authenticator.User;
            Authenticator.User = "";
            try
            {
                Screen.Show(new LoginPage());
                Screen.Tap("Login With OBLELIN");

                Screen.WaitFor("[Login With OBLELIN]");
                Assert.IsType<LoginPage>(Application.Current.MainPage);
            }
            finally
            {
                Authenticator.User = user;
            }
        }

        [Fact]
        public void The_home_after_sign_in_shows_the_servers_approvals_count_on_a_first_start()
        {
            // With a new user database this is a first start; the answered Expense count of 1 and
            // Leave count of 2 must show summed as 3 on the APPROVALS entry.
            News.NewsTests.NewUserDatabase();
            api.Answer("api/PendingTicketsNew", "{\"PendingTickets\":{\"Expense\":\"1\",\"Leave\":\"2\"}}");
            Screen.Show(new LoginPage());

            Screen.Tap("Login With OBLELIN");

            Screen.WaitFor("- APPROVALS | 3");
        }

        [Fact]
        public void Google_sign_in_shows_the_Google_home_with_the_account_and_sign_out_the_login()
        {
            // The environment variable named by OAuth2Authenticator.AccountSetting holds the
            // access token the Google sign-in is expected to receive; finally clears it for later
            // tests.
            Environment.SetEnvironmentVariable(OAuth2Authenticator.AccountSetting, "access_token=google-token");
            try
            {
                Screen.Show(new LoginPage());
                Screen.Tap("Login With Google");
                Until(() => Application.Current.MainPage is GoogleHomePage);

                Screen.Tap("PROFILE");
                Screen.WaitFor("g.user@gmail.example");
                // The Google profile must also be saved to local storage, and after sign out both
                // login buttons must show again.
                Assert.NotNull(DependencyService.Get<ILocalStorage>().GetGoogleData().Result);

                Screen.Tap("SIGN OUT");
                Assert.Contains("[Login With OBLELIN]", Screen.WaitFor("[Login With Google]"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(OAuth2Authenticator.AccountSetting, null);
            }
        }

        [Fact]
        public void A_tile_tap_opens_its_module()
        {
            Screen.Show(new HomeShellPage());
            Screen.WaitFor("PEOPLE FINDER");

            Screen.Tap("PEOPLE FINDER");

            Until(() => Xamarin.Forms.Shell.Current.CurrentPage is PeopleFinderSearch);
        }

        [Fact]
        public void Back_from_a_page_a_module_opened_returns_to_the_module()
        {
            // Back from the search results must return to the search page inside the shell, not to
            // the home.
            api.Answer("api/PeopleFinder", "{\"EmployeeProfile\":{\"Details\":[{\"PersonalInformation\":{\"id\":\"E200\",\"firstName\":\"Anand\",\"lastName\":\"Iyer\"}}]}}");
            Screen.Show(new HomeShellPage());
            Screen.WaitFor("PEOPLE FINDER");
            Screen.Tap("PEOPLE FINDER");
            Until(() => Xamarin.Forms.Shell.Current.CurrentPage is PeopleFinderSearch);
            Screen.Type("FNAME", "Anand");
            Screen.Tap("Search");
            Screen.WaitFor("Profiles - 1");

            Screen.Back();

            Until(() => Xamarin.Forms.Shell.Current.CurrentPage is PeopleFinderSearch);
        }

        [Fact]
        public void The_menu_home_opens_the_apps_list_whose_tile_opens_its_module()
        {
            Screen.Show(new HomePage());
            Screen.WaitFor("- SIGN OUT");

            Screen.Tap("HOME");
            // In the master-detail home, HOME must put a navigation page rooted at AppsListPage
            // into Detail, and a tile tap must push its module onto that same navigation stack.
            var detail = (NavigationPage)((HomePage)Application.Current.MainPage).Detail;
            Assert.IsType<AppsListPage>(detail.RootPage);
            Screen.WaitFor("- APPROVALS | PEOPLE FINDER");
            Screen.Tap("PEOPLE FINDER");

            Until(() => detail.CurrentPage is PeopleFinderSearch);
        }

        [Fact]
        public void The_home_search_shows_the_tiles_whose_name_holds_the_text()
        {
            Screen.Show(new HomeShellPage());
            Screen.WaitFor("EXPENSE");

            // Screen.Text is read straight after typing, so the filter is expected to apply at
            // once; the lowercase text still matches the uppercase tile name.
            Screen.Type("Search apps", "people");

            var screen = Screen.Text();
            Assert.Contains("PEOPLE FINDER", screen);
            Assert.DoesNotContain("EXPENSE", screen);
        }

        /// <summary>
        /// Store version 99.0 counts as newer and must show the popup with its version, while 1.0
        /// must not; the Until waits for the answered version to reach the static view model before
        /// the check.
        /// </summary>
        [Theory]
        [InlineData("99.0", true)]
        [InlineData("1.0", false)]
        public void The_update_popup_shows_only_for_a_newer_store_version(string storeVersion, bool shown)
        {
            api.Answer("api/AppVersion", new AppVersionInfo { AndroidVersion = storeVersion, AndroidDescription = "Faster tiles" });
            Config.IsVersionUpdateEnable = true;

            Screen.Show(new HomeShellPage());
            Until(() => App.HomePageVM.VersionNumber == storeVersion);

            Assert.Equal(shown, Screen.Text().Contains("WHAT'S NEW ( Version 99.0)"));
            if (shown)
            {
                Screen.Tap("X Cancel");
                Assert.DoesNotContain("WHAT'S NEW", Screen.Text());
            }
        }

        [Fact]
        public void Tile_management_posts_a_new_tile()
        {
            Screen.Show(new NavigationPage(new TileManagementPage()));
            Screen.WaitFor("APPROVALS");

            Screen.Type("Tile Name", "SURVEY");
            Screen.Tap("ADD");
            Screen.WaitFor("ALERT");
            Screen.Tap("OK");

            // After the alert from ADD is dismissed, the new tile is expected to have been posted
            // with empty version and icon and with status I, serialised as the app does it.
            var tile = new ViewModels.MST_APPLICATION { APPLICATION_NAME = "SURVEY", APPLIATION_VERSION = "", GROUP_ICON = "", STATUS = "I" };
            Assert.Equal(Sent(tile), api.Posted("api/TileManagement"));
        }

        [Fact]
        public void The_tile_popup_lists_the_dashboard_tiles_and_shows_the_one_picked()
        {
            // The answer lists Sales before Hiring, yet Hiring is expected to be preselected;
            // picking Sales in the popup must relabel the report button.
            api.Answer("v1.0/myorg/dashboards/D1/tiles", "{\"value\":[{\"id\":\"T2\",\"title\":\"Sales\"},{\"id\":\"T1\",\"title\":\"Hiring\"}]}");
            Screen.Show(new NavigationPage(new DashboardTilePage("D1", "REPORTS")));
            Screen.WaitFor("[Select Report: Hiring]");

            Screen.Tap("[Select Report: Hiring]");
            Screen.WaitFor("--Select a Dashboard--");
            Screen.Tap("Sales");

            Screen.WaitFor("[Select Report: Sales]");
        }

        [Fact]
        public void Settings_apply_a_theme_only_once_it_is_confirmed()
        {
            Screen.Show(new HomeShellPage());
            Screen.Tap("SETTINGS");

            // CANCEL must leave the light theme and YES must apply dark; ThemeManager's selection
            // is static, so the last line puts light back for later tests.
            Screen.Tap("Dark");
            Screen.WaitFor("Would you like to apply the theme?");
            Screen.Tap("CANCEL");
            Assert.Equal(AppTheme.Light, ThemeManager.SelectedTheme);

            Screen.Tap("Dark");
            Screen.Tap("YES");
            Assert.Equal(AppTheme.Dark, ThemeManager.SelectedTheme);
            ThemeManager.ChangeTheme(AppTheme.Light);
        }

        [Fact]
        public void Rate_the_app_posts_a_rating_only_once_a_star_is_chosen()
        {
            Screen.Show(new HomeShellPage());
            Screen.Tap("RATE THE APP");

            // SUBMIT with no star alerts and posts nothing. One star tap then gives Rating 1 and
            // the categories load into the page's view model, and the posted body must match a
            // Feedback built with the picked category, the comment and the user id.
            Screen.Tap("SUBMIT");
            Screen.WaitFor("Please rate to submit.");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/Feedback"));

            Screen.Tap("\u2606");
            Until(() => ((ViewModels.FeedbackViewModel)Xamarin.Forms.Shell.Current.CurrentPage.BindingContext).RatingCategory.Count > 0);
            Screen.Pick("Select Category", "Time");
            Screen.Type("Your Comments", "Handy");
            Screen.Tap("SUBMIT");

            Screen.WaitFor("Thank you for your feedback");
            var rating = new Feedback { Title = "Time", Rating = "1", FeedbackGivenBy = "U00001", Comments = "Handy" };
            Assert.Equal(Sent(rating), api.Posted("api/Feedback"));
        }

        [Fact]
        public void Help_and_support_opens_the_help_document()
        {
            Screen.Show(new HomeShellPage());
            Screen.Tap("HELP AND SUPPORT");
            Screen.WaitFor("support@company.example");

            // The help page shows the support contact first; tapping the link text must open the
            // help document page.
            Screen.Tap("Please click here to refer the Help Document");

            Screen.WaitFor("HELP DOCUMENT");
        }

        /// <summary>
        /// Each menu entry must open a page showing its text and become the shell's current item,
        /// with the entry as its title.
        /// </summary>
        [Theory]
        [InlineData("ABOUT", "Version 2.4")]
        [InlineData("TERMS AND CONDITIONS", "PLEASE READ ALL OF THE FOLLOWING TERMS")]
        [InlineData("LOG", "APP LOG INFORMATION")]
        [InlineData("MY PROFILE", "MY PROFILE")]
        public void A_menu_entry_opens_its_page(string entry, string shown)
        {
            Screen.Show(new HomeShellPage());
            Screen.Tap(entry);

            Screen.WaitFor(shown);
            Assert.Equal(entry, Xamarin.Forms.Shell.Current.CurrentItem.Title);
        }

        /// <summary>
        /// U00002 must see the admin entry and U00001 must not; the bars around ADMIN match the
        /// menu entry alone rather than any text holding the word.
        /// </summary>
        [Theory]
        [InlineData("U00002", true)]
        [InlineData("U00001", false)]
        public void The_admin_entry_is_offered_only_to_admins(string user, bool offered)
        {
            Config.UserId = user;

            Screen.Show(new HomeShellPage());

            Assert.Equal(offered, Screen.Text().Contains("| ADMIN |"));
        }

        [Fact]
        public void Sign_out_asks_and_goes_back_to_the_login()
        {
            Screen.Show(new HomeShellPage());
            Screen.Tap("SIGN OUT");
            Screen.WaitFor("Are you sure you want to signout?");

            Screen.Tap("Yes");

            Screen.WaitFor("Login With OBLELIN");
            Assert.False(Config.AutoLogin);
        }
    }
}
