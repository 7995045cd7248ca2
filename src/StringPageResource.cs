/*
 * Gathers the app's fixed user-facing text in one class: labels, menu entries, timesheet and leave
 * prompts, voucher and office-access captions, and alert messages. Every entry except
 * Button_Submit is a const string, so its value is compiled into each place that reads it, and
 * changing it needs those callers rebuilt. Case, spacing and trailing punctuation belong to each
 * value and appear exactly as written.
 */
namespace JalveTo
{
    public class StringPageResource
    {
        /// <summary>
        /// Unlike the rest, this is a writable static field, so code can change its text at
        /// runtime, and every reader gets the current value.
        /// </summary>
        public static string Button_Submit = "Submit";

       
        //Base
        public const string NoDataAvailale = "No Data Available";
        /// <summary>
        /// Yes, No and the tile titles are upper case in the value itself, so no text transform is
        /// needed to show them that way.
        /// </summary>
        public const string NoPendingRequsts = "No pending requests for approval";
        public const string SearchPlaceholder = "Search";
        public const string Yes = "YES";
        public const string No = "NO";
        public const string About = "ABOUT";
        public const string TimeTile = "TIME";
        public const string Timesheet = "TIME SHEET";
        public const string Dia = "DIA";
        public const string OAR = "OFFICE ACCESS REQUEST";
        public const string LableWelcomeMessage = "Welcome back";
        public const string LableNoTilesFound = "No Tiles Found";
        /// <summary>
        /// Holds the same text as SearchPlaceholder but is a separate constant, so either can
        /// change without the other.
        /// </summary>
        public const string SearchHomePage = "Search";

        //Profile
        public const string LableNameNotFoundText = "Name not found";
        /// <summary>
        /// Both end in a colon and a space, so appending a value reads naturally, e.g. EmpIdText +
        /// "1234" gives "EMP ID  : 1234" with both spaces kept.
        /// </summary>
        public const string EmpIdText = "EMP ID  : ";
        public const string AppVersion = "VERSION : ";

        //Hamberger
        public const string HmHome = "HOME";
        /// <summary>
        /// Menu labels are upper case in the value; HmAbout repeats About's text as its own
        /// constant.
        /// </summary>
        public const string HmMyProfile = "MY PROFILE";
        public const string HmRate = "RATE THE APP";
        public const string HmAdmin = "ADMIN";
        public const string HmHelp = "HELP AND SUPPORT";
        public const string HmAbout = "ABOUT";
        public const string HmTerms = "TERMS AND CONDITIONS";
        public const string HmSettings = "SETTINGS";
        public const string HmLog = "LOG";
        public const string HmTesting = "TESTING";
        public const string HmSignout = "SIGN OUT";
        /// <summary>
        /// AppName keeps a trailing space, so anything joined after it is already separated.
        /// </summary>
        public const string AppName = "U&Contoso ";
        public const string AppPowerBy = "Powered by Contoso";

        //General

        public const string GmShareText = "SHARE TEXT";

        //Timesheet

        public const string TimesheetlblHrs = "hrs";
        /// <summary>
        /// These end in " :" so a number can follow, e.g. TimesheetlblTotalHours + " 8" reads
        /// "Total hours : 8".
        /// </summary>
        public const string TimesheetlblTotalHours = "Total hours :";
        public const string TimesheetlblBillableHours = "Billable hours :";
        public const string TimesheetBillable = "Billable";
        /// <summary>
        /// Button_Save is const, unlike Button_Submit, so it cannot be reassigned.
        /// </summary>
        public const string Button_Save = "Save";
        /// <summary>
        /// Category, Project ID, Start, End and Duration carry a trailing space inside the value.
        /// </summary>
        public const string TimesheetCategory = "Category ";
        public const string TimesheetSegDay = "Day";
        public const string TimesheetSegWeek = "Week";
        public const string TimesheetApplyAll = "Apply to all";
        public const string TimesheetSelecttype = "Select type";
        /// <summary>
        /// Full English weekday names, Monday through Sunday in field order.
        /// </summary>
        public const string TimesheetM = "Monday";
        public const string TimesheetTus = "Tuesday";
        public const string TimesheetW = "Wednesday";
        public const string TimesheetTH = "Thursday";
        public const string TimesheetF = "Friday";
        public const string TimesheetSat = "Saturday";
        public const string TimesheetSun = "Sunday";
        public const string TimesheetProjectId = "Project ID ";
        public const string TimesheetSelectPlaceholder = "Select Project";
        public const string TimesheetStart = "Start ";
        public const string TimesheetEnd = "End ";
        public const string TimesheetDuration = "Duration ";
        /// <summary>
        /// This text only states the four-character minimum; nothing in this class enforces it.
        /// </summary>
        public const string TimesheetSearchMinvalue = "Please enter minimum 4 characters";

