/*
 * Search page that lists articles and runs searches through its view model. The constructor builds
 * the layout, creates the view model, subscribes to the static favorite-updated event and loads
 * the list background without awaiting it. Typing a term or applying the advanced page updates the
 * view model's query and then executes its search command. Pushes to the details and advanced
 * pages wait on the mutex from NavigationStackHelper, and a flag drops taps while a push is
 * running. The static subscription is re-added on appearing and removed on the back paths.
 */
using System;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using ActionCommands = JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.ViewModels.NewsAtNoon;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchArticlesListPage : ContentPage
    {
        /// <summary>
        /// Set while a push to the details page runs, so repeated taps in that window return
        /// without pushing again.
        /// </summary>
        private bool _navigating = false;
        /// <summary>
        /// Built on the first advanced-search tap and reused afterwards, so Applied is subscribed
        /// only once.
        /// </summary>
        private SearchArticlesAdvancedPage _advancedPage;
        /// <summary>
        /// Shared by the advanced-search tap and the back button, so either one returns early while
        /// the other is running.
        /// </summary>
        private bool _busy;

        public SearchArticlesListPage()
        {
            InitializeComponent();

            listView.RowHeight = Styles.NewsAtNoon.BrandStyleResources.LargeImageListViewRowHeight;
            searchLabel.Text = "Search";
            AppTitleLabel.Text = Strings.NewsAtNoon.StringResource.AppTitle;
            searchEntry.Placeholder = "Enter search term";
            
            // Chained assignment gives the image height, grid height and image decode height the
            // same header height.
            backgroundCachedImage.HeightRequest
                = contentGrid.HeightRequest
                    = backgroundCachedImage.DownsampleHeight
                        = Styles.NewsAtNoon.BrandListViewStyles.ListViewHeaderHeightRequest;

            BindingContext = new SearchArticlesListPageViewModel();

            // A static event keeps a reference to this page until the handler is removed.
            ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
            UpdateListBg();
        }

        /// <summary>
        /// async void runs fire-and-forget: the constructor returns before the source is set, and
        /// the call cannot be cancelled.
        /// </summary>
        private async void UpdateListBg()
        {
            backgroundCachedImage.Source = await DependencyService.Get<Services.NewsAtNoon.ArticleServices.IAppResourceService>().GetListBackgroundResource(System.Threading.CancellationToken.None);
        }

        public static SearchArticlesListPage LoadSearchPage()
        {
            return new SearchArticlesListPage();
        }

        private void AddOrRemoveFavoriteCommand_ArticleUpdated(Article obj)
        {
            ViewModel?.UpdateArticleInView(obj);
        }

        public SearchArticlesListPageViewModel ViewModel => BindingContext as SearchArticlesListPageViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing before adding leaves exactly one subscription, because removing a handler
            // that is not attached does nothing.
            ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
        }

        protected override bool OnBackButtonPressed()
        {
            // Hardware back unsubscribes before the default handling runs.
            ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            return base.OnBackButtonPressed();
        }

        private async void ArticleUserControl_OnViewArticle(Article obj)
        {
            if (_navigating)
            {
                return;
            }
            try
            {
                _navigating = true;

                // Other callers of GetNavigationMutex wait here too, so their pushes cannot
                // overlap this one.
                await JalveTo.Helper.NewsAtNoon.NavigationStackHelper.GetNavigationMutex().WaitAsync();
                await Navigation.PushAsync(ArticleDetailsPage.LoadArticle(obj));
            }
            catch (Exception e)
            {
               
            }
            finally
            {
                // Released in finally, so a failed push still frees the mutex.
                JalveTo.Helper.NewsAtNoon.NavigationStackHelper.GetNavigationMutex().Release();

                _navigating = false;
            }
        }

        private void ListViewHeaderUserControl_OnBackPressed(Page obj)
        {
            // A null page leaves the subscription attached.
            if (obj != null)
            {
                ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            }
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Views.Helper.NewsAtNoon.ListViewExtension.ListView_OnItemSelected(sender, e);
        }

        private async void AdvancedSearch_OnTapped(object sender, EventArgs e)
        {
            if (_busy)
            {
                return;
            }

            try
            {
                _busy = true;
               await JalveTo.Helper.NewsAtNoon.NavigationStackHelper.GetNavigationMutex().WaitAsync();
                // The first tap seeds the page with the current query, and later taps call Load on
                // the same instance.
                if (_advancedPage == null)
                {
                    _advancedPage = SearchArticlesAdvancedPage.CreateAdvancedPage(ViewModel.SearchQuery);
                    _advancedPage.Applied += AdvanceSearch_Applied;
                }
                else
                {
                    _advancedPage.Load();
                }

                // Pushed without animation.
                await Navigation.PushAsync(_advancedPage, false);
            }
            catch (Exception ex)
            {
                       
            }
            finally
            {
                JalveTo.Helper.NewsAtNoon.NavigationStackHelper.GetNavigationMutex().Release();
                _busy = false;
            }
        }

        private void AdvanceSearch_Applied(SearchArticlesQuery obj)
        {
            // The whole query object is replaced, then the change is announced before the search
            // runs.
            ViewModel.SearchQuery = obj;
            ViewModel.NotifyChange();
            ViewModel.SearchArticlesCommand?.Execute(ViewModel.SearchQuery);
        }

        private void SearchEditor_OnCompleted(object sender, EventArgs e)
        {
            // Only the search string changes, so options set on the advanced page stay in the
            // query.
            ViewModel.SearchQuery.SearchString = searchEntry.Text;
            ViewModel.NotifyChange();
            ViewModel.SearchArticlesCommand?.Execute(ViewModel.SearchQuery);
        }

        private async void BackImageButton_OnClicked(object sender, EventArgs e)
        {
            if (_busy)
            {
                return;
            }

            try
            {
                _busy = true;

                var page = await App.GoBack(Navigation);

                // Both handlers are detached only when GoBack returns a page, and a null result
                // keeps them.
                if (page != null && _advancedPage != null)
                {
                    _advancedPage.Applied -= AdvanceSearch_Applied;
                }
                if (page != null)
                {
                    ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
                }
            }
            finally
            {
                _busy = false;
            }
                      
        }
    }
}
