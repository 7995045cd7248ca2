/*
 * Groups ExpenseHistory items under a Name as an observable collection built from a list;
 * HistoryList returns the collection itself rather than a copy.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Models
{
    public class ExpenseHistoryList : ObservableCollection<ExpenseHistory>
    {
        public ExpenseHistoryList(List<ExpenseHistory> historyList) : base(historyList)
        {
        }
        public string Name { get; set; }

        public ObservableCollection<ExpenseHistory> HistoryList { get { return this; } }
    }
}
