/*
 * Request shape for bookmarking a category or removing its bookmark, keyed by user and category.
 * AddBookmark carries the add-or-remove choice.
 */
namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class AddOrRemoveCategoryBookmarkResourceParameters
    {
        public string UserId { get; set; }
        public string CategoryId { get; set; }
        /// <summary>
        /// Copies the three arguments into a new instance, with isAdd passed through unchanged as
        /// AddBookmark.
        /// </summary>
        public static AddOrRemoveCategoryBookmarkResourceParameters Create(string categoryId, bool isAdd, string userId)
        {
            return new AddOrRemoveCategoryBookmarkResourceParameters()
            {
                CategoryId = categoryId,
                UserId = userId,
                AddBookmark = isAdd
            };
        }
        public bool AddBookmark { get; set; }
    }
}
