/*
 * Hosts the app's flyout shell and switches the main page between this shell and a News @ Noon
 * navigation stack, adjusting status and app bar colours at each switch. The constructor registers
 * routes, builds the view model and, when PageLoader reports a News @ Noon notification, queues
 * that page as the main page. PageTitle records which mode is active, and Detail_Appearing checks
 * it. A repeating timer scrolls the "powered by" label and runs while the shared Execute flag is
 * true. OnDisappearing, back presses and "PowerBy" messages clear that flag or restart the timer.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Tasks;
using JalveTo.Views.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeShellPage : Shell
    {
        /// <summary>
        /// Backing field for PageTitle; "NEWS @ NOON" marks News @ Noon mode.
        /// </summary>
        private string _title;
        private ViewModels.HomeShellVM vm;
        private Xamarin.Forms.MenuItem menuItem;
        /// <summary>
        /// Shared stop flag for every scrolling timer started by PowerByAnimation; each timer keeps
        /// running only while this is true.
        /// </summary>
        private bool Execute;

        public string PageTitle
        {
            get => _title;
            set
            {
                // Raises PropertyChanged only on a real change, so rebinding to the same title
                // does nothing.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(nameof(PageTitle));
                }
            }
        }

        public HomeShellPage()
        {

            InitializeComponent();

            //Routes (the menu's own routes, home, profile, about ..., are the ShellContents' in the XAML:
            // registered again as global routes they made every pop below the first fail as ambiguous)
            Routing.RegisterRoute("dis", typeof(DiscoverPage));
            Routing.RegisterRoute("LoginPage", typeof(LoginPage));

            BindingContext = vm = new ViewModels.HomeShellVM(Navigation);
            if (PageLoader.NotificationType == "NEWSNOON")
            {
                DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>().SetAppBarColor(Styles.NewsAtNoon.BrandStyleResources.PageBackgroundColorBlack);
                // Queued: the caller makes this shell the main page after the constructor, replacing one set here.
                Device.BeginInvokeOnMainThread(() => Detail = new NavigationPage(PageLoader.GetPage) { BarBackgroundColor = Styles.NewsAtNoon.BrandStyleResources.PageBackgroundColorBlack, BarTextColor = JalveTo.Style.BarTextColor });
                PageTitle = "NEWS @ NOON";
                DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>().SetStatusBarToFitWindowSize(true);
            }
            // Unsubscribing first means a shell built again does not add a second "PowerBy"
            // handler under the same string.Empty subscriber key.
            MessagingCenter.Unsubscribe<string, string>(string.Empty, "PowerBy");
            MessagingCenter.Subscribe<string, string>(string.Empty, "PowerBy", OnPowerByMessage);

            // Hides the testing flyout item unless BaseUri equals the checked value.
            if (Config.BaseUri != "appdev.example")
            {
                menuItem = mnuTesting;
                foreach (var item in CurrentShell.Items)
                {
                    if (item.Title == menuItem.Text.ToString())
                    {
                        CurrentShell.Items.Remove(item);
                        // Stops after the first match; removing from Items and continuing the
                        // foreach would invalidate the enumeration.
                        break;
                    }
                }
            }
        }
        public Page Detail
        {
            get => Shell.Current;
            // Detaches Detail_Appearing from whatever Shell.Current is before the swap and
            // attaches it to whatever it is after, so the handler is not stacked on one page.
            set
            {
                if (Detail != null)
                {
                    Detail.Appearing -= Detail_Appearing;
                }
                Application.Current.MainPage = value;
                if (Detail != null)
                {
                    Detail.Appearing += Detail_Appearing;
                }
            }



        }

        private void Detail_Appearing(object sender, EventArgs e)
        {
            if (PageTitle == "NEWS @ NOON")
            {
                DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>().SetStatusBarToFitWindowSize(true);
            }
        }

        /// <summary>
        /// Refreshes the employee id, version and admin flag each time the shell appears, then
        /// starts the scrolling label.
        /// </summary>
        protected override void OnAppearing()
        {
            vm.EmpId = User.Id;
            vm.GetVersion();
            //Added for admin menu based on the User ID
            if (Config.EnableAdminMenuUserList(Config.UserId))
            {
                // Only ever sets the flag; a user not in the admin list leaves whatever value it
                // already holds.
                vm.IsEnableAdmin = true;
            }
            base.OnAppearing();
            PowerByAnimation();
        }

        private async void PowerByAnimation()
        {
            // The delay comes before Execute is set true, so a timer stopped just before this call
            // can see the false value on its next tick.
            await Task.Delay(150);
            Execute = true;

            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Fires every 150 ms and moves the label 5 units left, about 33 units a
                    // second. Once the absolute offset passes the page Width, the label jumps back
                    // to an offset equal to its own Width. Returning Execute lets a false value
                    // end the timer.
                    Device.StartTimer(TimeSpan.FromMilliseconds(0.15 * 1000), () =>
                    {
                        lblPowerBy.TranslationX -= 5;
                        if (Math.Abs(lblPowerBy.TranslationX) > Width)
                        {
                            lblPowerBy.TranslationX = lblPowerBy.Width;
                        }
                        return Execute;
                    });
                });
            }
            catch (Exception excep)
            {
                Config.WriteLogInfo("HomePage", excep.Message, "", "", "HomePage", "");
            }
        }

        public bool NavigateToAppsListPage()
        {
            PageTitle = "JalveTo";
            // Puts this shell back as the main page and may open the flyout for a menu item, so
            // back navigation lands on the menu.
            Application.Current.MainPage = this;
            OpenHamMen();
            Color bgColor = ThemeManager.GetThemeColor(true);
            DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>().SetAppBarColor(bgColor);

            return true;
        }

        /// <summary>
        /// Returns true only when the current item's title is one of the listed menu titles. In
        /// that case the scroll timer is restarted and the flyout is opened, so the back press is
        /// consumed. Any other title returns false.
        /// </summary>
        private bool OpenHamMen()
        {
            switch (CurrentItem.Title)
            {
                case "LOG":
                case "MY PROFILE":
                case "RATE THE APP":
                case "HELP AND SUPPORT":
                case "ABOUT":
                case "TERMS AND CONDITIONS":

                case "SETTINGS":
                case "ADMIN":
                    {
                        //User clicked the back button when open hambermuen
                        Execute = false;
                        PowerByAnimation();
                        Shell.Current.FlyoutIsPresented = true;
                        return true;
                    }
            }
            return false;
        }

        public async void LaunchNewsAtNoon()
        {
            Color bgColor;
            bgColor = Styles.NewsAtNoon.BrandStyleResources.PageBackgroundColorBlack;
            // The bar colour is set before and again after the main-page swap.
            DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>().SetAppBarColor(bgColor);
            var newsPage = new NavigationPage(new DiscoverPage()) { BarBackgroundColor = Styles.NewsAtNoon.BrandStyleResources.PageBackgroundColorBlack, BarTextColor = JalveTo.Style.BarTextColor };
            PageTitle = "NEWS @ NOON";
            Application.Current.MainPage = newsPage;
            UserTask.GetNewsNoonTitle();
            Services.NewsAtNoon.DeviceServices.IAppStatusBarService objAppStatusBarService = DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>();
            objAppStatusBarService.SetStatusBarToFitWindowSize(true);
            objAppStatusBarService.SetAppBarColor(bgColor);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Execute = false;
        }
        protected override bool OnBackButtonPressed()
        {
            // Falls through to the default back handling only when OpenHamMen did not handle the
            // press.
            return OpenHamMen() || base.OnBackButtonPressed();
        }
        private void OnPowerByMessage(string sender, string intentDataLastPathSegment)
        {
            // With the flyout open, the label animation is restarted; otherwise it is just
            // stopped.
            if (Shell.Current.FlyoutIsPresented == true)
            {
                //User clicked the back button when open hambermuen
                Execute = false;
                PowerByAnimation();
            }
            else
            {
                Execute = false;
            }
        }
    }
}
