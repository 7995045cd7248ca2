/*
 * The news feature is split into layers. Remote services fetch articles, categories, bookmarks and
 * favorites in pages under cancellation tokens. Local repositories store and query the same
 * Article and Category types. Device services supply network status, database paths and status bar
 * styling. Repository queries take a nullable take, and most writes and deletes report success as
 * a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.RequestDtos;
using JalveTo.Models.NewsAtNoon.ResponseDtos;

namespace JalveTo.Services.NewsAtNoon.ArticleServices
{
    public interface IAppResourceService
    {
        /// <summary>
        /// The background comes back as a Xamarin.Forms ImageSource, and Sync is awaited
        /// separately.
        /// </summary>
        Task<Xamarin.Forms.ImageSource> GetListBackgroundResource(CancellationToken cancellationToken);
        Task Sync(CancellationToken cancellationToken);
    }

    public interface IArticlesRepository
    {
        /// <summary>
        /// Saving takes a whole list at once under one cancellation token.
        /// </summary>
        Task<bool> SaveArticles(List<Article> articles, CancellationToken cancellationToken);
        Task<List<Article>> GetFavoriteArticles(int? take, CancellationToken cancellationToken);
        Task<IEnumerable<Article>> GetVideoArticles(int? take, CancellationToken cancellationToken);
        /// <summary>
        /// Articles for a category can be fetched by its id string or, in the overload below, by
        /// the Category object.
        /// </summary>
        Task<List<Article>> GetArticles(string categoryId, int? take, CancellationToken cancellationToken);
        Task<List<Article>> GetFreshArticles(List<string> ids, int? take, CancellationToken cancellationToken);
        Task<List<Article>> GetFeaturedArticles(int? take, CancellationToken cancellationToken);
        Task<List<Article>> GetTrendingArticles(int? take, CancellationToken cancellationToken);
        Task<List<Article>> GetArticlesForBookmarkedCategories(int? take, CancellationToken cancellationToken);
        Task<List<Article>> GetArticles(Category category, int? take, CancellationToken cancellationToken);
        /// <summary>
        /// An article is looked up either from an existing Article instance or by its id.
        /// </summary>
        Task<Article> GetArticle(Article article, CancellationToken cancellationToken);
        Task<Article> GetArticle(string articleId, CancellationToken cancellationToken);
        /// <summary>
        /// Search accepts free text or a structured SearchArticlesQuery, and both overloads return
        /// an IEnumerable rather than a List.
        /// </summary>
        Task<IEnumerable<Article>> Search(string searchString, int? take, CancellationToken cancellationToken);
        Task<IEnumerable<Article>> Search(SearchArticlesQuery query, int? take, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other members, this is synchronous and returns its two DateTime values as a
        /// tuple.
        /// </summary>
        Tuple<DateTime, DateTime> OldestToLatestArticleDateRange();
        Task<bool> DeleteFromCategories(List<Category> categories, CancellationToken cancellationToken);
        /// <summary>
        /// The age limit is passed as a TimeSpan.
        /// </summary>
        Task<bool> DeleteObsoleteArticles(TimeSpan timeSpan, CancellationToken cancellationToken);
        /// <summary>
        /// Listing the local ids and deleting by an id list together let stored articles be pruned
        /// by id.
        /// </summary>
        Task<List<string>> GetLocalArticleIds(CancellationToken cancellationToken);
        Task<bool> DeleteArticleIds(List<string> articleIds, CancellationToken cancellationToken);
    }

    public interface IArticlesService
    {
        /// <summary>
        /// Remote paging uses a page number and a page size, unlike the repository's optional take.
        /// </summary>
        Task<GetArticlesResult> GetArticles(string categoryId, int pageNo, int pageSize, CancellationToken cancellationToken);
        /// <summary>
        /// Fetching by an id list returns a GetFreshArticlesResult, which pairs with the
        /// repository's GetFreshArticles that also takes ids.
        /// </summary>
        Task<GetFreshArticlesResult> GetArticles(List<string> articleIds, CancellationToken cancellationToken);
        Task<GetArticlesResult> GetFeaturedArticles(int pageNo, int pageSize, CancellationToken cancellationToken);
        Task<GetArticlesResult> GetTrendingArticles(int pageNo, int pageSize, CancellationToken cancellationToken);
        /// <summary>
        /// Recording a view takes a parameter object and reports a bool.
        /// </summary>
        Task<bool> ViewArticle(ViewArticleResourceParameters parameter, CancellationToken cancellationToken);
        Task<GetObsoleteArticlesResult> GetObsoleteArticles(ArticlesObsoleteResourceParameters parameter, CancellationToken cancellationToken);
    }
}

namespace JalveTo.Services.NewsAtNoon.BookmarkServices
{
    public interface IBookmarkService
    {
        /// <summary>
        /// A single call both adds and removes a bookmark, and the result carries the categories.
        /// </summary>
        Task<GetCategoriesResult> AddOrRemoveBookmark(AddOrRemoveCategoryBookmarkResourceParameters parameters, CancellationToken cancellationToken);
    }
}

namespace JalveTo.Services.NewsAtNoon.CategoryServices
{
    public interface ICategoriesRepository
    {
        /// <summary>
        /// Category deletes and saves take lists and report a bool.
        /// </summary>
        Task<bool> DeleteCategories(List<Category> categories, CancellationToken cancellationToken);
        Task<bool> SaveCategories(List<Category> categories, CancellationToken cancellationToken);
        Task<List<Category>> GetAllCategories(CancellationToken cancellationToken);
        Task<Category> GetCategory(string categoryId, CancellationToken cancellationToken);
    }

    public interface ICategoriesService
    {
        /// <summary>
        /// The remote call returns a plain list of Category, the same type the repository stores.
        /// </summary>
        Task<List<Category>> GetCategories(CancellationToken cancellationToken);
    }
}

namespace JalveTo.Services.NewsAtNoon.DeviceServices
{
    public interface IAppStatusBarService
    {
        void SetAppBarColor(Xamarin.Forms.Color color);
        /// <summary>
        /// A bool toggles whether the status bar fits the window size.
        /// </summary>
        void SetStatusBarToFitWindowSize(bool value);
    }

    public interface IDataBaseAccess
    {
        /// <summary>
        /// Maps a database name to a platform file path.
        /// </summary>
        string DatabasePath(string databaseName);
    }

    public interface INetworkHelper
    {
        /// <summary>
        /// The network check is asynchronous.
        /// </summary>
        Task<bool> IsNetworkAvailable();
    }
}

namespace JalveTo.Services.NewsAtNoon.FavoriteServices
{
    public interface IFavoriteService
    {
        /// <summary>
        /// As with bookmarks, one call adds or removes a favorite, and the result carries articles.
        /// </summary>
        Task<GetArticlesResult> AddOrRemoveFavoriteArticle(AddRemoveFavoriteArticleResourceParameters parameters, CancellationToken cancellationToken);
    }
}