        public const string TimesheetAllProjects = "All Projects";
        public const string TimesheetAllocatedProjects = "Allocated Projects";
        public const string TimesheetSearchTitle = "Projects";
        public const string TimessheetAddto = "Add To Timesheet";

        //Message
        public const string ServiceError = "Our service is experiencing a problem right now. We are working on it and hope to restore the functionality shortly. Sorry for the inconvenience";
        /// <summary>
        /// The questions are whole sentences ending in "?", with no {0}-style placeholders, so they
        /// are shown exactly as stored.
        /// </summary>
        public const string NonBillableQuestion = "Is this a non-billable assignment?";
        public const string BillableQuestion = "Is this person currently being billed as a part of offshore team?";
        public const string Billable_Travel = "If this person, currently being billed as part of the offshore team, the offshore billing for this resource would be stopped during this travel?";
        public const string SOWQuestion = "Is this person named in any SOW while being in the (country of travel) on B1 visa?";
        public const string InternationalTravel = "FOR INTERNATIONAL BUSINESS TRAVEL";
        /// <summary>
        /// A short form kept beside the longer ServiceError message.
        /// </summary>
        public const string ServiceDown = "Service is down";

        //Voucher
        public const string Action_Reject = "REJECT";
        /// <summary>
        /// Action labels are upper case, while the voucher field captions below keep mixed case.
        /// </summary>
        public const string Action_Approve = "APPROVE";
        public const string Detail_label = "Attachments";
        public const string InvoiceId_label = "InvoiceId";
        public const string GrossAmt_label = "Gross Amount";
        public const string DueDate_label = "Due Date";
        public const string Description_label = "Description";
        public const string VoucherLn_label = "Voucher Line Number";
        public const string UNIT_PRICE_label = "Unit Price";
        public const string QTY_VCHR_label = "Quantity";
        public const string MERCHANDISE_AMT_label = "Merchandise Amount";
        public const string MERCH_AMT_BSE_label = "Merchandise Amount BSE";

        public const string SkillNotEntered = "Your skill was not entered";

        //Leave
        public const string MessageAlertForSubmit = "Your leave request will be submitted. Do you want to continue ?";
        /// <summary>
        /// Each leave message is a complete sentence, and several end with a question asking
        /// whether to continue.
        /// </summary>
        public const string MessageAlertForSubmitYes = "Your leave request is processing. Please wait.";
        public const string MessageAlertForSave = "Your changes were saved.";
        public const string MessageAlertForCancel = "Your changes were not saved. If you cancel without saving, then your changes will be lost. Do you want to continue ?";
        public const string MessageAlertForAbsenceChange = "If you change the absence type, information specific to this absence type will be deleted. Do you want to continue ?";
        public const string MessageAlertForSingleDay = "End date should be greater than start date.";
        public const string MessageAlertForCancelLeave = "The selected leave will be cancelled. Do you want to continue ?";
        public const string MessageAlertForCancelYes = "Cancelling. Please wait..";
        public const string MessageAlertForCancelYesSuccess = "Leave is Cancelled";
        public const string MessageAlertDisclaimer = "No History information available";
        public const string MessageAlerForContractors = "Absence History details are not available for Contractors";
        public const string MessageAlerForServiceDown = "Back-end service not available.Please try later.";
        public const string MessageAlertForAllocationError = "Some error occured.Please try later";

        //Testing
        public const string TestingText = "Contoso Development Purpose"; 
        /// <summary>
        /// Ends in a colon so it can sit directly beside an input.
        /// </summary>
        public const string TestingLableText = "Enter Contoso:";

        public const string LogTile = "APP LOG INFORMATION";

        //Office access request

        public const string OARReason = "Select Reason";
        public const string OARProject = "Project";
        public const string OARCreatedDate = "Created Date";
        public const string OARLocation = "Location";
        public const string OARReasonText = "Reason";
        /// <summary>
        /// StartDate and EndDate are written without a space, unlike the other captions in this
        /// group.
        /// </summary>
        public const string OARStartDate = "StartDate";
        public const string OAREndDate = "EndDate";
        public const string OARManager = "Manager";
        public const string OARStatus = "Status";
        public const string OARActionDate = "Action Date";
        /// <summary>
        /// OARREFMComments uses a shortened form of OARREFM's caption.
        /// </summary>
        public const string OARREFM = "Workplace Management";
        public const string OARREFMComments = "WM Comments";
    }
}
