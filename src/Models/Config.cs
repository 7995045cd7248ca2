using System;
using System.Collections.Generic;
using JalveTo.Services;
using Xamarin.Forms;
using Plugin.SecureStorage;
using Plugin.Permissions.Abstractions;
using Plugin.FilePicker.Abstractions;
using System.Linq;
using JalveTo.Models;
namespace JalveTo.Models
{
    /// <summary>
    ///  This is common class to call API and some parameters that can use project wide
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Backing list for EnableNewsNoonMenuForEmployeeId. It is replaced on every call, so it
        /// only ever holds that method's literals and keeps the last list built between calls.
        /// </summary>
        private static List<string> employeeId;
        /// <summary>
        /// Backing list for LogWriteEmployeeId. Like the other two lists, it is rebuilt from
        /// literals on every call, and being private it cannot be extended from outside.
        /// </summary>
        private static List<string> employeeIdForLog;
        /// <summary>
        /// Backing list for EnableAdminMenuUserList, rebuilt on every call in the same way as the
        /// two lists above.
        /// </summary>
        private static List<string> enableAdminMenuUserList;

        /// <summary>
        /// Has no initializer, so it reads null until some code assigns it.
        /// </summary>
        public static string Scale;

        #region Patameter
        /// <summary>
        /// The auto-property initializer runs once at type initialization, so this starts false and
        /// stays that way until code sets it.
        /// </summary>
        public static bool iSTestingEnabled { get; set; } = false;
        public static bool iSLogEnabled { get; set; } = true;
        public static string TSPcurrentweek = "tmprojects";
        public static string TSPprvWeek = "tsapprv";
        #endregion Public parameter

        #region JalveTo Configuaration

        /// <summary>
        /// Starts empty. WriteLogInfo embeds it in the page tag, and NewsNoonLog falls back to
        /// User.Id while it is empty or null.
        /// </summary>
        public static string UserId = "";
        public static bool RemindMelater = false;
        /// <summary>
        /// Gets the version of application
        /// </summary>
        /// <value>The get version.</value>
        public static string GetVersion { get; set; }
        public static bool IsVersionUpdateEnable = true;


        #endregion

        /// <summary>
        /// Forwards one entry to the platform log service resolved at call time. Its own parameters
        /// reach LogWriteText in a different order: errorTitle first, then the decorated page name,
        /// innerexception, serviceResult, and exception last.
        /// </summary>
        public static void WriteLogInfo(string errorTitle, string exception,string jsonFile="",string serviceResult="", string pageName="", string innerexception="")
        {
            // The try covers both resolving the service and writing to it. If no implementation is
            // registered, DependencyService.Get yields null, and the call through it throws. That
            // exception and any thrown by the service are discarded here, so the caller continues.
            try
            {
                IJalveToLogService jalveToLog = DependencyService.Get<IJalveToLogService>();
                // The page tag appends the current UserId in parentheses. pageName "Home" with
                // UserId "U7" gives "Home( U7 )". With UserId empty it gives "Home(  )", with two
                // spaces inside.
                jalveToLog.LogWriteText(errorTitle, pageName + "( " + UserId + " )" , innerexception, serviceResult, exception);
            }catch (Exception e) { }
            
        }
        #region Expense

        /// <summary>
        ///This Text avilable in pdf while share and in expense preview
        /// </summary>
        public static string ExpenseSubmissionText = "CERTIFICATION: This is to certify that the data contained in this expense report is accurate and comply with expense policy.";

        #endregion Expense
        public static string TimesheetWFHWarningMessage = "WFH";

        /// <summary>
        /// sContactEmail is built from this value during static initialization, so this declaration
        /// must stay above it, or that message would see null.
        /// </summary>
        public static string NorviRelDomain = "support@company.example";
        public static string QuasaVik = "@company.example";


        /// <summary>
        /// Initialized to an empty list, so code can enumerate it before anything is loaded without
        /// a null check.
        /// </summary>
        public static List<EmpDetail> EmpBasicDetailsItems { get; set; } = new List<EmpDetail>();
        public static string MessageAlertForNoAccess = "Sorry, you are not allowed to access this page.";
        public static string MessageAlertForInvalidTimesheet = "Invalid data, Please verify the dates.";
        public static string JalveToDeviceId = string.Empty;

