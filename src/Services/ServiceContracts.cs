/*
 * Shared code calls these service contracts for platform queries: version, DPI, device state,
 * status bar, toasts, app launching and push registration. Others cover data services for
 * expenses, lookups, exchange rates, tickets and tokens, plus scanners for receipts and visiting
 * cards. Android implementations of IAppVersion, IToastService, IStatusBar, IOpenAppService and
 * IPNSRegistration are shown. ApprovalCategory is what pending ticket counts are updated by.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Response;

namespace JalveTo.Services
{
    interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
        /// <summary>
        /// On Android this is true from API 26 (O) upward.
        /// </summary>
        bool IsOSVersion();
    }

    interface IDPIProvider
    {
        int Height { get; }
        int Width { get; }
        double Xdpi { get; }
        double Ydpi { get; }
        double Scale { get; }
        double WidthRequestInInches(double inches);
        double HeightRequestInInches(double inches);
    }

    interface IDeviceState
    {
        /// <summary>
        /// noAlertIfOff defaults to false.
        /// </summary>
        bool isNetworkReachable(bool noAlertIfOff = false);
        bool Is_slow();
        bool IsAnimationsDisabled();
    }

    public interface IExchangeRateService
    {
        /// <summary>
        /// Currency and date are passed as strings, and the rate comes back as a double.
        /// </summary>
        Task<double> GetExchangeRate(string currency, string date);
    }

    public interface IExpenseService
    {
        Task<List<ExpenseHistory>> GetSubmittedExpenses();
        Task<ExpenseTicket> GetSubmittedExpenseDetails(string sheetID);
        Task<bool> SubmitExpenseAsync(ExpenseTicket expense);
        Task<bool> SaveExpenseAsync(ExpenseTicket expense);
        /// <summary>
        /// Deleting a line or an attachment takes the owning ticket as well as the item.
        /// </summary>
        Task<bool> DeleteExpenseLineAsync(ExpenseTicket expense, ExpenseDetails expenseDetail);
        Task<bool> DeleteAttachmentAsync(ExpenseTicket expense, string AttachmentName);
        Task<string> GetBaseCurrency();
    }

    public interface IExpenseids
    {
        Task<bool> SaveExpenseids(Expenseids expenseid, CancellationToken cancellationToken);
        Task<bool> DeleteExpenseids(string expenseid, CancellationToken cancellationToken);
        List<Expenseids> GetExpenseid();
    }

    public interface ILookupService
    {
        /// <summary>
        /// The caller chooses the result type T, and the parameter dictionary is optional.
        /// </summary>
        Task<T> GetLookup<T>(LookupType type, Dictionary<string, string> parameters = null);
    }

    public interface IMAMPolicy
    {
        bool IsSaveToLocalAllowed();
    }

    public interface IMarkdownExtension
    {
        string Transform(string text);
    }

    /// <summary>
    /// Extending IWebService means every OCR service also exposes Cancel; the scan takes file
    /// content as a string.
    /// </summary>
    public interface IOCRService : IWebService
    {
        Task<ExpenseDetails> RequestScan(string fileContent);
    }

    public interface IOpenAppService
    {
        /// <summary>
        /// On Android, an empty package name is the default, and the list overload tries only its
        /// first entry.
        /// </summary>
        Task<bool> Launch(string stringUri, string packageName = "");
        Task<bool> Launch(string stringUrl, List<string> packageName);
    }

    interface IPNSRegistration
    {
        void Register();
    }

    public interface IScriptBaseURL
    {
        string GetBaseUrl();
    }

    public interface IStatusBar
    {
        void HideStatusBar();
        void ShowStatusBar();
    }

    public interface ITicketCountService
    {
        event Action OnCacheUpdated;
        PendingTickets GetTicketCount();
        /// <summary>
        /// isCacheEvent defaults to true on both saves.
        /// </summary>
        Task<bool> SaveTicketCount(PendingTickets appSetting, CancellationToken cancellationToken, bool isCacheEvent = true);
        string GetModules();
        Task<bool> SaveModules(string modules, CancellationToken cancellationToken, bool isCacheEvent = true);
        /// <summary>
        /// The pending count is updated per ApprovalCategory.
        /// </summary>
        Task<bool> UpdatePendingTickets(ApprovalCategory page, int count);
    }

    interface IToastService
    {
        void ShowToast(string message);
        Task ShowToastAsync(string message, bool longToast = false);
    }

    public interface ITokenService
    {
        Task<bool> SaveTokenTime(LeapoverToken tokentime, CancellationToken cancellationToken);
        LeapoverToken GetOldTokenTime();
    }

    interface IJalveToLogService
    {
        /// <summary>
        /// Initialize takes a key string, and LogWriteText's optional strings default to empty.
        /// </summary>
        void Initialize(string secretKey);
        void LogEvent(string name, Dictionary<string, string> properties = null);
        void LogError(Exception ex, Dictionary<string, string> properties = null);
        Task LogWriteText(string message, string pageName = "", string innerExcpetion = "", string serviceResult = "", string exception = "");
        List<LogList> GetLogFiles();
        string ReadText(string fileName);
    }

    /// <summary>
    /// A rule carries its own message string alongside the bool check.
    /// </summary>
    interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }
        bool Check(T value);
    }

    public interface IVisitingCardContact
    {
        Task<bool> AddContact(VisitingCardContacts visitingCardContacts);
    }

    public interface IVisitingCardService
    {
        Task<VisitingCardContacts> RequestScanForVisitingCard(string fileContent);
    }

    public interface IWebService
    {
        /// <summary>
        /// Cancel is the only member, so any web service can be stopped through this interface.
        /// </summary>
        void Cancel();
    }

    public enum ApprovalCategory
    {
        LeapOver,
        Expense,
        Timesheet,
        PurchaseOrder,
        PurchaseRequest,
        CashAdvance,
        Po,
        Esettlement,
        Comoff,
        iSlove,
        SoFinance,
        SoRMG,
        VisitorRequest,
        LeaveApproval,
        RMApproval
    }
}
