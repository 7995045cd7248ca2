/*
 * Holds one expense line for the detail page. The constructor copies the given line into a
 * TempExpenseDetails that the bindings edit, so ExpenseDetailsSave keeps its values until the page
 * copies the edits back. Approver IDs, the exchange rate and attachment deletes and fetches go
 * through the lookups, exchange-rate, expense and HTTP services. Destroy cancels only the expense
 * service.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Repository;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// One line of an expense report. The page edits a copy (ExpenseDetails); on save the page
    /// copies it back into the line it was opened with (ExpenseDetailsSave).
    /// </summary>
    public class ExpenseDetailPageViewModel : BaseViewModel
    {
        private readonly ExpenseService _expenseService = new ExpenseService();
        private ExpenseDetails _expenseDetails;

        public ExpenseDetails ExpenseDetails
        {
            get => _expenseDetails;
            set { _expenseDetails = value; RaisePropertyChanged(); }
        }

        public ExpenseDetails ExpenseDetailsSave { get; }

        public ExpenseTicket Expenseheader { get; }

        public bool IsEditMode { get; }

        /// <summary>
        /// Whether the line was opened from the report, rather than added just now.
        /// </summary>
        public bool IsModified { get; }

        public LookupsRepo Lookups { get; }

        public ValidationHelper ValidationHelper { get; } = new ValidationHelper();

        public ExpenseDetailPageViewModel(ExpenseDetails expense, ExpenseTicket expenseHeader, bool isReadOnly, bool isModified)
        {
            // A null line becomes an empty ExpenseDetails, so the copy below always has a source
            // and ExpenseDetailsSave is never null.
            ExpenseDetailsSave = expense ?? new ExpenseDetails();
            Expenseheader = expenseHeader;
            IsEditMode = !isReadOnly;
            IsModified = isModified;
            Lookups = LookupsRepo.GetLookupRepo();
            // Field-by-field copy: a property not listed here is not carried into the edited copy,
            // so a new field must be added here too.
            ExpenseDetails = new TempExpenseDetails
            {
                ID = ExpenseDetailsSave.ID,
                Explinenumber = ExpenseDetailsSave.Explinenumber,
                Date = ExpenseDetailsSave.Date,
                ExpenseLocation = ExpenseDetailsSave.ExpenseLocation,
                ExpenseProject = ExpenseDetailsSave.ExpenseProject,
                ExpenseApproverID = ExpenseDetailsSave.ExpenseApproverID,
                ExpenseType = ExpenseDetailsSave.ExpenseType,
                ExpenseDescription = ExpenseDetailsSave.ExpenseDescription,
                Payment = ExpenseDetailsSave.Payment,
                Currency = ExpenseDetailsSave.Currency,
                Amount = ExpenseDetailsSave.Amount,
                ExchangeRate = ExpenseDetailsSave.ExchangeRate,
                InvoiceToClient = ExpenseDetailsSave.InvoiceToClient,
                Locale = ExpenseDetailsSave.Locale,
                Attachments = ExpenseDetailsSave.Attachments,
                H_Attachments = ExpenseDetailsSave.H_Attachments
            };
        }

        public bool ValidateExpenseDetails()
        {
            return ValidationHelper.ValidateExpenseDetails(ExpenseDetails);
        }

        public Task GetApproverIDs(string project) => Lookups.GetApproverIDs(project);

        /// <summary>
        /// The rate of the line's currency on the line's date (dd/MM/yyyy).
        /// </summary>
        public async Task GetExchangeRate(string currency, string date)
        {
            // The flag is cleared in finally, so it drops even when the service throws; the
            // exception still reaches the caller.
            OperationInProgress = true;
            try
            {
                // Day-first text is turned into year-month-day for the service. Text in any other
                // form, including null, sends an empty date instead.
                string effectDate = DateTime.TryParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d)
                    ? d.ToString("yyyy-MM-dd") : string.Empty;
                // The rate is written onto the edited copy, so it reaches the saved line only when
                // the page copies back.
                ExpenseDetails.ExchangeRate = await new ExchangeRateService().GetExchangeRate(currency, effectDate);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        public async Task<bool> DeleteAttachment(ExpenseTicket expense, string attachmentName)
        {
            OperationInProgress = true;
            try
            {
                // The report passed in is used, not Expenseheader, so the caller chooses which
                // report the attachment belongs to.
                return await _expenseService.DeleteAttachmentAsync(expense, attachmentName);
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// An attachment already stored with the report; null when it cannot be fetched.
        /// </summary>
        public async Task<Attachment> GetAttachmentStream(string filename)
        {
            StringBuilder message = new StringBuilder();
            // The request names the file and the module "EA", and the body is the serialised
            // CFile.
            CFile cFile = new CFile { File = new CAttachment { FileName = filename, Module = "EA" } };
            File result = await ServiceProvider.GetHttpService().PostAsync<File>(HttpMethod.Post, Common.Serialise(cFile), Config.GetAttachment, message);
            // A null response gives null, which callers read as the attachment being unavailable.
            return result?.Attachment;
        }

        public override void Destroy()
        {
            // Requests made through the exchange-rate or HTTP service are not cancelled here.
            _expenseService.Cancel();
        }
    }
}