        // Online
        public static string BaseUri = "api.company.example"; //Prod URL live
        #region Caredit Skills
        /// <summary>
        /// Bot Framework Direct Line endpoint for starting a conversation. The conversation id it
        /// returns is what botUriChat needs.
        /// </summary>
        public static string botUriStartConversation = "https://directline.botframework.com/v3/directline/conversations/";
        /// <summary>
        /// {0} is a composite-format slot. Filling it with string.Format and a conversation id
        /// yields that conversation's activities endpoint.
        /// </summary>
        public static string botUriChat = "https://directline.botframework.com/v3/directline/conversations/{0}/activities";
        public static string botSecret = "<DIRECT_LINE_SECRET>";
        #endregion
        #region Leapover
        /// <summary>
        /// A full address, not derived from BaseUri, so changing that host does not affect it. The
        /// same holds for the other complete URLs in this class.
        /// </summary>
        public static string LeapoverURL = "https://tripplanner.company.example/";
        #endregion
        #region AppCenter
        /// <summary>
        /// Holds per-platform entries as key=value pairs separated by a semicolon, the form the App
        /// Center SDK start call accepts.
        /// </summary>
        public static string AppcenterURL = "android=<APPCENTER_ANDROID_SECRET>;ios=<APPCENTER_IOS_SECRET>";
        #endregion

        #region NewsNoon
        /// <summary>
        /// These four image-name fields start empty and are plain shared strings. Nothing in this
        /// class assigns them.
        /// </summary>
        public static string GetCommentImageName = "";
        public static string GetSelectedCommentImageName = "";
        public static string GetMoreImageName = "";
        public static string GetRemoveImageName = "";
        /// <summary>
        /// Independent of BaseUri, so it can point at a different host from the API endpoints built
        /// below.
        /// </summary>
        public static string NewsNoonServiceURL = "https://api.company.example";

        /// <summary>
        /// Returns true when the id is in the fixed list. The list is rebuilt from literals on each
        /// call before the membership test.
        /// </summary>
        public static bool EnableNewsNoonMenuForEmployeeId(string uId)
        {
            employeeId = new List<string>();
            employeeId.Add("U00001");
            employeeId.Add("U00002");
            employeeId.Add("U00003");
            employeeId.Add("U00004");
            employeeId.Add("U00005");
            employeeId.Add("U00006");
            employeeId.Add("U00007");
            employeeId.Add("100008");
            employeeId.Add("100009");
            employeeId.Add("U00010");
            // Upper-casing makes the test ignore case: "u00003" becomes "U00003" and matches.
            // Entries that start with digits are unaffected. A null uId makes the argument null,
            // and Contains(null) is false because the list holds no null.
            return employeeId.Contains(uId?.ToUpper());
        }
        /// <summary>
        /// Uses the same case-insensitive test over its own list. The two lists overlap but are
        /// kept separately, so adding an id to one leaves the other unchanged.
        /// </summary>
        public static bool LogWriteEmployeeId(string uId)
        {
            employeeIdForLog = new List<string>();
            employeeIdForLog.Add("U00001");
            employeeIdForLog.Add("U00002");
            employeeIdForLog.Add("U00006");
            employeeIdForLog.Add("U00007");
            employeeIdForLog.Add("100008");
            employeeIdForLog.Add("100009");
            employeeIdForLog.Add("U00010");
            employeeIdForLog.Add("100011");
            return employeeIdForLog.Contains(uId?.ToUpper());
        }
        /// <summary>
        /// The smallest of the three lists. The same case and null rules apply, so a null id
        /// returns false.
        /// </summary>
        public static bool EnableAdminMenuUserList(string uId)
        {
            enableAdminMenuUserList = new List<string>();
            enableAdminMenuUserList.Add("U00002");
            enableAdminMenuUserList.Add("U00003");
            return enableAdminMenuUserList.Contains(uId?.ToUpper());
        }
        #endregion NewsNoon

        /// <summary>
        /// Returns a new list on each call, so a caller that adds to or clears its copy does not
        /// affect later callers.
        /// </summary>
        public static List<string> GetDefaultTask()
        {
            return new List<string>() { "General" };
        }

