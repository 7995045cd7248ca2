using System.Collections.Generic;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The sheet statuses chosen on the filter page. It works on a copy, so leaving with the back
    /// button keeps the list page's filters as they were.
    /// </summary>
    public class FilterExpensePageViewModel : BaseViewModel
    {
        public List<string> Filters { get; }

        public FilterExpensePageViewModel(List<string> filters)
        {
            Filters = filters == null ? new List<string>() : new List<string>(filters);
        }
    }
}
