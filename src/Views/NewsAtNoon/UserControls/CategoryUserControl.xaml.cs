/*
 * Shows one category's articles and its bookmark buttons, and reloads whenever the bound Category
 * changes. A binding change cancels any pending load, then either fetches articles through the
 * IArticlesRepository service or clears the list. Fetched articles become ArticleUserControl
 * children whose ViewArticle events feed this control's own ViewArticle event. A static
 * favorite-updated event patches matching children in place, and the bookmark buttons send
 * AddOrRemoveBookmarkCommand with the category Id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryUserControl : ContentView
    {
        /// <summary>
        /// Belongs to the most recent article load; starting a new load or changing the binding
        /// cancels it, so an older fetch that finishes late cannot replace a newer list.
        /// </summary>
        private CancellationTokenSource _loadArticlesCancellationTokenSource;

        public event Action<Category> ViewAllClicked;

        public event Action<Article> ViewArticle;

        public CategoryUserControl()
        {
            InitializeComponent();
            this.viewAllLabel.Text = "VIEW ALL";
            this.noArticlesLabel.Text = "No Articles Found";
            // When no Category is bound, TryParse gets a null Id and fails, so the bookmark grid
            // starts hidden.
            this.UpdateCanBookmark();
            this.BindingContextChanged += this.CategoryUserControl_BindingContextChanged;
        }

        public Category Model => BindingContext as Category;

        public void UpdateCanBookmark()
        {
            // Only a positive whole-number Id allows bookmarking: "42" shows the grid, while "0",
            // "-5", "abc" or null hide it.
            if (long.TryParse(this.Model?.Id, out var intId) && intId > 0)
            {
                this.BookmarkGrid.IsVisible = true;
            }
            else
            {
                this.BookmarkGrid.IsVisible = false;
            }
        }

        private void CategoryUserControl_BindingContextChanged(object sender, EventArgs e)
        {
            // This cancel runs before the null check, so a pending load also stops when the
            // context is cleared.
            this._loadArticlesCancellationTokenSource?.Cancel();

            if (this.Model != null)
            {
                this.LoadArticles(this.Model);
                // The event is static, so removing the handler before adding it keeps one
                // subscription per control, however often the binding changes.
                AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
                AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
            }
            else
            {
                this.ClearArticles();
                // Once unbound, the control stops receiving favorite updates from the static
                // event.
                AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            }

            this.UpdateCanBookmark();
        }

        private void AddOrRemoveFavoriteCommand_ArticleUpdated(Article obj)
        {
            try
            {
                // Update favorite state
                var toUpdate = this.articlesStackLayout.Children.OfType<ArticleUserControl>().Where(x => x.Model?.Id == obj.Id).ToList();
                foreach (var item in toUpdate)
                {
                    // A child that already holds an Article gets the new state copied into it.
                    // Otherwise the incoming article becomes its binding context.
                    if (item.BindingContext is Article itemModel)
                    {
                        itemModel.Update(obj);
                    }
                    else
                    {
                        item.BindingContext = obj;
                    }
                }
            }
            catch (Exception)
            {
            }

            this.ShowNoArticlesLabel();
        }

        private void ClearArticles()
        {
            // The children are copied before Clear so their handlers can still be detached
            // afterwards.
            var toRemove = this.articlesStackLayout.Children.OfType<ArticleUserControl>().ToArray();
            this.articlesStackLayout.Children.Clear();

            foreach (var item in toRemove)
            {
                item.ViewArticle -= this.OnViewArticle;
                item.BindingContext = null;
            }

            this.ShowNoArticlesLabel();
        }

        private async Task LoadArticles(Category category)
        {
            this._loadArticlesCancellationTokenSource?.Cancel();
            this._loadArticlesCancellationTokenSource = new CancellationTokenSource();

            var cancellationToken = this._loadArticlesCancellationTokenSource.Token;
            // The page size comes from IAppConfig.LoadArticlesCount.
            var articles = await DependencyService.Get<IArticlesRepository>().GetArticles(category, DependencyService.Get<IAppConfig>().LoadArticlesCount, cancellationToken);

            // A newer load or binding change may have cancelled this one during the await.
            // Returning here leaves that newer result in place. For example, if category A is
            // bound and then B, A's late fetch returns here and B's list stays.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var articleControl = articles.Select(ArticleUserControl.Create).ToList();

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // The old children are removed and unwired before the new ones are added, so the list
            // is replaced, not appended to.
            this.ClearArticles();

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            foreach (var item in articleControl)
            {
                // If cancelled partway through, adding stops here and the newer load clears and
                // refills the list.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                item.ViewArticle += this.OnViewArticle;
                this.articlesStackLayout.Children.Add(item);
            }
            this.ShowNoArticlesLabel();
        }

        private void ShowNoArticlesLabel()
        {
            // The label shows exactly when the stack has no children.
            this.noArticlesLabel.IsVisible = this.articlesStackLayout.Children.Count == 0;
        }

        protected virtual void OnViewAllClicked(Category obj)
        {
            ViewAllClicked?.Invoke(obj);
        }

        /// <summary>
        /// ViewAll_OnTapped and OnViewArticle share this flag, so a tap on either within 100 ms of
        /// the other is ignored.
        /// </summary>
        private bool _buttonClickBusy = false;
        private async void ViewAll_OnTapped(object sender, EventArgs e)
        {
            if (_buttonClickBusy) { return; }

            _buttonClickBusy = true;
            OnViewAllClicked(this.Model);

            // The flag is held for 100 ms to absorb double taps.
            await Task.Delay(100);
            _buttonClickBusy = false;
        }

        protected virtual async void OnViewArticle(Article obj)
        {
            // The check comes before logging, so ignored taps are not logged.
            if (_buttonClickBusy) { return; }

            if (obj != null)
            {
                Models.Config.NewsNoonLog(obj.CategoryTitle, "", "News@Noon", "Category", "Page", "Version", "");
            }

            _buttonClickBusy = true;
            // The event is raised even for a null article; only the log call is skipped.
            ViewArticle?.Invoke(obj);
            await Task.Delay(100);
            _buttonClickBusy = false;
        }

        private async void AddToBookmarkImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.AddToBookmark();
        }

        private async void RemoveFromBookmarkImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.RemoveFromBookmark();
        }

        public async Task AddToBookmark()
        {
            if (this.Model == null)
            {
                return;
            }

            // true means add. CancellationToken.None means rebinding does not cancel the command.
            var command = new AddOrRemoveBookmarkCommand(this.Model.Id, true, CancellationToken.None);

            await command.Execute();
        }

        public async Task RemoveFromBookmark()
        {
            if (this.Model == null)
            {
                return;
            }

            // false means remove, for the same category Id.
            var command = new AddOrRemoveBookmarkCommand(this.Model.Id, false, CancellationToken.None);

            await command.Execute();
        }
    }
}
