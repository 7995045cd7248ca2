/*
 * News category models and their ordering, with LiteDB keys. Category and AppResourceData mark a
 * string property as the LiteDB document id. SortCategories orders categories for display by their
 * featured and trending flags, then by title.
 */
using LiteDB;
using System.Collections.Generic;
using System.Linq;

namespace JalveTo.Models.NewsAtNoon
{
    public class NewsNoonTitle
    {
        public string AppTitle { get; set; }
        public string PageTitle { get; set; }
    }
    public class AppResourceData
    {
        /// <summary>
        /// The document id, so a collection holds at most one record per screen name.
        /// </summary>
        [BsonId]
        public string ScreenName { get; set; }
        public long ResourceId { get; set; }
    }
    public static class CategoriesExtension
    {
        /// <summary>
        /// Featured categories come first, since descending order on a bool puts true first.
        /// Trending breaks ties, then titles ascend. For A (featured), B (trending) and C
        /// (neither), the order is A, B, C. Ordering is deferred until the result is enumerated.
        /// </summary>
        public static IEnumerable<Category> SortCategories(this IEnumerable<Category> enumrable) => 
            enumrable.OrderByDescending(x => x.IsFeatured).ThenByDescending( x => x.IsTrending).ThenBy(x => x.Title);
    }
    public class Category
    {
        [BsonId]
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsTrending { get; set; }
        public bool IsBookmarked { get; set; }
    }
}
