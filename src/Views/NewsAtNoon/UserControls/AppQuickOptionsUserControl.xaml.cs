/*
 * Runs a four-button quick navigation bar (Home, Favourites, Videos, Bookmarks) and shows an
 * indicator image on the section that matches the bound view model. The control subscribes to the
 * view model's PropertyChanged and moves that subscription whenever the binding context changes.
 * Every tap handler uses a static flag and a semaphore from NavigationStackHelper, so only one
 * navigation runs at a time. A section tap pushes a newly loaded list page onto
 * DiscoverPage.RootNavigation and then removes every page between the root and that new page. A
 * Home tap pops back to the root instead.
 */
using FFImageLoading.Forms;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Models;
using JalveTo.Styles.NewsAtNoon;
using JalveTo.ViewModels.NewsAtNoon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppQuickOptionsUserControl : ContentView
    {
        /// <summary>
        /// The getter asks the helper on every access, so waiting and releasing each fetch the
        /// semaphore the helper returns at that moment.
        /// </summary>
        private SemaphoreSlim _navigationMutex => NavigationStackHelper.GetNavigationMutex();

        /// <summary>
        /// Holds the view model this control is subscribed to, so the handler can be detached when
        /// the context is replaced.
        /// </summary>
        private BaseViewModel _baseViewModel;
        /// <summary>
        /// Static, so the flag is shared by every instance of the control: while a tap on any
        /// instance is navigating, taps on all instances are ignored.
        /// </summary>
        private static bool _navigating = false;

        public AppQuickOptionsUserControl()
        {
            InitializeComponent();

            homeLabel.Text = "Home";
            favoriteLabel.Text = "Favourites";
            videosLabel.Text = "Videos";
            bookmarksLabel.Text = "Bookmarks";

            icon0RowDefinition.Height = icon1RowDefinition.Height = icon2RowDefinition.Height = icon3RowDefinition.Height = BrandStyleResources.NavigationIconImageHeight;
            BindingContextChanged += UserControl_BindingContextChanged;
        }

        public void OnAppearing()
        { }

        void UserControl_BindingContextChanged(object sender, EventArgs e)
        {
            isFavoriteCachedImage.IsVisible = false;

            if (_baseViewModel != null)
            {
                // Detaching first stops the previous view model from updating this control's
                // indicators.
                _baseViewModel.PropertyChanged -= BaseViewModel_PropertyChanged;
            }

            isFavoriteCachedImage.IsVisible = false;

            // When the new context is not a BaseViewModel, the previous reference is kept and is
            // subscribed again below.
            if (BindingContext is BaseViewModel baseViewModel)
            {
                _baseViewModel = baseViewModel;
                UpdateVisibility(_baseViewModel);
            }

            if (_baseViewModel != null)
            {
                _baseViewModel.PropertyChanged += BaseViewModel_PropertyChanged;
            }
        }

        void BaseViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three flags change the indicators, so other property notifications are
            // ignored.
            if (e.PropertyName == nameof(ContentArticlesListPageViewModel.IsFavoriteArticlesPage) ||
                e.PropertyName == nameof(ContentArticlesListPageViewModel.IsBookmarkedCategoryArticlesPage) ||
                e.PropertyName == nameof(ContentArticlesListPageViewModel.IsVideoArticlesPage)
            )
            {
                UpdateVisibility(_baseViewModel);
            }
        }

        void UpdateVisibility(BaseViewModel baseViewModel)
        {
            // On a list page each indicator follows its own flag. For example, the favourites page
            // sets only IsFavoriteArticlesPage, so only that image shows. The home indicator is
            // left unchanged in this branch.
            if (baseViewModel is ContentArticlesListPageViewModel contentArticlesListPageViewModel)
            {
                isFavoriteCachedImage.IsVisible = contentArticlesListPageViewModel.IsFavoriteArticlesPage;
                isBookmarksCachedImage.IsVisible = contentArticlesListPageViewModel.IsBookmarkedCategoryArticlesPage;
                isVideoCachedImage.IsVisible = contentArticlesListPageViewModel.IsVideoArticlesPage;
            }
            else
            {
                isVideoCachedImage.IsVisible = isBookmarksCachedImage.IsVisible = isFavoriteCachedImage.IsVisible = false;
                // The home indicator shows only when the context is the discover page's view
                // model.
                isHomeCachedImage.IsVisible = (baseViewModel is DiscoverPageViewModel);
            }
        }

        async void Favorites_OnTapped(object sender, EventArgs e)
        {
            // This check runs before the try block, so an ignored tap never reaches the finally
            // block and never releases a semaphore it did not take.
            if (_navigating) return;

            try
            {
                _navigating = true;
                // The wait serializes this handler with any other code that waits on the same
                // helper semaphore.
                await _navigationMutex.WaitAsync();

                // If the user is already on the favourites page nothing is pushed, and the finally
                // block still releases the semaphore.
                if (BindingContext is ContentArticlesListPageViewModel baseViewModel && baseViewModel.IsFavoriteArticlesPage)
                    return;

                ContentArticlesListPage favoriteArticlesListPage = ContentArticlesListPage.LoadFavoriteArticlesListPage();
                await DiscoverPage.RootNavigation.PushAsync(favoriteArticlesListPage, false);

                // Trimming after the push leaves the stack as the root plus the new page.
                await RemovePagesFromNavigationStack(favoriteArticlesListPage);

                Config.NewsNoonLog("Favorites", "", "News@Noon", "Category", "Page", "Version", "");
            }
            catch (Exception)
            { }

            finally
            {
                // Release runs on every path once the try block is entered, including the early
                // return above.
                _navigationMutex.Release();
                _navigating = false;
            }
        }

        async void Videos_OnTapped(object sender, EventArgs e)
        {
            if (_navigating) return;

            try
            {
                _navigating = true;
                await _navigationMutex.WaitAsync();

                if (BindingContext is ContentArticlesListPageViewModel baseViewModel && baseViewModel.IsVideoArticlesPage)
                    return;

                ContentArticlesListPage videosArticlesListPage = ContentArticlesListPage.LoadVideoArticlesListPage();
                await DiscoverPage.RootNavigation.PushAsync(videosArticlesListPage, false);

                await RemovePagesFromNavigationStack(videosArticlesListPage);

                Config.NewsNoonLog("Videos", "", "News@Noon", "Category", "Page", "Version", "");
            }
            catch (Exception)
            { }

            finally
            {
                _navigationMutex.Release();
                _navigating = false;
            }
        }

        async void Bookmarks_OnTapped(object sender, EventArgs e)
        {
            if (_navigating) return;

            try
            {
                _navigating = true;
                await _navigationMutex.WaitAsync();

                // Tapping Bookmarks while already on the bookmarked-category page does nothing.
                if (BindingContext is ContentArticlesListPageViewModel baseViewModel && baseViewModel.IsBookmarkedCategoryArticlesPage)
                    return;

                ContentArticlesListPage bookmarkedCategoryArticlesListPage = ContentArticlesListPage.LoadBookmarkedCategoryArticlesListPage();
                await DiscoverPage.RootNavigation.PushAsync(bookmarkedCategoryArticlesListPage, false);

                await RemovePagesFromNavigationStack(bookmarkedCategoryArticlesListPage);

                Config.NewsNoonLog("Bookmarks", "", "News@Noon", "Category", "Page", "Version", "");
            }
            catch (Exception)
            { }

            finally
            {
                _navigationMutex.Release();
                _navigating = false;
            }
        }

        async void Home_OnTapped(object sender, EventArgs e)
        {
            if (_navigating) return;

            try
            {
                _navigating = true;
                await _navigationMutex.WaitAsync();

                // Already on the home page, so no pop is needed.
                if (BindingContext is DiscoverPageViewModel)
                    return;

                // Pops every section page, leaving only the root page.
                await DiscoverPage.RootNavigation.PopToRootAsync(false);
            }
            catch (Exception)
            { }

            finally
            {
                _navigationMutex.Release();
                _navigating = false;
            }
        }

        /// <summary>
        /// Skip(1) keeps the root page and the filter keeps current, and ToArray takes a snapshot
        /// because RemovePage changes the stack during the loop. For example, the stack [Discover,
        /// Videos, Favourites] loses Videos. Each removed page that implements IDisposable is then
        /// disposed.
        /// </summary>
        async Task RemovePagesFromNavigationStack(ContentArticlesListPage current)
        {
            try
            {
                foreach (Page page in DiscoverPage.RootNavigation.NavigationStack.Skip(1).Where(x => x != current).ToArray())
                {
                    Navigation.RemovePage(page);
                    (page as IDisposable)?.Dispose();
                }
                // The caller still holds the semaphore during this pause, so the next navigation
                // cannot start for at least 300 ms.
                await Task.Delay(300);
            }
            catch (Exception ex)
            { }

        }
    }
}
