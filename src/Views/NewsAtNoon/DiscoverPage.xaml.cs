/*
 * Shows the News@Noon category list and sends taps from category controls to the article list page
 * or the article detail page. The constructor binds a DiscoverPageViewModel, loads categories and
 * subscribes to bookmark changes so the changed category is reloaded. Both navigation handlers
 * share a per-page flag and a mutex from NavigationStackHelper, so only one push runs at a time.
 * Pressing back replaces the whole main page with HomeShellPage, resets the app bar and status
 * bar, and drops the bookmark subscription.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Models;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Styles.NewsAtNoon;
using JalveTo.ViewModels.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using JalveTo.Views.Home;
using JalveTo.Views.NewsAtNoon;
using JalveTo.Views.NewsAtNoon.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon
{
    /// <summary>
    /// discover page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscoverPage
    {
        /// <summary>
        /// Set while a push is in progress, so a second tap on this page returns at once instead of
        /// waiting on the mutex.
        /// </summary>
        private bool _navigating;
        /// <summary>
        /// Static, so it holds whichever page's Navigation was assigned last; the constructor and
        /// OnAppearing both set it to this page's.
        /// </summary>
        public static INavigation RootNavigation;
        string PageTitle;
        public DiscoverPage()
        {
            InitializeComponent();
            listView.RowHeight = BrandStyleResources.DefaultListViewRowHeight;
            // Must come before the ViewModel calls below, since ViewModel casts BindingContext and
            // would be null otherwise.
            BindingContext = new DiscoverPageViewModel();
            ViewModel.InitSync();
            ViewModel.LoadCategories();
            App.UpdateScreenSizeConstants();
            // Static event subscription; removed in OnBackButtonPressed when this page is
            // replaced, so it does not stay referenced.
            AddOrRemoveBookmarkCommand.CategoryUpdated += AddOrRemoveBookmarkCommand_CategoryUpdated;
            DiscoverPage.RootNavigation = Navigation;

            Config.NewsNoonLog("DiscoverPage", "", "News@Noon", "Category", "Page", "Version", "");

            PageTitle = "NewsNoon";
            // Resets the shared static flag so this new instance adjusts the status bar on its
            // first OnAppearing.
            isFirst = true;
        }

        /// <summary>
        /// when bookmark updated for any category
        /// </summary>
        /// <param name="obj">category updated</param>
        private void AddOrRemoveBookmarkCommand_CategoryUpdated(Category obj)
        {
            // updating categories sync 
            if (obj != null)
            {
                // Passes the changed category to the view model; a null argument is ignored.
                ViewModel.ReloadCategory(obj);
            }
        }

        /// <summary>
        /// Static, so it is shared by every DiscoverPage instance.
        /// </summary>
        static bool isFirst = true;

        /// <summary>
        /// when page is displayed
        /// </summary>
        protected override void OnAppearing()
        {
            // assign navigation
            DiscoverPage.RootNavigation = Navigation;
            appQuickOptionsUserControl?.OnAppearing();

            if (isFirst)
            {
                isFirst = false;
                // The status bar change is made once per constructed page and runs on a
                // thread-pool thread rather than the UI thread.
                Task.Run(() =>
                {
                    DependencyService.Get<IAppStatusBarService>().SetStatusBarToFitWindowSize(true);
                });
            }
        }

        /// <summary>
        /// view model
        /// </summary>
        public DiscoverPageViewModel ViewModel => BindingContext as DiscoverPageViewModel;

        /// <summary>
        /// view all clicked
        /// </summary>
        /// <param name="obj">category</param>
        private async void CategoryUserControl_OnViewAllClicked(Category obj)
        {
            if (_navigating) return;

            try
            {
                // The flag is set before awaiting the mutex, so taps that arrive during the wait
                // are dropped.
                _navigating = true;

                // to prevent navigating again if clicked on a push navigation
                await NavigationStackHelper.GetNavigationMutex().WaitAsync();

                await Navigation.PushAsync(ContentArticlesListPage.LoadCategoryArticlesListPage(obj));
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when the push throws, and clearing _navigating afterwards lets later
                // taps navigate again.
                NavigationStackHelper.GetNavigationMutex().Release();
                _navigating = false;
            }
        }

        /// <summary>
        /// view article details
        /// </summary>
        /// <param name="obj">article to view</param>
        private async void CategoryUserControl_OnViewArticle(Article obj)
        {
            // Uses the same guard, mutex and cleanup as the view-all handler, but pushes the
            // article detail page.
            if (_navigating) return;

            try
            {
                _navigating = true;

                // to prevent navigating again if clicked on a push navigation
                await NavigationStackHelper.GetNavigationMutex().WaitAsync();

                await Navigation.PushAsync(ArticleDetailsPage.LoadArticle(obj));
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

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Item selection is handled by the shared ListViewExtension helper.
            ListViewExtension.ListView_OnItemSelected(sender, e);
        }
        protected override bool OnBackButtonPressed()
        {
            if (PageTitle == "NewsNoon")
            {
                var color = ThemeManager.GetThemeColor(false);
                var deviceAppBar = DependencyService.Get<IAppStatusBarService>();
                deviceAppBar.SetAppBarColor(color);
                AddOrRemoveBookmarkCommand.CategoryUpdated -= AddOrRemoveBookmarkCommand_CategoryUpdated;
                Application.Current.MainPage = new HomeShellPage();
                // Undoes the fit-to-window setting turned on in OnAppearing.
                deviceAppBar.SetStatusBarToFitWindowSize(false);
            }
            // Returning true suppresses the default back navigation; the main-page swap above
            // takes its place.
            return true;
        }
    }
}
