namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class GetUserFavoriteArticleIdsResourceParameters
    {
        public string UserId { get; set; }
        /// <summary>
        /// Factory that wraps the user id. A null id is passed through unchanged.
        /// </summary>
        public static GetUserFavoriteArticleIdsResourceParameters Create(string userid)
        {
            return new GetUserFavoriteArticleIdsResourceParameters { UserId = userid };
        }
    }
}
