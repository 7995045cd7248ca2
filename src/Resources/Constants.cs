/*
 * Gathers the expense screens' fixed text: page titles, field labels, choice labels, filter names,
 * and validation, confirmation and error messages. Members marked const are copied into each
 * caller when it compiles. The static string fields are read at run time and can be reassigned, so
 * a change to a const value only reaches callers once they are rebuilt.
 */
using System;

namespace JalveTo.Resources
{
    public static class Constants
    {
        /// <summary>
        /// The page titles are static fields rather than const, so code may replace them at run
        /// time.
        /// </summary>
        public static string FileExpensePageTitle = "File Expense";
        public static string ExpensePageTitle = "Expenses";

        /// <summary>
        /// These are choice labels. The trailing full stop in PickFile is part of its text, so any
        /// comparison against it must include the full stop.
        /// </summary>
        public const string PickFile = "Pick from file.";
        public const string CaptureImage = "Capture Image";

        public const string Manual = "Enter Manually";
        public const string Scan = "Scan";
        public const string Cancel = "Cancel";

        /// <summary>
        /// StringAlertResource defines its own Yes, Cancel and Ok with the same text. Those fields
        /// are independent of the ones here.
        /// </summary>
        public const string Yes = "Yes";




        //General Info
        public static string GeneralInformation  = "General Information";
        /// <summary>
        /// ExpenseDetailstl below carries the same text as ExpenseDetails but is a separate field,
        /// so editing one leaves the other unchanged.
        /// </summary>
        public static string ExpenseDetails  = "Expense Details";
        //Label
        public static string ExpenseDetailstl  = "Expense Details";
        public static string BusinessPurpose  = "Business Purpose";
        public static string Description  = "Description";
        public static string DefaultLocation  = "Default Location";
        public static string Reference  = "Reference";
        public static string Remove  = "Remove";
        public static string Project  = "Project";
        public static string ApproverID  = "Approver ID";
        public static string AddExpense  = "Add Expense";
        public static string Date  = "Date";
        public static string Amount  = "Amount";
        public static string Payment  = "Payment";
        public static string ExpenseLocation  = "Expense Location";
        /// <summary>
        /// Unlike the spaced labels around them, these three values are written as joined words
        /// without spaces.
        /// </summary>
        public static string ExpenseProject  = "ExpenseProject";
        public static string ExpenseApproverID  = "ExpenseApproverID";
        public static string ExpenseDescription  = "ExpenseDescription";
        public static string ExpenseType  = "Expense Type";
        public static string PaymentDetails  = "Payment Details";
        public static string ExchangeRate  = "Exchange Rate";
        public static string InvoiceToClient  = "Invoice To Client";
        public static string Save  = "Save";
        public static string ExpenseIndo  = "Expense Info";
        public static string Submit  = "Submit";
        /// <summary>
        /// Profile holds the word Template, which matches the template wording in
        /// AskSaveProfileMessage and TemplateName further down.
        /// </summary>
        public const string DirectoryName = "CorpExpenseApproval";
        public const string FileName = "Test.jpg";
        public const string NoProfile = "No Profile";
        public const string Profile = "Template";
        public const string Attachments = "Attachments";

        /// <summary>
        /// CreateExpenseReport is stored in capitals, so it displays that way unless a caller
        /// changes the case.
        /// </summary>
        public const string CreateExpenseReport = "CREATE EXPENSE REPORT";
        public static string Create  = "Create";
        public static string Expenses  = "Expenses";
        public static string Location  = "Location";

        public const string SheetStatus = "Sheet Status";
        /// <summary>
        /// NoInternetStatusMessage is a short connectivity text. StringAlertResource carries a
        /// longer one in NetworkUnavailableMsg.
        /// </summary>
        public const string NoInternetStatusMessage = "No Internet Available";
        public const string EffectsNamespace = "OBLELINExpense";
        public const string Basic = "Basic";
        public const string Destroy = "Destroy";
        public const string SelectCountry = "Select Country";
        public const string AskSaveProfileMessage = "Do you want to save it as a template?";

        /// <summary>
        /// NoSearchFound differs from NoResultsFound only by the word search.
        /// NoResultsStatusMessage further down is a third variant, with capitals and no exclamation
        /// mark.
        /// </summary>
        public const string NoSearchFound = "No search results found!";
        public const string NoResultsFound = "No results found!";

        //Expense Profile
        public const string CanNotBeEmpty = "Can not be empty";
        public const string CanNotHaveZeroExpenses = "Cannot have zero expenses.Please add expense";

        public const string Ok = "Ok";

        //Expense Status
        public const string SheetID = "Sheet ID";
        public const string SheetName = "Sheet Name";
        public const string Status = "Status";
        public const string CreationDate = "Creation Date";
        public const string SubmissionDate = "Submission Date";
        public const string NoHistoryStatusMessage = "No History Available";
        public const string NoResultsStatusMessage = "No Results Found";

        //Choose image from 
        public const string ChooseFrom = "Choose From";
        /// <summary>
        /// These are the sources offered when choosing an image. CloudDrive holds a platform
        /// storage name.
        /// </summary>
        public const string CloudDrive = "iCloud Drive";
        public const string PhotoLibrary = "Photo Library";

