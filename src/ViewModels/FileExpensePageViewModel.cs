using System.Linq;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Repository;
using JalveTo.Services;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// One expense report being filed: its general information and lines, checked against the
    /// required fields, saved or submitted through the expense service.
    /// </summary>
    public class FileExpensePageViewModel : BaseViewModel
    {
        private readonly ExpenseService _expenseService = new ExpenseService();
        private readonly OCRService _ocrService = new OCRService();
        private string _expenseTotalAmount;
        private bool _isbuttonEnable = true;

        public ExpenseTicket Expense { get; }

        /// <summary>
        /// The total the list showed for a report reopened from it; 0 for a new one.
        /// </summary>
        public double historyamount { get; }

        public bool IsEditMode { get; }

        public LookupsRepo Lookups { get; }

        public ValidationHelper ValidationHelper { get; } = new ValidationHelper();

        public string ExpenseTotalAmount
        {
            get => _expenseTotalAmount;
            set { _expenseTotalAmount = value; RaisePropertyChanged(); }
        }

        public bool IsbuttonEnable
        {
            get => _isbuttonEnable;
            set { _isbuttonEnable = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Set while a save or submit started from the page runs.
        /// </summary>
        public bool IsSaveclick { get; set; }

        public FileExpensePageViewModel(ExpenseTicket expense, bool isReadOnly)
        {
            Expense = expense ?? new ExpenseTicket();
            historyamount = Expense.TrxAmount;
            IsEditMode = !isReadOnly;
            Lookups = LookupsRepo.GetLookupRepo();
        }

        /// <summary>
        /// Puts a line saved on the detail page in the report, in place of the line with the same
        /// ID, or takes it out.
        /// </summary>
        public void AddOrRemoveExpenseDetail(ExpenseDetails expense, bool remove)
        {
            var old = Expense.ExpenseDetails.FirstOrDefault(d => d.ID == expense.ID);
            if (old != null)
                Expense.ExpenseDetails.Remove(old);
            if (!remove)
                Expense.ExpenseDetails.Add(expense);
        }

        public bool ValidateExpense(bool isSubmitting = false)
        {
            return ValidationHelper.ValidateExpense(Expense, isSubmitting);
        }

        /// <summary>
        /// Deletes a saved line on the server; a failure is left in App.ExpMessage, so the page
        /// keeps the line.
        /// </summary>
        public async Task DeleteLine(ExpenseDetails expenseDetail)
        {
            OperationInProgress = true;
            try
            {
                if (!await _expenseService.DeleteExpenseLineAsync(Expense, expenseDetail))
                    App.ExpMessage = "The expense line could not be deleted. Please try again later.";
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Reads a receipt image; null when nothing could be read from it.
        /// </summary>
        public async Task<ExpenseDetails> Scan(string fileContent)
        {
            OperationInProgress = true;
            try
            {
                return await _ocrService.RequestScan(fileContent);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        public Task GetApproverIDs(string project) => Lookups.GetApproverIDs(project);

        public async Task<bool> Save()
        {
            OperationInProgress = true;
            try
            {
                return await _expenseService.SaveExpenseAsync(Expense);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        public async Task<bool> Submit()
        {
            OperationInProgress = true;
            try
            {
                return await _expenseService.SubmitExpenseAsync(Expense);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        public override void Destroy()
        {
            _expenseService.Cancel();
            _ocrService.Cancel();
        }
    }
}
