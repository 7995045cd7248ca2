/*
 * Holds the article being read and turns the reader's actions into commands that run with no
 * cancellation. The read and favourite actions pass the article id, while the bookmark actions
 * pass CategoryId, so a bookmark applies to the article's category. LoadArticle must run before
 * the favourite and bookmark methods, because they dereference CurrentArticle.
 */
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// One article read in full; favourite and bookmark go through their commands, which tell every
    /// page of the change.
    /// </summary>
    public class ArticleDetailsPageViewModel : BaseViewModel
    {
        Article _currentArticle;
        public Article CurrentArticle
        {
            get => _currentArticle;
            private set
            {
                _currentArticle = value;
                OnPropertyChanged(nameof(CurrentArticle));
                // ImageSourceUrl is computed from CurrentArticle, so it is announced together with
                // it.
                OnPropertyChanged(nameof(ImageSourceUrl));
            }
        }

        /// <summary>
        /// Null when there is no article or it has no image; GetImageUri is called only when
        /// HasImage is true.
        /// </summary>
        public string ImageSourceUrl => CurrentArticle?.HasImage == true ? CurrentArticle.GetImageUri().AbsoluteUri : null;

        public void LoadArticle(Article article)
        {
            CurrentArticle = article;
        }

        public Task MarkArticleAsRead(Article article)
        {
            // Uses the article it is given rather than CurrentArticle, so it can mark an article
            // that is not loaded.
            return new ArticleViewedByUserCommand(article.Id, CancellationToken.None).Execute();
        }

        public Task AddToFavoriteArticle() => new AddOrRemoveFavoriteCommand(CurrentArticle.Id, true, CancellationToken.None).Execute();

        public Task RemoveFromFavoriteArticle() => new AddOrRemoveFavoriteCommand(CurrentArticle.Id, false, CancellationToken.None).Execute();

        public Task AddToBookmark() => new AddOrRemoveBookmarkCommand(CurrentArticle.CategoryId, true, CancellationToken.None).Execute();

        public Task RemoveFromBookmark() => new AddOrRemoveBookmarkCommand(CurrentArticle.CategoryId, false, CancellationToken.None).Execute();
    }
}
