using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// One submitted expense report, as the list received it.
    /// </summary>
    public class ExpenseHistoryDetailPageViewModel : BaseViewModel
    {
        public ExpenseHistory ExpenseHistory { get; }

        public ExpenseHistoryDetailPageViewModel(ExpenseHistory history)
        {
            ExpenseHistory = history;
        }
    }
}
