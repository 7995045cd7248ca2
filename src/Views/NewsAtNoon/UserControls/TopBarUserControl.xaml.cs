/*
 * Code-behind for a top bar whose search and back buttons are shown or hidden through two bindable
 * properties, which OnPropertyChanged copies onto the buttons. Search pushes the search page while
 * holding a shared navigation mutex. Back asks App.GoBack for a page and raises BackPressed with
 * it. When no page comes back, it resets the status bar and rebuilds the home shell. A static flag
 * shared by all instances ignores taps while a search push runs.
 */
using System;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopBarUserControl : ContentView
    {
        public static readonly BindableProperty ShowSearchProperty =
            BindableProperty.Create("ShowSearch", typeof(bool), typeof(ListViewHeaderUserControl), true);

        public static readonly BindableProperty ShowBackButtonProperty =
            BindableProperty.Create("ShowBackButton", typeof(bool), typeof(ListViewHeaderUserControl), false);


        public event Action<Page> BackPressed;

        public TopBarUserControl()
        {
            InitializeComponent();
            // The search grid's top margin equals the brand's default page top margin, and its
            // other sides are zero.
            contentGrid_search.Margin = new Thickness(0, Styles.NewsAtNoon.BrandStyleResources.DefaultPageMargin.Top + 0,
                0, 0);
        }

        public bool ShowSearch
        {
            get => (bool)GetValue(ShowSearchProperty);
            set => SetValue(ShowSearchProperty, value);
        }

        public bool ShowBackButton
        {
            get => (bool)GetValue(ShowBackButtonProperty);
            set => SetValue(ShowBackButtonProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            switch (propertyName)
            {
                // These names match the ones the bindable properties were created with, so a bound
                // value change updates the visibility of the matching button.
                case "ShowBackButton":
                    backButton.IsVisible = ShowBackButton;
                    break;
                case "ShowSearch":
                    searchImageButton.IsVisible = ShowSearch;
                    break;
            }

            base.OnPropertyChanged(propertyName);
        }
        
        private async void SearchImageButton_OnClicked(object sender, EventArgs e)
        {
            if (_navigating)
                return;

            try
            {
                // The flag is set before the mutex wait, so repeated taps during the wait return
                // at the check above.
                _navigating = true;

                await NavigationStackHelper.GetNavigationMutex().WaitAsync();
                
                
                // Exceptions from the wait or the push are swallowed. The finally block still
                // releases the mutex and clears the flag.
                await Navigation.PushAsync(
                    SearchArticlesListPage.LoadSearchPage(), true);
            }
            catch (Exception)
            {
            }
            finally
            {
                NavigationStackHelper.GetNavigationMutex().Release();

                _navigating = false;
            }
        }

        // Navigating flag to prevent fast clicking
        private static bool _navigating = false;

        private async void BackImageButton_OnClicked(object sender, EventArgs e)
        {
            if (_navigating)
                return;


            // Only the flag is checked here. The back path does not take the navigation mutex.
            var x = await App.GoBack(Navigation);

            if (x != null)
            {
                OnBackPressed(x);
            }
            else
            {
                //FIX https://stackoverflow.com/questions/55985414/xamarin-forms-mainpage-when-going-back-to-navigationpage-does-not-have-navigatio
                // Adjust system bar back to default color
                var accentColor = ThemeManager.GetThemeColor(false);
                var service = DependencyService.Get<Services.NewsAtNoon.DeviceServices.IAppStatusBarService>();
                service.SetStatusBarToFitWindowSize(false);
                service.SetAppBarColor(accentColor);

                // Re-render home page
                Application.Current.MainPage = new Home.HomeShellPage();
                // The pop is not awaited, so the handler returns before it finishes.
                Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// OnBackPressed
        /// </summary>
        /// <param name="page"></param>
        protected virtual void OnBackPressed(Page page)
        {
            // Subscribers receive the page that App.GoBack returned.
            BackPressed?.Invoke(page);
        }
    }
}
