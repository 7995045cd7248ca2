/*
 * Result carrying the category list, plus the base success flag and message.
 */
using System.Collections.Generic;

namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class GetCategoriesResult : BaseResult
    {
        public List<Category> Categories { get; set; }
    }
}