        #region HRMS
        public static string HRMSURL = "https://hrms.company.example/fscmUI/faces/FuseWelcome";
        #endregion HRMS
        #region SKIP
        public static string LeapoverSsoUrl = "https://tripplannerweb.company.example/login/sso";
        #endregion
        #region CRM
        public static string CrmcommonUrl = "https://crm.company.example/";
        #endregion
        public static string AppNameAdalLogin = "ADALJalveTo";
        public static string AppNameOAuthLogin = "OAuthJalveTo";
        /// <summary>
        /// Google OAuth client identifiers, one per platform. Each pairs with the matching platform
        /// redirect URL below.
        /// </summary>
        public static string iOSClientId = "<IOS_CLIENT_ID>.apps.googleusercontent.com";
        public static string AndroidClientId = "<ANDROID_CLIENT_ID>.apps.googleusercontent.com";
        /// <summary>
        /// Requests only the user's email address, which the userinfo endpoint then returns.
        /// </summary>
        public static string Scope = "https://www.googleapis.com/auth/userinfo.email";
        /// <summary>
        /// Google's OAuth 2.0 authorization, token and userinfo endpoints are used in that order:
        /// obtain an authorization code, exchange it for a token, then read the profile.
        /// </summary>
        public static string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public static string UserInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";
        /// <summary>
        /// The redirect URIs use a custom scheme followed by ":/oauth2redirect". The app has to
        /// claim that scheme for the browser to hand the response back.
        /// </summary>
        public static string iOSRedirectUrl = "com.googleusercontent.apps.ios-client-id:/oauth2redirect";
        public static string AndroidRedirectUrl = "com.googleusercontent.apps.android-client-id:/oauth2redirect";
        /// <summary>
        /// Declared const, unlike its neighbours, so it is a compile-time constant. That makes it
        /// usable where C# requires one, such as an attribute argument, and assemblies compiled
        /// against it embed its value.
        /// </summary>
        public const string AndroidRedirectCustomUrl = "com.googleusercontent.apps.<ANDROID_CLIENT_ID>";

        /// <summary>
        /// Ends with a slash, so a blob name can be appended directly without adding a separator.
        /// </summary>
        public static string GetKuberaBlobUrls = "https://blob.company.example/topnews/";
        public static string GetUserProfileUrl = "https://" + BaseUri + "/api/profile";
        public static string GetAvaillableModulesUrl = "https://" + BaseUri + "/api/apps";
        /// <summary>
        /// GetExpenseList and GetExpenseTicket hold equal strings. They are separate fields, so
        /// editing one leaves the other on the old path.
        /// </summary>
        public static string GetExpenseList = "https://" + BaseUri + "/api/expense";
        public static string GetExpenseTicket = "https://" + BaseUri + "/api/expense";
        public static string SetExpenseApproval = "https://" + BaseUri + "/api/APPROVE";
        public static string SetFavoriateReportAndDashboard = "https://" + BaseUri + "/api/PowerBiFavoriate";
        public static string GetImages = "https://" + BaseUri + "/api/images";
        public static string GetPendingTickets = "https://" + BaseUri + "/api/PendingTicketsNew";
        public static string GetAttachment = "https://" + BaseUri + "/api/attachment";
        public static string GetReportAndDashboard = "https://" + BaseUri + "/api/PowerBiPrd";
        public static string GetResources = "https://" + BaseUri + "/api/resources";
        public static string Appid = "1";
        public static string Version = "1";
        public static bool AutoLogin = true;
        /// <summary>
        /// The Power BI API resource identifier, a constant value rather than something built from
        /// BaseUri.
        /// </summary>
        public static string PowerBiResourceURL = "https://analysis.windows.net/powerbi/api";
        /// <summary>
        /// Hyphen-separated, day first. Day 5 of month 3 formats as "05-03-" followed by the
        /// four-digit year.
        /// </summary>
        public const string DateFormat = "dd-MM-yyyy";
        /// <summary>
        /// The quoted slashes are literal, so output uses '/' even in cultures whose date separator
        /// differs. An unquoted / would be replaced by the culture's separator.
        /// </summary>
        public const string DateFormatSlash = "dd'/'MM'/'yyyy";
        /// <summary>
        /// Month first, unlike DateFormatSlash. Day 5 of month 3 gives "03/05/" then the year, so
        /// parsing with the wrong one of the two swaps day and month.
        /// </summary>
        public const string Pickerdateformat = "MM'/'dd'/'yyyy";
        /// <summary>
        /// MMMM writes the full month name in the formatting culture. Under an English culture, day
        /// 5 of month 3 gives "05-March-" plus the year.
        /// </summary>
        public const string DateHyphenFormat = "dd-MMMM-yyyy";
        public const string AttachmentFile = "Attachment";
        public const string ImageFile = "Images";
        public static string ECKey = "<ENCRYPTION_KEY>";
        /// <summary>
        /// Starts empty and is shared by the whole app. Nothing in this class adds entries to it.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> URLMapper = new System.Collections.Generic.Dictionary<string, string>();

