/*
 * Holds alert titles, button labels and message texts for several features: request approvals,
 * timesheets, skills and profile data, and leave requests. Most members are const and are compiled
 * into callers. The static fields, including VersionName, are read at run time and may be
 * reassigned.
 */
using System;
using Xamarin.Essentials;

namespace JalveTo.Strings
{
    public class StringAlertResource
    {
        public const string NewVersion = "New Version";
        public const string VersionInformation = "New UI";
        /// <summary>
        /// This is interpolated once, during static initialisation, from
        /// VersionTracking.CurrentVersion, so it does not re-read the version afterwards. The
        /// public setter can replace it.
        /// </summary>
        public static string VersionName { get; set; } = $"New Version : {VersionTracking.CurrentVersion}";

        /// <summary>
        /// Same text as NetworkUnavailableMessage in the news StringResource, but kept as a
        /// separate constant.
        /// </summary>
        public const string NetworkUnavailableMsg = "Network Unavailable. Please check your network connection.";
        /// <summary>
        /// These are a generic dialog title and button labels. Yes, No, Replace and DReplace below
        /// add further choices.
        /// </summary>
        public const string Alert = "Alert";
        public const string Cancel = "Cancel";
        public const string Ok = "Ok";
        public const string Add = "Add";
        public const string StorageAccess = "Please give storage access to view file";
        /// <summary>
        /// These are texts for approving, rejecting and pushing back a request, plus the demand for
        /// a comment shown before a rejection.
        /// </summary>
        public const string CommentsMandatory = "Please leave a comment before you reject";
        public const string AttachmentError = "Unable to retrieve the file";
        public const string RejectAlert = "Are you sure you want to reject this request?";
        public const string ApproverAlert = "Are you sure you want to approve this request?";
        public const string PushbackAlert = "Are you sure you want to push back this request";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string Replace = "Replace";
        public const string DReplace = "Don't Replace";
        public const string SignoutDescription = "Are you sure you want to signout?";
        public const string SignoutTitle = "Signout";
        /// <summary>
        /// TimesheteComments asks the user for comments. TimesheetComments and
        /// TimeshetePlaceholderComments further down are the optional-comment label and
        /// placeholder.
        /// </summary>
        public const string TimesheteComments = "Please enter comments";


        /// <summary>
        /// The save progress and result messages are static fields. TimesheetSave4 repeats
        /// TimesheetSave's text and TimesheetSave5 repeats TimesheetSave3's, and each can be edited
        /// separately.
        /// </summary>
        public static string TimesheetSave = "Please wait , Timesheet details are saving..";
        public static string TimesheetSave1 = "Timesheet saved successfully";
        public static string TimesheetSave2 = "Please fill the mandatory fields and try again.";
        public static string TimesheetSave3 = "Time Sheet not saved,Please try again";
        
        public static string TimesheetSave4 = "Please wait , Timesheet details are saving..";
        public static string TimesheetSave5 = "Time Sheet not saved,Please try again";

        public const string TimesheetNoAccess = "Sorry, you are not allowed to access this page.";
        public const string TimesheetInvalidTimesheet = "Invalid data, Please verify the dates.";
        public const string TimesheetOverwritten = "The above records will be overwritten. Do you want to continue?";
        public const string TimesheetGlobalItems = "Already existing Global Items";

        /// <summary>
        /// These are labels for the timesheet approver view. TimesheetApproverTitle heads the
        /// approver details for submitted or approved records.
        /// </summary>
        public const string TimesheetDay = "Day";
        public const string TimesheetDate = "Date";
        public const string TimesheetProjectId = "Project Id";
        public const string TimesheetCategory = "Category";
        public const string TimesheetApproverId = "Approver Id";
        public const string TimesheetApproverName = "Approver Name";
        public const string TimesheetApproverTitle = "Approver details of Submitted/Approved records";
        public const string TimesheetComments = "Enter Comments (Optional)";
        public const string TimeshetePlaceholderComments = "Enter your comments (Optional)";
        /// <summary>
        /// These are the copy-from-previous-week texts: a block when last week is unsubmitted, two
        /// notes, and the confirmation that adds last week's data to the existing record.
        /// </summary>
        public const string TimesheetPrevweek = "Timesheet has not been submitted for previous week. Please submit previous week timesheet to use copy functionality.";
        public const string TimesheetPreweekNote = "Note: Data submitted recently will take 30 mins time to reflect in copy functionality.";
        public const string TimesheetPreweekInfoNote = "Note: Please check the project id, task and other details and resolve any overlapping issues manually before submitting.";
        public const string TimesheetPreweekInfo = "Data from the previous week will be added along with the existing record. Do you want to continue?";
        /// <summary>
        /// The 24-hour cap is stated here only as text. No value in this class carries it.
        /// </summary>
        public const string Timesheettwantyinfo = "total hours more than 24 hours, Please select less than or equal to 24 hours";

