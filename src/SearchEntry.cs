using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The search term field: its return key searches.
    /// </summary>
    public class SearchEntry : Entry
    {
        public SearchEntry()
        {
            ReturnType = ReturnType.Search;
        }
    }
}