        public static string GetEmpProfileUrl = "https://" + BaseUri + "/api/EmpProfile";
        public static string GetEmpBasicInfoUrl = "https://" + BaseUri + "/api/EmpBasicInfo";
        public static string NewEmployeeDetailsUrl = "https://" + BaseUri + "/api/NewEmployeeProfile";
        public static string GetSupervisorReporteesUrl = "https://" + BaseUri + "/api/SupervisorReportees";
        public static string GetProjectDetailsUrl = "https://" + BaseUri + "/api/Project";
        public static string GetCategoryMappingUrl = "https://" + BaseUri + "/api/CategoryMapping";
        public static string FeebackAndSugession = "https://" + BaseUri + "/api/PowerBiFeedback";
        public static string GetPurchaseRequestList = "https://" + BaseUri + "/api/PurchaseRequest";
        public static string GetCashAdvanceList = "https://" + BaseUri + "/api/CashAdvance";
        public static string GetCompoffUrl = "https://" + BaseUri + "/api/CompOff";
        public static string GetTopNewsUrl = "https://" + BaseUri + "/api/TopNews";
        public static string GetSalaryCertificateUrl = "https://" + BaseUri + "/api/Salary";
        /// <summary>
        /// GetPeopleFinderByName and GetPeopleFinderList below hold equal strings.
        /// </summary>
        public static string GetPeopleFinderByName = "https://" + BaseUri + "/api/PeopleFinder";
        public static string getImageDownloadUrl = "https://" + BaseUri + "/api/ImageDownload";

        /// <summary>
        /// getRMEmpListUrl and RMUrl below hold equal strings.
        /// </summary>
        public static string getRMEmpListUrl = "https://" + BaseUri + "/api/RM";
        public static string GetHRTicketUrl = "https://" + BaseUri + "/api/HRService";
        public static string GetCompoffApproval = "https://" + BaseUri + "/api/CompOffApproval";
        public static string GetPeopleFinderList = "https://" + BaseUri + "/api/PeopleFinder";
        public static string getLeaveBalanceUrl = "https://" + BaseUri + "/api/LeaveBalance";
        /// <summary>
        /// getPendingIsolveRequest and SetIsolveApproval hold the same path.
        /// </summary>
        public static string getPendingIsolveRequest = "https://" + BaseUri + "/api/IsolveApproval";
        public static string SetIsolveApproval = "https://" + BaseUri + "/api/IsolveApproval";
        public static string getIsolveRequestServNow = "https://" + BaseUri + "/api/IsolveServiceNow";
        public static string getLeaveApprovalListUrl = "https://" + BaseUri + "/api/LeaveApproval";
        public static string GetIsolveStatus = "https://" + BaseUri + "/api/IsolveRequest";
        public static string RMUrl = "https://" + BaseUri + "/api/RM";
        public static string PostFeedback = "https://" + BaseUri + "/api/Feedback";
        /// <summary>
        /// Fixed at type initialization to a constant calendar date, not derived from the current
        /// time.
        /// </summary>
        public static DateTime EffectiveDate = new DateTime(2019, 1, 1);
        public static string HelpnSupportUrl = "https://" + BaseUri + "/api/GetDocFromSPDocLib";
        public static string TravelDocUrl = "https://" + BaseUri + "/api/TravelPolicy";
        public static string RMAppUrls = "https://" + BaseUri + "/api/RMApp";

        public static string GetPartner = "https://" + BaseUri + "/api/Partner";
        public static string GetPartnerServiceList = "https://" + BaseUri + "/api/PartnerServiceList";
        public static string GetPartnerDetails = "https://" + BaseUri + "/api/PartnerDetails";
        public static string EmployeeHandbookUrl = "https://" + BaseUri + "/api/QMSHandBook";
        public static string GetPdfFileUrl = "https://" + BaseUri + "/api/QMSHandBookRef";
        public static string GetKuberaBannerUrl = "https://" + BaseUri + "/api/KuberaBanner";
        public static string getMyAllocationUrl = "https://" + BaseUri + "/api/MyAllocation";
        public static string getIsolveIncidentCreate = "https://" + BaseUri + "/api/IncidentCreation";
        public static string PlatinumSupport = "https://" + BaseUri + "/api/PlatinumSupport";
        public static string getSOPending = "https://" + BaseUri + "/api/SOApproval";
        public static string SetSOApproval = "https://" + BaseUri + "/api/SOApproval";
        public static string GeteSettlementUrl = "https://" + BaseUri + "/api/ESettlement";

