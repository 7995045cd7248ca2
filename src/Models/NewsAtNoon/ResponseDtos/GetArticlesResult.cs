/*
 * A page of articles with paging details. When the data sets no paging values, HasNext is false,
 * and CurrentPage, PageSize, TotalPages and TotalCount are zero; PageSize is zero only through its
 * type's default.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetArticlesResult : BaseResult
    {
        public List<Article> Articles { get; set; }
        public bool HasNext { get; set; } = false;
        public int CurrentPage { get; set; } = 0;
        public int PageSize { get; set; }
        public int TotalPages { get; set; } = 0;
        public int TotalCount { get; set; } = 0;
    }
}
