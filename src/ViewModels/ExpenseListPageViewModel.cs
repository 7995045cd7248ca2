using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Request;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The user's own expense reports, grouped by status and narrowed by the chosen status filters,
    /// and the rating asked for after a submission.
    /// </summary>
    public class ExpenseListPageViewModel : BaseViewModel
    {
        private readonly IExpenseService _expenseService = new ExpenseService();
        private List<ExpenseHistory> _expenses = new List<ExpenseHistory>();
        private List<string> _filters = new List<string>();
        private ObservableCollection<ExpenseHistoryList> _submittedExpenses = new ObservableCollection<ExpenseHistoryList>();
        private string _pageStatusMessage;
        private string _comments;

        public ObservableCollection<ExpenseHistoryList> SubmittedExpenses
        {
            get => _submittedExpenses;
            set { _submittedExpenses = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Sheets sent from this device, kept locally until the server shows them submitted.
        /// </summary>
        public List<Expenseids> SubmittedExpensesids { get; set; } = new List<Expenseids>();

        /// <summary>
        /// Shown under the list when it is empty: no reports at all, or none for the filters.
        /// </summary>
        public string PageStatusMessage
        {
            get => _pageStatusMessage;
            set
            {
                _pageStatusMessage = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsHistoryAvailable));
            }
        }

        /// <summary>
        /// Whether the page shows its status message.
        /// </summary>
        public bool IsHistoryAvailable => !string.IsNullOrEmpty(PageStatusMessage);

        /// <summary>
        /// Set while the list reloads, so that a refresh tap does not start a second load.
        /// </summary>
        public bool IsButtonClicked { get; private set; }

        public bool IsLiked { get; set; }

        public string Comments
        {
            get => _comments;
            set { _comments = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The sheet statuses to show; none means every status.
        /// </summary>
        public List<string> Filters
        {
            get => _filters;
            set
            {
                _filters = value ?? new List<string>();
                ShowExpenses();
            }
        }

        public async void GetExpenses()
        {
            IsButtonClicked = true;
            OperationInProgress = true;
            try
            {
                await _expenseService.GetBaseCurrency();
                _expenses = await _expenseService.GetSubmittedExpenses();
                ShowExpenses();
            }
            finally
            {
                OperationInProgress = false;
                IsButtonClicked = false;
            }
        }

        private void ShowExpenses()
        {
            var shown = _expenses.Where(e => e != null && (_filters.Count == 0 || _filters.Contains(e.SheetStatus))).ToList();
            SubmittedExpenses = new ObservableCollection<ExpenseHistoryList>(shown
                .GroupBy(e => e.SheetStatus)
                .Select(g => new ExpenseHistoryList(g.ToList()) { Name = g.Key }));
            if (shown.Count > 0)
                PageStatusMessage = string.Empty;
            else
                PageStatusMessage = _filters.Count == 0 ? Constants.NoHistoryStatusMessage : Constants.NoResultsStatusMessage;
        }

        /// <summary>
        /// The whole pending sheet, to be edited; null when it cannot be read.
        /// </summary>
        public async Task<ExpenseTicket> GetExpenseTicket(string sheetID)
        {
            OperationInProgress = true;
            try
            {
                var ticket = await _expenseService.GetSubmittedExpenseDetails(sheetID);
                if (ticket != null)
                    ticket.sheetid = sheetID;
                return ticket;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Sends the rating of the expense just submitted and tells the user how it went.
        /// </summary>
        public async Task<bool> ExpenseRating(string like, string comments)
        {
            OperationInProgress = true;
            try
            {
                var rating = new ExpenseRating
                {
                    ExpenseID = App.Submitted_ID,
                    EmpID = Config.UserId,
                    Submit_Date = DateTime.Now,
                    Liked = like,
                    Comments = comments
                };
                StringBuilder message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().PostAsync<ExpenseRatingResponse>(HttpMethod.Post, Common.Serialise(rating), Config.ExpenseRatingUrl, message);
                bool success = response != null && response.successflag;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Rating", success ? Constants.RatingSubmitted : Constants.RatingError, "OK");
                return success;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