        public static string GetEmployeeDomain = "https://" + BaseUri + "/api/EmpDomain";
        public static string GetEmployeeskills = "https://" + BaseUri + "/api/EmpSkill";
        public static string UpdateEmpdata = "https://" + BaseUri + "/api/EmpTracker";
        public static string GetEmployeeTracker = "https://" + BaseUri + "/api/EmpTracker";
        public static string GetSkillData = "https://" + BaseUri + "/api/SkillData";
        public static string AddSkills = "https://" + BaseUri + "/api/AddSkills";
        /// <summary>
        /// DeleteSkills equals AddSkills, and DeleteDomain below equals AddDomain. Each pair
        /// differs only in field name.
        /// </summary>
        public static string DeleteSkills = "https://" + BaseUri + "/api/AddSkills";
        public static string AddDomain = "https://" + BaseUri + "/api/AddDomain";
        public static string DeleteDomain = "https://" + BaseUri + "/api/AddDomain";
        public static string UploadResume = "https://" + BaseUri + "/api/UploadResume";


        /// <summary>
        /// All three visa fields hold the same path.
        /// </summary>
        public static string GetVisaList = "https://" + BaseUri + "/api/EmpVisa";
        public static string AddVisa = "https://" + BaseUri + "/api/EmpVisa";
        public static string DeleteVisa = "https://" + BaseUri + "/api/EmpVisa";

        public static string PORequestUrl = "https://" + BaseUri + "/api/PurchaseOrder";

        //NewsBytes
        public static string GetNewsbytesUrl = "https://" + BaseUri + "/api/NewsBytes";
        
        public static string GenericNotiSender = "https://" + BaseUri + "/api/PushNotiSender";
        public static string SpecificNotiSender = "https://" + BaseUri + "/api/PushNotiSpecific";
        /// <summary>
        /// Same path as SpecificNotiSender above.
        /// </summary>
        public static string InsertRegistration = "https://" + BaseUri + "/api/PushNotiSpecific";
        public static string PushRegisterUrl = "https://" + BaseUri + "/api/PushUnregister";
        public static string PushUnregUserUrl = "https://" + BaseUri + "/api/UnregisterSignout";
        public static int dateRange = 2;

        public static string SendOnboardingFeedback = "https://" + BaseUri + "/api/OnboardingExp";

        //get onboarding experience on email link
        public static string GetOnboardingFeedback = "https://" + BaseUri + "/api/OnboardingExp";

        //get employee weekly form on email link and also in add employee
        public static string GetEmployeeWeeklyFeedbackReport = "https://" + BaseUri + "/api/FeedBackForms/GetWeekData";
        public static string GetReporteesListUrl = "https://" + BaseUri + "/api/ReporteeList";

        //post hiring manager InterView Details in new forms
        public static string PostHiringManagerFeedbackUrl = "https://" + BaseUri + "/api/FdBkFormWeeklyFeedback";
        //get candidate Weekly Status
        public static string GetCandidateWeeklyStatusUrl = "https://" + BaseUri + "/api/FdBkFormWeeklyStatus";

        //supervisor feedback
        public static string InsertOverallFeedback = "https://" + BaseUri + "/api/FdBkFormSupOverallFB";
        public static string GetFeedbackSubmit = "https://" + BaseUri + "/api/FdBkFormSupOverallFB";
        public static string UpdateEmployeeWeeklyFeedback = "https://" + BaseUri + "/api/FeedBackForms";
        public static string GetVmtRequestUrl = "https://" + BaseUri + "/api/VmtRequest";
        public static string GetVmtUserByEmail = "https://" + BaseUri + "/api/VmtRequest/GetDataByEmail";
        public static string GetVmtEmail = "https://" + BaseUri + "/api/VmtRequest/GetEmailId";
        public static string GetVmtHolidays = "https://" + BaseUri + "/api/VmtRequest/GetHolidays";
        public static string GetVmtMyrequestUrl = "https://" + BaseUri + "/api/VmtRequest/GetMyVMTRequests";
        public static string GetAddRequestUrl = "https://" + BaseUri + "/api/VmtRequest/AddRequest";
        public static string GetVmtReqDetails = "https://" + BaseUri + "/api/VMTApproval/GetDetails";
        public static int Enable_onboard_days = 7;
        public static int Expire_onboard_months = 2;
        public static int Supervisor_enable_months = 3;
        public static string GetFeedbackBasicValues = "https://" + BaseUri + "/api/FdbkConfiguration";
        public static string AddOrUpdateFeedbackBasicValues = "https://" + BaseUri + "/api/FdbkConfiguration";

