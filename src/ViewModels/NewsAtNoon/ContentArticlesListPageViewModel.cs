/*
 * Serves four list pages from one model. The page sets one of the three flags, then calls a Load
 * method, which sets the header category and triggers the inherited refresh. LoadArticles checks
 * favourites, then videos, then bookmarked categories, and reads only the local repository for
 * those. With no flag set, it treats CurrentCategory as a real category, syncs its first page from
 * the server and reads it back. If several flags are set, the first in that order wins.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Strings.NewsAtNoon;

namespace JalveTo.ViewModels.NewsAtNoon
{
    /// <summary>
    /// One list page for four lists: a category's articles (View All), the favourite articles, the
    /// articles with a video, and the articles of the bookmarked categories.
    /// </summary>
    public class ContentArticlesListPageViewModel : ArticlesListViewModel
    {
        Category _currentCategory;
        public Category CurrentCategory
        {
            get => _currentCategory;
            set
            {
                _currentCategory = value;
                OnPropertyChanged(nameof(CurrentCategory));
            }
        }

        bool _isFavoriteArticlesPage;
        public bool IsFavoriteArticlesPage
        {
            get => _isFavoriteArticlesPage;
            set
            {
                _isFavoriteArticlesPage = value;
                OnPropertyChanged(nameof(IsFavoriteArticlesPage));
            }
        }

        bool _isVideoArticlesPage;
        public bool IsVideoArticlesPage
        {
            get => _isVideoArticlesPage;
            set
            {
                _isVideoArticlesPage = value;
                OnPropertyChanged(nameof(IsVideoArticlesPage));
            }
        }

        bool _isBookmarkedCategoryArticlesPage;
        public bool IsBookmarkedCategoryArticlesPage
        {
            get => _isBookmarkedCategoryArticlesPage;
            set
            {
                _isBookmarkedCategoryArticlesPage = value;
                OnPropertyChanged(nameof(IsBookmarkedCategoryArticlesPage));
            }
        }

        public void LoadCategory(Category category)
        {
            CurrentCategory = category;
            // The category is passed as the command parameter, but the inherited refresh ignores
            // it and reads CurrentCategory, which is why that is set first.
            RefreshCommand.Execute(category);
        }

        public void LoadFavorite()
        {
            // A category with only a title, used as the page header. It is never synced as long as
            // IsFavoriteArticlesPage is set before this call.
            CurrentCategory = new Category { Title = StringResource.Label_Favorites };
            RefreshCommand.Execute(null);
        }

        public void LoadArticlesWithVideo()
        {
            CurrentCategory = new Category { Title = StringResource.Label_Videos };
            RefreshCommand.Execute(null);
        }

        public void LoadBookmarked()
        {
            CurrentCategory = new Category { Title = StringResource.Label_Bookmarks };
            RefreshCommand.Execute(null);
        }

        protected override async Task<IEnumerable<Article>> LoadArticles(CancellationToken cancellationToken)
        {
            if (IsFavoriteArticlesPage)
            {
                return await ArticlesRepository.GetFavoriteArticles(null, cancellationToken);
            }
            if (IsVideoArticlesPage)
            {
                return await ArticlesRepository.GetVideoArticles(null, cancellationToken);
            }
            if (IsBookmarkedCategoryArticlesPage)
            {
                return await ArticlesRepository.GetArticlesForBookmarkedCategories(null, cancellationToken);
            }

            // A category's list asks the server for its newest articles first.
            await SyncArticles(CurrentCategory, PageSize, cancellationToken);
            // Reads back from the repository, so articles stored by earlier syncs show as well. If
            // the sync throws, this read never runs and the refresh ends with the list unchanged.
            return await ArticlesRepository.GetArticles(CurrentCategory, null, cancellationToken);
        }
    }
}
