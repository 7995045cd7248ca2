/*
 * Article search criteria: a search text, a chosen start and end, and the allowed minimum and
 * maximum around them. LoadDefaultRange resets all four dates to the stored article date range and
 * clears IsCustomRange.
 */
using System;
using JalveTo.Services.NewsAtNoon.ArticleServices;

namespace JalveTo.Models.NewsAtNoon
{
    public class SearchArticlesQuery
    {
        public DateTime MinDateTime { get; set; }
        public DateTime MaxDateTime { get; set; }

        public string SearchString { get; set; } = string.Empty;

        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool IsCustomRange { get; set; }
        public void LoadDefaultRange()
        {
            // Resolved through Xamarin's DependencyService, so an IArticlesRepository
            // implementation must be registered before this runs. The tuple's first item becomes
            // both start and minimum, and its second item becomes both end and maximum.
            var range = Xamarin.Forms.DependencyService.Get<IArticlesRepository>().OldestToLatestArticleDateRange();
            IsCustomRange = false;
            StartDateTime = range.Item1;
            EndDateTime = range.Item2;
            MinDateTime = range.Item1;
            MaxDateTime = range.Item2;
        }
    }
}