        /// <summary>
        /// Built once from NorviRelDomain during static initialization. Reassigning NorviRelDomain
        /// later leaves this message unchanged.
        /// </summary>
        public static string sContactEmail = "Please send a mail to " + NorviRelDomain;

        #region New Expense API URL
        public static string CreateExpenseUrl = "https://" + BaseUri + "/api/CreateExpense";
        public static string GetExpenseHistoryDetail = "https://" + BaseUri + "/api/ExpenseHistoryDetail";
        public static string SubmitExpenseUrl = "https://" + BaseUri + "/api/SubmitExpense";
        public static string ExpenseHistoryUrl = "https://" + BaseUri + "/api/ExpenseHistory";
        public static string OCRUrl = "https://" + BaseUri + "/api/OCR";
        public static string ExpenseLocationsUrl = "https://" + BaseUri + "/api/ExpenseLocations";
        public static string ExpenseProjectsUrl = "https://" + BaseUri + "/api/ExpenseProjects";
        public static string ExpenseBEPCUrl = "https://" + BaseUri + "/api/ExpenseBEPC";
        public static string ExpenseApproversUrl = "https://" + BaseUri + "/api/ExpenseApprovers";
        public static string ExpenseExchangeRateUrl = "https://" + BaseUri + "/api/ExpenseExchangeRate";
        public static string ExpenseEmployeeBaseCurrencyUrl = "https://" + BaseUri + "/api/ExpenseBaseCurrency";
        public static string ExpenseRatingUrl = "https://" + BaseUri + "/api/ExpenseFeedback";
        public static string ExpenseMessageUrl = "https://" + BaseUri + "/api/Expense/GetExpenseMessage";

        public static string PostSurveyAnswers = "https://" + BaseUri + "/api/Survey/PostAnswers";
        public static string GetSurvey = "https://" + BaseUri + "/api/Survey/GetAsync";

        public static string GetHelpDeskUrl = "https://" + BaseUri + "/api/HelpDesk";
        public static string GetLeapOverTokenUrl = "https://" + BaseUri + "/api/LeapOver/GetToken";
        public static string PostLeapOverUrl = "https://" + BaseUri + "/api/LeapOver";
        public static string GetRequestDetailUrl = "https://" + BaseUri + "/api/LeapOver/GetRequestDetails";
        public static string GetAppVersionUrl = "https://" + BaseUri + "/api/AppVersion";

        public static string ShowAlertMessageUrl = "https://" + BaseUri + "/api/ShowAlertMessage";
        public static string GetvmtApprovalUrl = "https://" + BaseUri + "/api/VMTApproval";
        /// <summary>
        /// Same string as GetVmtReqDetails.
        /// </summary>
        public static string GetvmtApprovaDetaillUrl = "https://" + BaseUri + "/api/VMTApproval/GetDetails";

        public static string AssetDetails = "https://" + BaseUri + "/api/Asset";

        //Competency Skill Name
        public static string GetSkillSearchUrl = "https://" + BaseUri + "/api/ComptencySkills/GetSkillSearch";
        public static string GetSkillRelatedSearchUrl = "https://" + BaseUri + "/api/ComptencyRelSkills";
        public static string GetCategorySkillSearchUrl = "https://" + BaseUri + "/api/ComptencyCatSkills/GetProfileCategorySkillSearch";
        public static string GetEmpSkillSetUrl = "https://" + BaseUri + "/api/ComptencySkills/GetEmpSkillMasterMapping";
        public static string InsertComptencySkillUrl = "https://" + BaseUri + "/api/ComptencySkills/PutAsync";
        public static string GetContryNamesUrl = "https://" + BaseUri + "/api/ComptencySkills/GetCountry";
        public static string GetEmpBasicDataUrl = "https://" + BaseUri + "/api/ComptencySkills/GetAllDetails";
        /// <summary>
        /// Same string as GetCategorySkillSearchUrl. Changing one does not change the other.
        /// </summary>
        public static string GetRecommendationUrl = "https://" + BaseUri + "/api/ComptencySkills/GetProfileCategorySkillSearch";
        public static string UploadDownloadCompResumeURL = "https://" + BaseUri + "/api/ComptencyResume";
        public static string GetRoles = "https://" + BaseUri + "/api/ComptencySkills/GetBandData";
        #endregion Expense

        #region New Leave API
        public static string getLeaveBalanceUrlNew = "https://" + BaseUri + "/api/NewAbsence";
        public static string RMUrlNew = "https://" + BaseUri + "/api/RMNew";
        #endregion

        #region Temp ID