        /// <summary>
        /// NotEligibleAlert concerns business travel eligibility, although it sits among the
        /// timesheet texts.
        /// </summary>
        public const string NotEligibleAlert = "Sorry, based on the answers, the requestor isn't eligible for Business Travel";
        public const string FieldRequired = "Please select atleast one line item.";

        /// <summary>
        /// These use plural wording for approving or rejecting several timesheets. The single
        /// wording further down is for one timesheet.
        /// </summary>
        public const string TimesheetApproveAlert = "Selected timesheet(s) will be approved. Do you want to continue?";
        public const string TimesheetRejectAlert = "Selected timesheet(s) will be rejected. Do you want to continue?";

        public const string EnterComments = "Please enter your comments";
        public const string MandatorySelect = "Please select atleast one item";

        public const string TimesheetRejectSingle = "Timesheet will be rejected. Do you want to continue?";
        public const string TimesheetApproveSingle = "Timesheet will be approved. Do you want to continue?";

        /// <summary>
        /// Same text as the default message of .NET's TaskCanceledException.
        /// </summary>
        public const string TaskCancelled = "A task was canceled.";


        /// <summary>
        /// Loaderstring and TimesheetSaving are static fields, so their text can be swapped at run
        /// time, unlike the const messages.
        /// </summary>
        public static string Loaderstring = "Loading ...";
        public const string DataUpdated = "Data updated successfully ";
        public const string ChooseFile = "Please choose correct file";
        public const string ValidationAlert = "Please fill all the required fields";
        /// <summary>
        /// The counts these messages state exist only as wording: at least 5 and at most 20 skills,
        /// at least 1 domain, and at most 6 for AddDomainError and 5 for AddVisaError.
        /// </summary>
        public const string PrimaryAlert = "Please specify primary area and secondary area";
        public const string SkillsAlert = "Please add 5 or more skills";
        public const string AddDomain = "Please add domain ";
        public const string DeleteAlert = "Do you want to delete this ?";
        public const string SkillDeleteAlert = "Skill deleted successfully";
        public const string SkillDeleteError = "Unable to delete . Minimum 5 skills required ! Please save the changes and try again ";
        public const string ItemDeleteAlert = "Item Deleted Successfully";
        public const string DomainDeleteError = "Unable to delete . Minimum 1 domain required ! Please save the changes and try again";
        public const string DuplicateEntry = "Remove duplicate and try submitting again ";
        public const string AddSkillsError = "Can not add more than 20 skills";
        public const string AddDomainError = "Can not add more than 6";
        public const string SpecifyStatus = "Please specify status";
        public const string AddVisaError = "Can not add more than 5";
        public const string NoSkillData = "You don't have any skill data";
        /// <summary>
        /// This is a fixed sentence that ends at the word URL. No address value is appended here.
        /// </summary>
        public const string EmployeeTreackerError = "List 'Employee Tracker' does not exist at site with URL";
        public const string ResumeUploaded = "Resume uploaded successfully";
        public const string ContactAdmin = "Please contact administrator";
        /// <summary>
        /// DeleteError and NotEnteredError share the same opening phrase and differ only in their
        /// second clause.
        /// </summary>
        public const string DeleteError = "Some error occured , Please try again later";
        public const string NotEnteredError = "Some error occured , Your skill was not entered";
        
        public static string TimesheetSaving = "Saving...";


        /// <summary>
        /// These are the leave-request messages: submit and cancel confirmations, their in-progress
        /// texts, and their results.
        /// </summary>
        public const string MessageAlertForSubmit = "Your leave request will be submitted. Do you want to continue ?";
        public const string MessageAlertForSubmitYes = "Your leave request is processing. Please wait.";
        public const string MessageAlertForSave = "Your changes were saved.";
        public const string MessageAlertForCancel = "Your changes were not saved. If you cancel without saving, then your changes will be lost. Do you want to continue ?";
        public const string MessageAlertForAbsenceChange = "If you change the absence type, information specific to this absence type will be deleted. Do you want to continue ?";
        public const string MessageAlertForSingleDay = "End date should be greater than start date.";
        public const string MessageAlertForCancelLeave = "The selected leave will be cancelled. Do you want to continue ?";
        public const string MessageAlertForCancelYes = "Cancelling. Please wait..";
        public const string MessageAlertForCancelYesSuccess = "Leave is Cancelled";
        /// <summary>
        /// MessageAlertDisclaimer holds the empty-history text. MessageAlerForContractors is the
        /// variant for contractors.
        /// </summary>
        public const string MessageAlertDisclaimer = "No History information available";
        public const string MessageAlerForContractors = "Absence History details are not available for Contractors";
        /// <summary>
        /// These service-down and allocation error texts close the leave group. ServiceError in
        /// Constants carries similar but not identical wording.
        /// </summary>
        public const string MessageAlerForServiceDown = "Back-end service not available.Please try later.";
        public const string MessageAlertForAllocationError = "Some error occured.Please try later";
    }

}
