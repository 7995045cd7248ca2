/*
 * Nested shapes for a category list: CategoryMapping holds CategoryDetails, which holds a list of
 * Category entries that pair numeric category and item ids with an item code, name and
 * description.
 */
using System.Collections.Generic;

namespace JalveTo.Models.ITOnboarding
{
    public class Category
    {
        public int categoryId { get; set; }

        public int itemId { get; set; }

        public string itemCode { get; set; }

        public string itemName { get; set; }
        public string description { get; set; }
    }

    public class CategoryDetails
    {
        public List<Category> categories { get; set; }
    }

    public class CategoryMapping
    {
        public CategoryDetails categoryDetails { get; set; }
    }
}