        public static string GetAndInsertTempData = "https://" + BaseUri + "/api/TempID";
        public static string GetQR = "https://" + BaseUri + "/api/TempID1";
        public static string GetInstructions = "https://" + BaseUri + "/api/TempID/TempIdInstructions";
        //GetFacilities
        public static string GetFacility = "https://" + BaseUri + "/api/TempFacility";
        #endregion

        #region Menu Version 2


        public static string GetMenusUrl = "https://" + BaseUri + "/api/Tabs";
        public static string GetCurrentLocalTime = "https://" + BaseUri + "/api/QuaveLor";


        #endregion

        #region Feedback Module

        public static string GetModules = "https://" + BaseUri + "/api/Feedback/GetModules";

        #endregion

        #region Absence Management
        public static string GetReasons = "https://" + BaseUri + "/api/AbsenceReason";
        public static string GetPolandReasons = "https://" + BaseUri + "/api/PolandAbsenceReason";
        public static string GetCountryDuration = "https://" + BaseUri + "/api/CountryDuration";
        public static string GetCountries = "https://" + BaseUri + "/api/AbsenceCountry";
        public static string CreateAbsenceRequest = "https://" + BaseUri + "/api/AbsenceApproval";
        public static string GetLeaveHistory = "https://" + BaseUri + "/api/LeaveHistory";
        public static string CreateAbsRequest = "https://" + BaseUri + "/api/AbsApproval";
        public static string GetAbsenceType = "https://" + BaseUri + "/api/AbsenceType";
        //GetHolidayCalenderValidation
        public static string GetHolidayCalenderValidation = "https://" + BaseUri + "/api/AbsValidation";

        #endregion

        #region Covid Tile management

        public static string AddOrUpdateTileManagement = "https://" + BaseUri + "/api/TileManagement";

        #endregion

        #region Swipe Report

        public static string getSwipeReportUrl = "https://" + BaseUri + "/api/SwipeReport";
        public static string getSwipeReporteeUrl = "https://" + BaseUri + "/api/SwipeMyReportees";

        #endregion

        #region Business Card

        public static string GetVisitingCardUrl = "https://" + BaseUri + "/api/VisitingCard";

        #endregion

        #region Time Sheet
        /// <summary>
        /// Several time sheet fields share a path: save/submit and history, master data and project
        /// allocation, manager time and approval, and previous-week data and info.
        /// </summary>
        public static string PostTimeSheetSaveSubmitUrl = "https://" + BaseUri + "/api/TimeSheet";

        public static string GetTimeSheetHistoryUrl = "https://" + BaseUri + "/api/TimeSheet";

        public static string GetTSMasterDataUrl = "https://" + BaseUri + "/api/TimeSheetMaster";

        public static string GetTSProjectAllocationUrl = "https://" + BaseUri + "/api/TimeSheetMaster";

        public static string GetManagerTimeUrl = "https://" + BaseUri + "/api/TimeApproval";

        public static string ApproveTime = "https://" + BaseUri + "/api/TimeApproval";

        public static string GetTimeHistoryUrl = "https://" + BaseUri + "/api/TimeManager";

        public static string GetTSTaskUrl = "https://" + BaseUri + "/api/TimeSheetTask";


        public static string GetPrevWeekDataUrl = "https://" + BaseUri + "/api/TimeSheetPrvWeek";

        public static string GetTimesheetInfo = "https://" + BaseUri + "/api/TimeSheetPrvWeek";

        /// <summary>
        /// Defaults to false through its property initializer.
        /// </summary>
        public static bool IsShowTimesheetInfo { get; set; } = false;
        #endregion Time Sheet

        #region WorkFromHome

        public static string GetMyWorkFromHome = "https://" + BaseUri + "/api/WorkFromHome";

        public static string GetReporteeWFH = "https://" + BaseUri + "/api/WFHManagerReportee";

        public static string SendWFHMail = "https://" + BaseUri + "/api/WFHMail";

        #endregion workfromhome


        #region CRM
        public static string duplicateTSValMsg = "Duplicate entry  existing.Please check.";
        public static string timeOverlapTSValMsg = "Time overlapping.Please check.";
        /// <summary>
        /// A full address, separate from CrmcommonUrl. Neither is derived from BaseUri.
        /// </summary>
        public static string CRM_URL = "https://crmdev.company.example/";
        public static string CRM_Title = "CRM";
        public static string GetCRM = "https://" + BaseUri + "/api/CRM";
        public static string GetCRMMenu = "https://" + BaseUri + "/api/CRMMenu";
        public static string CRMMenu_Title = "CRM Dashboard";
        #endregion

        #region Compoff

