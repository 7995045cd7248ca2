/*
 * Request shape for marking or unmarking an article as a favourite. It inherits UserId and
 * GetArticles from the favourite-ids request and adds the article id and the mark flag.
 */
namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class AddRemoveFavoriteArticleResourceParameters : GetUserFavoriteArticleIdsResourceParameters
    {
        /// <summary>
        /// Sets the article, mark flag and user; the inherited GetArticles keeps its false default.
        /// </summary>
        public static AddRemoveFavoriteArticleResourceParameters Create(string articleId, bool markFavorite, string userid)
        {
            return new AddRemoveFavoriteArticleResourceParameters()
            {
                ArticleId = articleId,
                MarkFavorite = markFavorite,
                UserId = userid
            };
        }
        public string ArticleId { get; set; }
        public bool MarkFavorite { get; set; } = false;
    }
}
