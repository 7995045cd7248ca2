/*
 * Request data that holds only a settable list of article id strings.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.RequestDtos
{
    public class ArticlesObsoleteResourceParameters
    {
        public List<string> ArticleIds { get; set; }
    }
}
