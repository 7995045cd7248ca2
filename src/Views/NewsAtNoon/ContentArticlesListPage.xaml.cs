/*
 * Shows a list of articles from one of four sources: a category, favourites, articles with video,
 * or bookmarked categories. Each source has a static factory that builds the page and tells its
 * view model what to load. While the page is alive it listens to favourite and bookmark change
 * events so the articles it shows stay current. It removes those handlers when the header's back
 * action passes a page, when it loses its parent, or on Dispose. Opening an article waits on a
 * shared navigation mutex, so the push does not overlap other navigation that uses it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Styles.NewsAtNoon;
using JalveTo.ViewModels.NewsAtNoon;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Views.NewsAtNoon.UserControls;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Views.Helper.NewsAtNoon;

namespace JalveTo.Views.NewsAtNoon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentArticlesListPage : ContentPage, System.IDisposable
    {
        /// <summary>
        /// True while an article push is in progress; taps that arrive in the meantime are dropped
        /// rather than queued.
        /// </summary>
        private bool _navigating = false;

        /// <summary>
        /// Private so pages come only from the factories below. The handlers added here must be
        /// removed later, or the events keep this page reachable.
        /// </summary>
        private ContentArticlesListPage()
        {
            InitializeComponent();

            noArticleMessageLabel.Text = "No Articles Found";
            listView.RowHeight = BrandStyleResources.LargeImageListViewRowHeight;
            BindingContext = new ContentArticlesListPageViewModel();

            AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
            AddOrRemoveBookmarkCommand.CategoryUpdated += AddOrRemoveBookmarkCommand_CategoryUpdated;
        }

        private void AddOrRemoveBookmarkCommand_CategoryUpdated(Category obj)
        {
            // Only the bookmarked-categories list depends on which categories are bookmarked, so
            // other lists ignore this change; a null view model counts as false.
            if (ViewModel?.IsBookmarkedCategoryArticlesPage ?? false)
            {
                ViewModel?.RefreshCommand?.Execute(obj);
            }
        }

        private void AddOrRemoveFavoriteCommand_ArticleUpdated(Article obj)
        {
            // Hands the changed article to the view model so its entry in the shown list can
            // reflect the new favourite state.
            ViewModel?.UpdateArticleInView(obj);
        }

        public static ContentArticlesListPage LoadCategoryArticlesListPage(Category category)
        {
            ContentArticlesListPage page = new ContentArticlesListPage();
            page.ViewModel.LoadCategory(category);
            return page;
        }

        public static ContentArticlesListPage LoadFavoriteArticlesListPage()
        {
            // The object initializer sets the flag on the view model created in the constructor,
            // so the flag is already in place when LoadFavorite runs.
            ContentArticlesListPage page = new ContentArticlesListPage
            {
                ViewModel = { IsFavoriteArticlesPage = true }
            };
            page.ViewModel.LoadFavorite();
            return page;
        }

        public static ContentArticlesListPage LoadVideoArticlesListPage()
        {
            ContentArticlesListPage page = new ContentArticlesListPage
            {
                ViewModel = { IsVideoArticlesPage = true }
            };
            page.ViewModel.LoadArticlesWithVideo();
            return page;
        }

        public static ContentArticlesListPage LoadBookmarkedCategoryArticlesListPage()
        {
            ContentArticlesListPage page = new ContentArticlesListPage
            {
                ViewModel = { IsBookmarkedCategoryArticlesPage = true }
            };
            page.ViewModel.LoadBookmarked();
            return page;
        }

        /// <summary>
        /// Null once Dispose has cleared BindingContext, which is why callers use null-conditional
        /// access.
        /// </summary>
        public ContentArticlesListPageViewModel ViewModel => BindingContext as ContentArticlesListPageViewModel;
        
        private async void ArticleUserControl_OnViewArticle(Article obj)
        {
            if (_navigating)
            {
                return;
            }

            try
            {
                _navigating = true;
                // Waits on the mutex shared through NavigationStackHelper, so this push does not
                // interleave with other navigation that takes it.
                await NavigationStackHelper.GetNavigationMutex().WaitAsync();
                await Navigation.PushAsync(ArticleDetailsPage.LoadArticle(obj));
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit path, so a failed push still releases the mutex and clears
                // the flag.
                NavigationStackHelper.GetNavigationMutex().Release();
                _navigating = false;
            }
        }

        private void ListViewHeaderUserControl_OnBackPressed(Page obj)
        {
            // Only a non-null page unsubscribes. Removing a handler that is not attached does
            // nothing, so this can run alongside OnParentSet and Dispose without extra effect.
            if (obj != null)
            {
                AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
                AddOrRemoveBookmarkCommand.CategoryUpdated -= AddOrRemoveBookmarkCommand_CategoryUpdated;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The page has left its navigation stack, also by the system back key or a swipe.
            if (Parent == null)
            {
                AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
                AddOrRemoveBookmarkCommand.CategoryUpdated -= AddOrRemoveBookmarkCommand_CategoryUpdated;
            }
        }

        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListViewExtension.ListView_OnItemSelected(sender, e);
        }

        public void Dispose() {
            AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            AddOrRemoveBookmarkCommand.CategoryUpdated -= AddOrRemoveBookmarkCommand_CategoryUpdated;
            // Disposes the view model before BindingContext is cleared, because ViewModel reads
            // from BindingContext and would be null afterward.
            ViewModel?.Dispose();
            BindingContext = null;
        }
    }
}
