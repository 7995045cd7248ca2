/*
 * Result listing a user's favourites as Favorite entries, each keyed by article id.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetFavoriteArticlesResult : BaseResult
    {
        public List<Favorite> ArticleIds { get; set; }
    }
}