        /// <summary>
        /// History, details and registration share one path, as do the three approval fields below.
        /// </summary>
        public static string GetEmpHistoryUrl = "https://" + BaseUri + "/api/CompoffTimeSheet";
        public static string GetEmpCompDetails = "https://" + BaseUri + "/api/CompoffTimeSheet";
        public static string PostCompoffReg = "https://" + BaseUri + "/api/CompoffTimeSheet";
        public static string CancelCompoff = "https://" + BaseUri + "/api/CompoffCancel";
        public static string CompOffApprovalList = "https://" + BaseUri + "/api/CompOffTimeSheetApproval";
        public static string CompOffApprovalDetails = "https://" + BaseUri + "/api/CompOffTimeSheetApproval";
        public static string PostCompOffManagerApproval = "https://" + BaseUri + "/api/CompOffTimeSheetApproval";
        #endregion


        #region HRMS
        public static string HRMS_Title = "HRMS";
        #endregion
        #region API
        /// <summary>
        /// Gets as v get my jwt token url
        /// </summary>
        /// <returns>string jwt token url</returns>
        public static string GetJwtToken = "https://" + BaseUri + "/api/JwtTokenkey";
        public static string GetJwtTokeniOS = "https://" + BaseUri + "/api/JwtTokenkeyiOS";

        #endregion

        public static string LogUrl = "https://" + BaseUri + "/api/Loginfo";
        public static string SendMailLogUrl = "https://" + BaseUri + "/api/SendLogMail";


        public static string GetNewsNoonTitle = "https://" + BaseUri + "/api/NewsNoonTitle";
        public static string GetDiaUserId = "https://" + BaseUri + "/api/Dia";

        /// <summary>
        /// Writes one named event with five properties through IJalveToLogService.LogEvent. The
        /// category, page and version key names are parameters, so callers can rename them. The
        /// User and Date keys are fixed.
        /// </summary>
        public static async void NewsNoonLog(string category, string page = "", string eventName = "News@Noon", string constCategoryName = "Category", string constPageName = "Page", string constVersion = "Version", string versionNumber = "")
        {
            try
            {
                // Prefers Config.UserId. An empty or null value falls back to User.Id.
                var empId = !string.IsNullOrEmpty(Config.UserId) ? Config.UserId : User.Id;
                IJalveToLogService jalveToLog = DependencyService.Get<IJalveToLogService>();
                // Date is the local calendar day as yyyy-MM-dd, since UtcNow.ToLocalTime() is the
                // same instant as local now. The collection initializer calls Add, so a key name
                // that repeats another (constPageName "User", say) throws ArgumentException. A
                // null key throws ArgumentNullException. In both cases the catch discards the
                // error and no event is written. Null values are allowed.
                jalveToLog.LogEvent(eventName, new Dictionary<string, string> { { "User", empId }, { "Date", DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd") }, { constCategoryName, category }, { constPageName, page }, { constVersion, versionNumber } });
            }
            catch (Exception ex) { }

        }


        //OAR
        public static string GetOARInstructions = "https://" + BaseUri + "/api/OfficeAccessRequest/GetSelfDeclarationIns";
        public static string SaveOARData = "https://" + BaseUri + "/api/OfficeAccessRequest";
        public static string GetOARReason = "https://" + BaseUri + "/api/OfficeAccessRequest/GetReasonAsync";
        public static string GetOARProjectManager = "https://" + BaseUri + "/api/OfficeAccessRequest/GetProjectManagerAsync";
        public static string OARCancelRequestPost = "https://" + BaseUri + "/api/OARMyRequest";
        public static string GetOARHistory = "https://" + BaseUri + "/api/OARMyRequest/GetMyRequestAsync";
        public static string GetOARFacility = "https://" + BaseUri + "/api/OARMyRequest/GetFacilityAsync";

        /// <summary>
        /// Removes the two CRM cache keys from the plugin's secure storage. Each key is checked
        /// with HasKey first, so a missing key is skipped.
        /// </summary>
        public static void RemoveCRMCache()
        {
            try
            {
                // Both removals share one try, so an exception on the first key also skips the
                // second. Either failure is discarded, and the caller continues.
                if (CrossSecureStorage.Current.HasKey("crmmenulist"))
                {
                    CrossSecureStorage.Current.DeleteKey("crmmenulist");
                }
                if (CrossSecureStorage.Current.HasKey("crmurl"))
                {
                    CrossSecureStorage.Current.DeleteKey("crmurl");
                }
            }
            catch (Exception ex) { }

        }

    }

}
