/*
 * Result carrying newly available articles, plus the base success flag and message.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetFreshArticlesResult : BaseResult
    {
        public List<Article> Articles { get; set; }
    }
}
