/*
 * Request shape listing the article identifiers to fetch.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetArticlesResourceParameters
    {
        public List<string> ArticleIds { get; set; }
    }
}
