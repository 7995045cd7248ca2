/*
 * Result listing the identifiers of articles reported as obsolete.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetObsoleteArticlesResult : BaseResult
    {
        public List<string> ObsoleteArticles { get; set; }
    }
}
