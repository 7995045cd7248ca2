/*
 * Request shape for fetching a user's favourite article ids; GetArticles defaults to false, and
 * Create sets only UserId.
 */
namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class GetUserFavoriteArticleIdsResourceParameters
    {
        public string UserId { get; set; }
        public bool GetArticles { get; set; } = false;
        public static GetUserFavoriteArticleIdsResourceParameters Create(string userid)
        {
            return new GetUserFavoriteArticleIdsResourceParameters { UserId = userid };
        }

    }
}
