/*
 * Request data pairing an article id with a user id; Create takes them in that order and sets both
 * properties.
 */
namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class ViewArticleResourceParameters
    {
        public string UserId { get; set; }
        public string ArticleId { get; set; }
        public static ViewArticleResourceParameters Create(string articleId, string userId)
        {
            return new ViewArticleResourceParameters { ArticleId = articleId, UserId = userId };
        }
    }
}