        //Filters
        public const string SubmittedFilter = "Submitted for Approval";
         public const string PaidFilter = "Paid";
        public const string PendingFilter = "Pending";
        public const string ApprovedFilter = "Approved for Payment";
        public const string DeniedFilter = "Denied";
        public const string ApprovalInProcessFilter = "Approvals in Process";
        public const string SubmissionInProcessFilter = "Submission in Process";
        public const string StagedFilter = "Staged";
        public const string Pending = "Pending";

        /// <summary>
        /// SheetNumber and SheetDescr are sheet labels. SheetDescr has the same text as the
        /// Description static field above.
        /// </summary>
        public const string SheetNumber = "Expense Number";
        public const string SheetDescr = "Description";

        public const string ProfileError = "Your profile does not permit mobile expense creation. Please utilize the web version to proceed";
        public const string RateExpense = "Please rate your experience!";
        public const string RatingSubmitted = "Rating submitted successfully. Thanks for your feedback!";
        public const string RatingError = "Error occured while submitting the response!";
        public const string SelectProjectiID = "Please select project ID first";
        /// <summary>
        /// Each "\n \n" ends a line and then adds a line holding a single space, which displays as
        /// a gap between paragraphs.
        /// </summary>
        public const string SubmitConfirmation = "Please ensure that you scan and attach your expense receipts before submitting the expense report.\n \nPlease provide hard copy of receipts along with expense cover sheet in the drop box available at the center.If the drop box is not available at your location please send it to the following address by way of courier only and not through registered post/speed post etc.\n \nExpense reimbursement Team(Finance), Example Corp, Example Campus, 1 Example Road, Example City - 000000, Example State.\n \nSend all queries to exphelpdesk@corp.example";
        /// <summary>
        /// A shorter variant of the text above that keeps its opening paragraph and its closing
        /// queries line.
        /// </summary>
        public const string SubmitConfirmationOther = "Please ensure that you scan and attach your expense receipts before submitting the expense report.\n \nExpense reimbursement Team(Finance), \nSend all queries to exphelpdesk@corp.example";
        public const string ProfileDown = "Profile service is down. Please try again later!";
        public const string ServiceError = "Back-end service is not available. Please try again later!";
        public const string GiveRating = "Please give rating";
        public const string ChooseOne = "Please choose only one";
        public const string ExpenseSubmittedAlready = "This record already submitted!";
        public const string ExpenseSubmitted = "Expense details submitted successfully. Please refresh after sometime to see the status";
        public const string ExpenseLineError = "At least one saved expense line must be entered before you can delete this expense report.\n \nYou cannot delete an expense line unless you have at least one saved line with an expense type specified.";
        public const string DeleteExpenseAlert = "Are you sure you want to delete the selected expense(s) ? \n Any credit card, enhanced data, or expense items associated with this expense will be deleted as well.";
        public const string ProgramInactive = "Program is inactive for the selected project . Please choose an active program to get the approver id ";
        public const string ExpenseLineSaveError = "At least one expense line must be entered before you can save or submit this expense report.\n \nYou cannot save or submit an expense report unless you have at least one line with an expense type specified.Please enter an expense line before saving or submitting this expense report.";
        /// <summary>
        /// ExpenseSaved and ExpenseSubmitted report success. ExpenseSubmittedAlready is the text
        /// for a repeated attempt on a record that was already submitted.
        /// </summary>
        public const string ExpenseSaved = "Expense Saved Successfully";
        public const string AttachmentMissing = "Attachment Missing! Would you like to proceed?";

        /// <summary>
        /// The leading asterisk is part of ExpenseAlert's displayed text.
        /// </summary>
        public const string ExpenseAlert  = "* Please keep copies of your attachments till your expense is paid";
        /// <summary>
        /// SaveFailed and SubmitFailed hold identical text but stay separate fields, so each
        /// message can change on its own.
        /// </summary>
        public const string SaveFailed = "Please try again later";
        public const string ValidationAlert = "Please fill all required fields";
        public const string SubmitFailed = "Please try again later";
        public const string ExchangeRateAlert = "Exchange Rate Should not be '0', please select valid currency type";
        /// <summary>
        /// The 50-character and 4 MB figures exist here only as message wording. This class holds
        /// no limit value to keep them in step with.
        /// </summary>
        public  const string FilenameLong = "File name too long. The file name can contain maximum upto 50 characters. Reduce the length of the file name and try to upload again.";
        public const string LargeImage = "Image size is large , Please add below 4MB";
        public const string DeleteAttachementAlert = "Do you want to delete this attachment ?";

        public const string DeleteAttachementError = "Some error occured. This attachment is not deleted ";
        public const string FileError = "Unable to retrieve the file";
        /// <summary>
        /// StorageAccess has the same text as the field of that name in StringAlertResource. The
        /// two are independent, so an edit to one does not carry over to the other.
        /// </summary>
        public const string StorageAccess =  "Please give storage access to view file"; 
        public const string UnSupported = "Your device doesn't support this action, please contact support";
        public const string CannotContinue = "Can not continue, try again.";
        public const string FilePickError = "Unable to pick file";
        /// <summary>
        /// FileError here and AttachmentError in StringAlertResource hold the same text.
        /// </summary>
        public const string SelectionError = "Error in selecting file";
        public const string LineDeleted = "The selected details deleted successfully";
        public const string TemplateName = "Name your template";
    }
}
