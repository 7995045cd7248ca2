/*
 * Code-behind for a post-sign-in page that switches between a web view, a profile panel and a
 * sign-out action through an animated menu. The page is its own BindingContext, so the XAML binds
 * directly to its loader flags and menu list. In the user constructor, web view navigation events
 * drive the loader: Navigating checks the network and shows the loader, and Navigated hides it. A
 * tapped menu title picks which grid is visible; signing out clears local storage and replaces the
 * main page with the login page.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using JalveTo.Auth;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Essentials;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;


namespace JalveTo.Views.Google
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoogleHomePage : ContentPage
    {
        /// <summary>
        /// Every path in this class sets Loadingprogress and IsLoader together, and each setter
        /// raises a change notification only when the value really changes.
        /// </summary>
        private bool loadingprogress = false;
        public bool Loadingprogress
        {
            get => loadingprogress;
            set
            {
                if (loadingprogress == value)
                    return;

                loadingprogress = value;

                OnPropertyChanged(nameof(Loadingprogress));
            }
        }
        private bool isLoader;
        public bool IsLoader
        {
            get { return isLoader; }
            set
            {
                if (isLoader == value)
                    return;

                isLoader = value;
                OnPropertyChanged(nameof(IsLoader));
            }
        }
        /// <summary>
        /// GetMenus fills this list before BindingContext is assigned, so the bindings already see
        /// the items when they are first evaluated.
        /// </summary>
        public ObservableCollection<Menu> MenuItems { get; set; }
        bool isShowMenu = false;
        public GoogleHomePage()
        {
            InitializeComponent();

            MenuItems = GetMenus();

            BindingContext = this;
        }
        /// <summary>
        /// Opens with only the web view grid visible and the loader on; the loader stays on until a
        /// Navigated event or the fallback timer turns it off.
        /// </summary>
        public GoogleHomePage(User user)
        {
            InitializeComponent();
            grdProfile.IsVisible = false;
            grdOBLELINGlobal.IsVisible = true;
            grdHomePage.IsVisible = false;

            MenuItems = GetMenus();
            GetDetails(user);

            BindingContext = this;
            webviewOblelinGlobal.Uri = "https://www.oblelin.example/";
            // Removing each handler before adding it keeps it attached exactly once.
            webviewOblelinGlobal.Navigated -= WebviewOblelinGlobal_Navigated;
            webviewOblelinGlobal.Navigated += WebviewOblelinGlobal_Navigated;
            webviewOblelinGlobal.Navigating -= WebviewOblelinGlobal_Navigating;
            webviewOblelinGlobal.Navigating += WebviewOblelinGlobal_Navigating;

            Loadingprogress = true;
            IsLoader = true;
        }
        private void WebviewOblelinGlobal_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ISLoaderVisibleFalse();
        }
        private void ISLoaderVisibleFalse()
        {
            Loadingprogress = false;
            IsLoader = false;
        }
        /// <summary>
        /// A one-shot fallback: because the callback returns false, the timer fires once, six
        /// seconds after it is scheduled, and hides the loader even if Navigated never fires.
        /// </summary>
        private void NavigateTimer()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => {
                    Device.StartTimer(TimeSpan.FromSeconds(6), () =>
                    {
                        ISLoaderVisibleFalse();
                        return false;
                    });
                });
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// When the network is down, this clears the loader, shows a toast and returns without
        /// arming the timer. Otherwise it shows the loader and arms a new six-second fallback on
        /// every navigation.
        /// </summary>
        private async void WebviewOblelinGlobal_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var networkStatus = await DependencyService.Get<INetworkHelper>().IsNetworkAvailable();
            if (!networkStatus)
            {
                Loadingprogress = false;
                IsLoader = false;
                DependencyService.Get<IToastService>().ShowToastAsync("Network Unavailable. Please check your network connection.", true);
                return;
            }
            Loadingprogress = true;
            IsLoader = true;
            NavigateTimer();
        }

        /// <summary>
        /// A null or empty Picture falls back to the bundled account icon.
        /// </summary>
        private void GetDetails(User user)
        {
            lblEmailText.Text = user.Email;
            if (!string.IsNullOrEmpty(user.Picture))
                imgLogo.Source = user.Picture;
            else
                imgLogo.Source = "ic_account.png";

        }
        /// <summary>
        /// These titles are also the labels MenuTapped's switch matches, so renaming a title here
        /// requires changing the matching case.
        /// </summary>
        private ObservableCollection<Menu> GetMenus()
        {
            var menus = new ObservableCollection<Menu>();

            menus.Add(new Menu
            {
                Title = "HOME",
                Icon = "home.png"
            });

            menus.Add(new Menu
            {
                Title = "PROFILE",
                Icon = "profile.png"
            });

            menus.Add(new Menu
            {
                Title = "SIGN OUT",
                Icon = "signout.png"
            });
            return menus;
        }
        /// <summary>
        /// The fades are not awaited, so they run alongside the 300 ms rotation: the menu button
        /// turns to 0 degrees when opening and to -90 when closing.
        /// </summary>
        private async void Show()
        {
            isShowMenu = true;

            TitleTxt.FadeTo(0);
            MenuItemsView.FadeTo(1);

            await MainMenuView.RotateTo(0, 300, Easing.BounceOut);
        }
        private async void Hide()
        {
            isShowMenu = false;
            TitleTxt.FadeTo(1);
            MenuItemsView.FadeTo(0);

            await MainMenuView.RotateTo(-90, 300, Easing.BounceOut);
        }
        private void ShowMenu(object sender, EventArgs e)
        {
            if (!isShowMenu)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        /// <summary>
        /// Expects the sender to be a StackLayout whose BindingContext is a Menu. All grids are
        /// hidden first and the matching case shows one again; SIGN OUT leaves none visible. Hide
        /// runs after every tap.
        /// </summary>
        private async void MenuTapped(object sender, EventArgs e)
        {
            var menu = (sender as StackLayout).BindingContext as Menu;

            TitleTxt.Text = menu.Title;

            grdProfile.IsVisible = false;
            grdOBLELINGlobal.IsVisible = false;
            grdHomePage.IsVisible = false;
            switch (TitleTxt.Text)
            {
                case "HOME":
                    grdOBLELINGlobal.IsVisible = true;
                    break;
                
                case "PROFILE":
                    grdProfile.IsVisible = true;
                    ISLoaderVisibleFalse();
                break;
                
                case "OBLELIN-GLOBAL":
                    grdOBLELINGlobal.IsVisible = true;
                    break;
                case "SIGN OUT":
                    ISLoaderVisibleFalse();
                    Logout();
                    break;
            }
            Hide();
        }
        /// <summary>
        /// Failures while clearing the flag or storage are swallowed, so MainPage is still replaced
        /// with the login page.
        /// </summary>
        private void Logout()
        {
            try
            {
                App.isGoogleLogin = false;
                DependencyService.Get<ILocalStorage>().DeleteAll();
            }
            catch (Exception)
            {
            }
            Application.Current.MainPage = new JalveTo.LoginPage();
        }
    }
}
