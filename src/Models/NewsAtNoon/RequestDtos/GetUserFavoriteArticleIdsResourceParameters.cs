namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class GetUserFavoriteArticleIdsResourceParameters
    {
        public string UserId { get; set; }
        /// <summary>
        /// False by default, so only ids are requested unless the caller asks for full articles.
        /// </summary>
        public bool GetArticles { get; set; } = false;

    }
}
