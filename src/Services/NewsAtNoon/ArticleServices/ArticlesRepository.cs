/*
 * Stores and reads Article records in a LiteDB file whose path comes from the user database name
 * in IAppConfig, resolved through IDataBaseAccess. Each database method opens its own LiteDatabase
 * in shared mode, runs one write or query and disposes it, so the two injected services are the
 * only state kept between calls. The list queries filter in LiteDB, then sort newest
 * ModifiedDateTime first and optionally cap the count in memory, and build the list before the
 * database closes. GetArticles(Category) chooses among the featured, trending and category-id
 * queries, and the delete methods remove records by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using LiteDB;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;

namespace JalveTo.Services.NewsAtNoon.ArticleServices
{
    public class ArticlesRepository : IArticlesRepository
    {
        readonly IAppConfig _appConfig;
        readonly IDataBaseAccess _dataBaseAccess;

        public ArticlesRepository()
        {
            // Both services are looked up once, here, so they must be registered with
            // DependencyService before the repository is built; the database path itself is asked
            // for again on every call.
            _appConfig = DependencyService.Get<IAppConfig>();
            _dataBaseAccess = DependencyService.Get<IDataBaseAccess>();
        }

        public async Task<bool> SaveArticles(List<Article> articles, CancellationToken cancellationToken)
        {
            // Task.Yield hands control back to the caller first, so the blocking LiteDB work below
            // runs as a continuation and not inside the call itself; the other async methods start
            // the same way.
            await Task.Yield();

            // Each call opens the database file and disposes it at the end of the block, so
            // nothing stays open between calls; shared mode, as in CategoriesRepository, lets
            // calls that overlap take the file one at a time.
            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // Upsert replaces each stored article whose Id matches and inserts the rest, so
                // saving the same batch twice leaves one copy of each; the method reports true
                // whenever no exception is thrown.
                db.GetCollection<Article>().Upsert(articles);
                return true;
            }
        }

        public async Task<List<Article>> GetFavoriteArticles(int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>().Find(x => x.IsFavorite);

                // Find yields results lazily, and this LINQ sort runs in memory, so every favorite
                // is read before Take cuts the list.
                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                // A null take means no limit; take 0 gives an empty list, and LINQ Take treats a
                // negative count the same way.
                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                // The list must be built inside the using block, because the lazy query reads from
                // the database and would otherwise run after it is disposed.
                return entities.ToList();
            }
        }

        public async Task<IEnumerable<Article>> GetVideoArticles(int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // Only articles with a video address that is not blank or whitespace are returned,
                // newest first, with the same take rule as the other queries.
                var entities = db.GetCollection<Article>().Find(x => x != null && !string.IsNullOrWhiteSpace(x.VideoUrl));

                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                return entities.ToList();
            }
        }

        public async Task<List<Article>> GetArticles(string categoryId, int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // Matches on exact, case-sensitive equality of CategoryId with the given id.
                var entities = db.GetCollection<Article>().Find(x => x.CategoryId == categoryId);                

                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                return entities.ToList();
            }
        }

        public async Task<List<Article>> GetFreshArticles(List<string> ids, int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // Only stored articles whose Id appears in ids are returned, each once, so a
                // repeated id in the list does not repeat an article; ids that are not stored are
                // passed over.
                var entities = db.GetCollection<Article>().Find(x => ids.Contains(x.Id));

                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                return entities.ToList();
            }
        }

        public async Task<List<Article>> GetFeaturedArticles(int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>().Find(x => x.IsFeatured);

                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                return entities.ToList();
            }
        }

        public async Task<List<Article>> GetTrendingArticles(int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>().Find(x => x.IsTrending);

                entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                if (take != null)
                {
                    entities = entities.Take(take.Value);
                }

                return entities.ToList();
            }
        }

        public async Task<List<Article>> GetArticlesForBookmarkedCategories(int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // All categories are loaded into memory and the bookmark flag is checked there,
                // not in the database query.
                var categories = db.GetCollection<Category>().FindAll().ToList().Where(x => x.IsBookmarked).ToList();

                // With no bookmarked category the method returns an empty list without querying
                // articles at all.
                if (categories.Any())
                {
                    // Query.In names the document field as a string, so "CategoryId" has to match
                    // the stored field name; each bookmarked category Id becomes one BsonValue in
                    // the set.
                    var entities = db.GetCollection<Article>().Find(LiteDB.Query.In("CategoryId", categories.Select(x => new BsonValue(x.Id)).ToArray()));

                    entities = entities.OrderByDescending(x => x.ModifiedDateTime);

                    if (take != null)
                    {
                        entities = entities.Take(take.Value);
                    }

                    return entities.ToList();
                }

                return new List<Article>();
            }
        }

        /// <summary>
        /// Not async: it returns the task of whichever query it picks. The checks run in order, so
        /// a category flagged both featured and trending gets featured articles, and a null
        /// category gets an empty list without opening the database.
        /// </summary>
        public Task<List<Article>> GetArticles(Category category, int? take, CancellationToken cancellationToken)
        {
            if (category == null)
            {
                return Task.FromResult(new List<Article>());
            }

            if (category.IsFeatured)
            {
                return GetFeaturedArticles(take, cancellationToken);
            }

            if (category.IsTrending)
            {
                return GetTrendingArticles(take, cancellationToken);
            }

            return GetArticles(category.Id, take, cancellationToken);
        }

        public async Task<Article> GetArticle(Article article, CancellationToken cancellationToken)
        {
            // Only the Id of the passed article is used, so article must not be null.
            return await GetArticle(article.Id, cancellationToken);
        }

        public async Task<Article> GetArticle(string articleId, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                // FindById returns null when no article has this Id.
                return db.GetCollection<Article>().FindById(articleId);
            }
        }

        public async Task<IEnumerable<Article>> Search(string searchString, int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            // A null, empty or whitespace search string returns an empty list before the database
            // is opened.
            if (string.IsNullOrWhiteSpace(searchString))
            {
                return new List<Article>();
            }

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();
                // Both the search text and the fields are lower-cased for a case-insensitive
                // substring match: "Rain" finds a title "Heavy RAIN today".
                var lower = searchString.ToLower();
                var searchResults =
                    entities.Find(article =>
                        (article.Title != null && article.Title.ToLower().Contains(lower) || (article.Description != null && article.Description.ToLower().Contains(lower))));

                searchResults = searchResults.OrderByDescending(x => x.ModifiedDateTime);

                return searchResults.ToList();
            }
        }

        public async Task<IEnumerable<Article>> Search(SearchArticlesQuery query, int? take, CancellationToken cancellationToken)
        {
            await Task.Yield();

            // Without search text and without a custom range the result is empty. A null query
            // lands here too: its SearchString reads as null and its IsCustomRange as null, which
            // is not true.
            if (string.IsNullOrWhiteSpace(query?.SearchString) && query?.IsCustomRange != true)
            {
                return new List<Article>();
            }

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();
                var lower = query.SearchString?.ToLower();
                // Taking .Date drops the time of day, so a start of 14:30 on a day becomes 00:00
                // that day; both bounds are inclusive in the filters below.
                var minDate = query.StartDateTime.Date;
                var maxDate = query.EndDateTime.Date;

                // Blank text means a date-range search alone; otherwise an article must fall in
                // the range and contain the text in its title or description.
                var searchResults =
                    string.IsNullOrWhiteSpace(lower)
                    ? entities.Find(article => article.ModifiedDate != null && 
                                             article.ModifiedDate >= minDate &&
                                             article.ModifiedDate <= maxDate)
                    : entities.Find(article => article.ModifiedDate != null &&
                                             article.ModifiedDate >= minDate &&
                                             article.ModifiedDate <= maxDate &&
                                            ((article.Title != null && article.Title.ToLower().Contains(lower)) ||
                                            (article.Description != null && article.Description.ToLower().Contains(lower))));
                searchResults = searchResults.OrderByDescending(x => x.ModifiedDateTime);

                return searchResults.ToList();
            }
        }

        /// <summary>
        /// Synchronous, and returns (oldest, newest) as Item1 and Item2 for use as a date range.
        /// </summary>
        public Tuple<DateTime, DateTime> OldestToLatestArticleDateRange()
        {
            try
            {
                using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
                {
                    var entities = db.GetCollection<Article>().FindAll().ToList();

                    DateTime maxDate;
                    DateTime minDate;

                    // An empty collection gives the 28 days up to now, keeping the current time of
                    // day in both ends.
                    if (entities.Count == 0)
                    {
                        maxDate = DateTime.Now;
                        minDate = maxDate.Subtract(TimeSpan.FromDays(28));
                    }
                    else
                    {
                        // Every article is loaded to find the extremes of ModifiedDate in memory.
                        maxDate = entities.Max(article => article.ModifiedDate);
                        minDate = entities.Min(article => article.ModifiedDate);
                    }

                    return new Tuple<DateTime, DateTime>(minDate, maxDate);
                }
            }
            catch (Exception)
            {
                // On any exception the same 28-day window is returned, but counted from today's
                // midnight: at 15:00 it spans midnight 28 days ago to midnight today.
                var maxDate = DateTime.Now.Date;
                var minDate = maxDate.Subtract(TimeSpan.FromDays(28));

                return new Tuple<DateTime, DateTime>(minDate, maxDate);
            }
        }
        public async Task<bool> DeleteFromCategories(List<Category> categories, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();

                // A null list deletes nothing and still reports true.
                if (categories != null)
                {
                    foreach (var category in categories)
                    {
                        // Matching articles are listed in full before any delete, so the query is
                        // not still being read while records are removed.
                        var localEntities = entities.Find(x => x.CategoryId == category.Id).ToList();

                        foreach (var local in localEntities)
                        {
                            entities.Delete(local.Id);
                        }
                    }
                }

                return true;
            }
        }

        public async Task<bool> DeleteObsoleteArticles(TimeSpan timeSpan, CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();
                var now = DateTime.Now;

                // TimeSpan.Zero keeps every article.
                if (timeSpan != TimeSpan.Zero)
                {
                    // ModifiedDateTime is turned into local time to compare with local now: with a
                    // span of 7 days, an article changed 8 days ago is removed and one changed 6
                    // days ago stays. Matches are listed before deleting.
                    var localEntities = entities.Find(x => x.ModifiedDateTime != null && (now - x.ModifiedDateTime.ToLocalTime()) >= timeSpan).ToList();

                    foreach (var local in localEntities)
                    {
                        entities.Delete(local.Id);
                    }
                }

                return true;
            }
        }

        public async Task<List<string>> GetLocalArticleIds(CancellationToken cancellationToken)
        {
            await Task.Yield();

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();
                // Reads every article just to collect its Id.
                return entities.FindAll().Select(x => x.Id).ToList();
            }
        }

        public async Task<bool> DeleteArticleIds(List<string> articleIds, CancellationToken cancellationToken)
        {
            await Task.Yield();

            // Nothing to delete returns true without opening the database.
            if (articleIds == null || articleIds.Count == 0)
            {
                return true;
            }

            using (LiteDatabase db = new LiteDatabase(new ConnectionString(_dataBaseAccess.DatabasePath(_appConfig.GetUserDbName())) { Connection = ConnectionType.Shared }))
            {
                var entities = db.GetCollection<Article>();

                foreach (var id in articleIds)
                {
                    // LiteDB's Delete reports whether a record was removed, and that result is not
                    // checked here, so an id that is not stored is passed over and the method
                    // still returns true.
                    entities.Delete(id);
                }

                return true;
            }
        }
    }
}
