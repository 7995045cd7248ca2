/*
 * Loads the signed-in manager's pending timesheet approval entries and lets the manager approve or
 * reject one entry or several checked entries, exposing the results as bindable state for a
 * Xamarin.Forms page. GeReporteesList fetches the entries with a GET keyed by Config.UserId and
 * returns them newest week first. InitialiseViewModel and the RefreshList command store that list
 * and derive the empty-state, separator and label flags from it. ApproveTimeSheet posts the single
 * entry held in TimeEntries, and ApproveMultiTimeSheet posts every checked row of
 * ReporteeTimesList. Both read Action ("APR" or "REJ") and ManagerComments, so the page must set
 * those before calling either method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using JalveTo.Models;
using JalveTo.Models.TimeSheetModel;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Every property setter raises PropertyChanged only when the value actually changes, so
    /// assigning an equal value does not refresh bindings.
    /// </summary>
    public class TimeManagerReporteeVM : BaseViewModel
    {
        /// <summary>
        /// Holds the list shown on the page; each load replaces the whole collection through
        /// ReporteeTimesList instead of editing it in place.
        /// </summary>
        ObservableCollection<ApprovalEntry> _ReporteeTimes = new ObservableCollection<ApprovalEntry>();
        public const string ScreenID_for_bg = "20";

        private bool _isMultiple;
        public bool IsMultiple
        {
            get { return _isMultiple; }
            set
            {
                if (_isMultiple != value)
                {
                    this._isMultiple = value;
                    OnPropertyChanged("IsMultiple");
                }
            }
        }

        public bool SelectAll
        {
            get { return _selectall; }
            set
            {
                if (_selectall != value)
                {
                    this._selectall = value;
                    OnPropertyChanged("SelectAll");
                }
            }
        }

        private bool _selectall;

        /// <summary>
        /// The check-all logic sits outside the equality test, so it runs on every assignment, even
        /// when the value has not changed.
        /// </summary>
        public bool Checkall
        {
            get { return _checkall; }
            set
            {
                if (_checkall != value)
                {
                    this._checkall = value;
                    OnPropertyChanged("Checkall");
                }
                // Checking the header ticks every row currently in ReporteeTimesList.
                if (Checkall == true)
                {
                    foreach (var item in ReporteeTimesList)
                    {
                        item.IsChecked = true;
                    }
                }
                else
                {
                    // Clearing the header clears the rows only when none or all of them are
                    // checked; for example, with 10 rows and 3 checked, nothing changes, but with
                    // 10 of 10 checked all become unchecked.
                    var count = ReporteeTimesList.Where(y => y.IsChecked == true).ToList();
                    if (count.Count == 0 || count.Count == ReporteeTimesList.Count)
                    {
                        foreach (var item in ReporteeTimesList)
                        {
                            item.IsChecked = false;
                        }
                    }
                }
            }
        }

        private bool _checkall;
        private ImageSource _userphoto;

        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                if (_userphoto != value)
                {
                    this._userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }

        private string _errormessage;

        public string ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    this._errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        private string _NoPendingImage;
        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    this._NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }

        private bool _isCountNull;
        public bool IsCountNull
        {
            get
            {
                return _isCountNull;
            }
            set
            {
                if (_isCountNull != value)
                {
                    this._isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }
            }
        }

        private bool _isLabelVisible;
        public bool IsLabelVisible
        {
            get
            {
                return _isLabelVisible;
            }
            set
            {
                if (_isLabelVisible != value)
                {
                    this._isLabelVisible = value;
                    OnPropertyChanged("IsLabelVisible");
                }
            }
        }

        private bool _IsListRefreshing;
        public bool IsListRefreshing
        {
            get { return _IsListRefreshing; }
            set
            {
                if (_IsListRefreshing != value)
                {
                    this._IsListRefreshing = value;
                    OnPropertyChanged("IsListRefreshing");
                }
            }
        }

        private ImageSource _background;
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    this._background = value;
                    OnPropertyChanged("Background");
                }
            }
        }


        private string _result;
        public string Result
        {
            get { return this._result; }
            set
            {
                if (this._result != value)
                {
                    this._result = value;
                    OnPropertyChanged("Result");
                }
            }
        }

        private string _mainresult;
        public string MainResult
        {
            get { return this._mainresult; }
            set
            {
                if (this._mainresult != value)
                {
                    this._mainresult = value;
                    OnPropertyChanged("MainResult");
                }
            }
        }

        private string _userName;

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    this._userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }

        private string _userId;

        public string UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    this._userId = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        private string _action;
        public string Action
        {
            get { return this._action; }
            set
            {
                if (this._action != value)
                {
                    this._action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        private string _managercomments;

        public string ManagerComments
        {
            get { return _managercomments; }
            set
            {
                if (_managercomments != value)
                {
                    this._managercomments = value;
                    OnPropertyChanged("ManagerComments");
                }
            }
        }

        /// <summary>
        /// Assigning a new collection swaps the list reference and raises one notification; the
        /// Checkall, multi-approve and count logic read whatever collection is assigned here.
        /// </summary>
        public ObservableCollection<ApprovalEntry> ReporteeTimesList
        {
            get { return this._ReporteeTimes; }
            set
            {
                if (this._ReporteeTimes != value)
                {
                    this._ReporteeTimes = value;
                    OnPropertyChanged("ReporteeTimesList");
                }
            }
        }

        ObservableCollection<TimeEntry> _ReporteeTimes2 = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> ReporteeTimesList2
        {
            get { return this._ReporteeTimes2; }
            set
            {
                if (this._ReporteeTimes2 != value)
                {
                    this._ReporteeTimes2 = value;
                    OnPropertyChanged("ReporteeTimesList2");
                }
            }
        }

        /// <summary>
        /// The entry that ApproveTimeSheet acts on; SetTimeSheetData copies its employee, project,
        /// week start date and display name into the request.
        /// </summary>
        ApprovalEntry _TimeEntries = new ApprovalEntry();
        public ApprovalEntry TimeEntries
        {
            get { return this._TimeEntries; }
            set
            {
                if (this._TimeEntries != value)
                {
                    this._TimeEntries = value;
                    OnPropertyChanged("TimeEntries");
                }
            }
        }

        /// <summary>
        /// The eight-digit hex value is ARGB with a zero alpha, so the separator is transparent
        /// until a non-empty list switches it to grey.
        /// </summary>
        private string _seperatercolor = "#00FFFFFF";
        public string Seperatercolor
        {
            get { return _seperatercolor; }
            set
            {
                if (_seperatercolor != value)
                {
                    this._seperatercolor = value;
                    OnPropertyChanged("Seperatercolor");
                }
            }
        }

        private bool _doneview;

        public bool Doneview
        {
            get { return _doneview; }
            set
            {
                if (_doneview != value)
                {
                    this._doneview = value;
                    OnPropertyChanged("Doneview");
                }
            }
        }

        private bool _maindoneview;

        public bool MainDoneview
        {
            get { return _maindoneview; }
            set
            {
                if (_maindoneview != value)
                {
                    this._maindoneview = value;
                    OnPropertyChanged("MainDoneview");
                }
            }
        }

        private bool _selectvisisble;

        public bool SelectVisisble
        {
            get { return _selectvisisble; }
            set
            {
                if (_selectvisisble != value)
                {
                    this._selectvisisble = value;
                    OnPropertyChanged("SelectVisisble");
                }
            }
        }

        public bool Commentsmandatory
        {
            get { return _commentsmandatory; }
            set
            {
                if (_commentsmandatory != value)
                {
                    this._commentsmandatory = value;
                    OnPropertyChanged("Commentsmandatory");
                }
            }
        }
        private bool _commentsmandatory;

        /// <summary>
        /// Bound as the list's pull-to-refresh command and wired to RefresingList in the
        /// constructor.
        /// </summary>
        Command _refreshCommand;
        public Command RefreshList => _refreshCommand;

        /// <summary>
        /// Copies the signed-in user's photo, name and id from User and sets NoInternet from the
        /// device network state, which later suppresses the empty-list state; both branches leave
        /// the separator transparent.
        /// </summary>
        public TimeManagerReporteeVM()
        {

            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            NoPendingImage = CommonSettings.NoPendingRegImage;
            _refreshCommand = new Command(RefresingList);

            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                NoInternet = false;
                Seperatercolor = "#00FFFFFF";
            }

        }

        /// <summary>
        /// Passes pullrefresh true so the full-screen busy flag is not raised, then clears
        /// IsListRefreshing to stop the list's own refresh indicator once the new list is assigned.
        /// </summary>
        private async void RefresingList()
        {
            ReporteeTimesList = await GeReporteesList(true);
            IsListRefreshing = false;
            // Forcing Checkall to false after a reload runs its setter, which unchecks every row
            // when none or all of them are checked.
            Checkall = false;
            // The "no pending" state appears only for an empty list while online; an empty list
            // while offline leaves IsCountNull false and the separator grey.
            if (ReporteeTimesList.Count < 1 && !NoInternet)
            {
                IsCountNull = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                IsCountNull = false;
                Seperatercolor = "#808080";
            }
            // Threshold of 25 entries: 30 loaded rows make IsLabelVisible true, and 24 make it
            // false.
            if (ReporteeTimesList.Count >= 25)
            {
                IsLabelVisible = true;
            }
            else
            {
                IsLabelVisible = false;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; the busy flag
        /// is raised inside GeReporteesList and cleared there and again here.
        /// </summary>
        public async void InitialiseViewModel()
        {
            ReporteeTimesList = await GeReporteesList();

            if (ReporteeTimesList.Count < 1 && !NoInternet)
            {
                IsCountNull = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                IsCountNull = false;
                Seperatercolor = "#808080";
            }
            if (ReporteeTimesList.Count >= 25)
            {
                IsLabelVisible = true;
            }
            else
            {
                IsLabelVisible = false;
            }

            OperationInProgress = false;
        }

        /// <summary>
        /// Hides the select control while loading and raises the busy flag only for a normal load.
        /// It returns the entries sorted by week start date, newest first. A null, wrongly typed or
        /// incomplete response returns an empty collection and copies the HTTP service's message
        /// into ErrorMessage. An exception is logged and also yields an empty collection. The
        /// finally block clears the busy flag on every path, including pull-to-refresh.
        /// </summary>
        public async Task<ObservableCollection<ApprovalEntry>> GeReporteesList(bool pullrefresh = false)
        {
            SelectVisisble = false;
            if (!pullrefresh)
            {
                OperationInProgress = true;
            }
            try
            {
                string GetUrl = Config.GetManagerTimeUrl;
                // The only query parameter is the manager's id, for example "?empId=" followed by
                // Config.UserId.
                string employeeId = "?empId=" + Config.UserId;
                var message = new StringBuilder();

                var result = await ServiceProvider.GetHttpService().GetAsync<ManagerTimeDetails>(employeeId, GetUrl, message, true,
                    true, false, false);

                // Both timeEntryInfo and approvalEntry must be present; otherwise the else branch
                // treats the result as a failure and not as an empty list.
                if (result != null && result.GetType() == typeof(ManagerTimeDetails) && result.timeEntryInfo != null && result.timeEntryInfo.approvalEntry != null)
                {
                    // This local variable shares its name with the property and hides it inside
                    // this block; OrderByDescending keeps the server order for entries with equal
                    // WeekStartDate_date.
                    List<ApprovalEntry> ReporteeTimesList = new ObservableCollection<ApprovalEntry>(result?.timeEntryInfo?.approvalEntry).OrderByDescending(w => w.WeekStartDate_date).ToList();
                    if (ReporteeTimesList.Count > 0)
                    {
                        // The select control becomes visible only when at least one entry came
                        // back, so an empty but successful response leaves it hidden.
                        SelectVisisble = true;
                    }
                    return ReporteeTimesList.ToObservableCollection();
                }
                else
                {
                    SelectVisisble = false;
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<ApprovalEntry>();
                }

            }
            catch (System.Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TimesheeApproval_Reporteelist", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<ApprovalEntry>();

        }

        /// <summary>
        /// Posts every checked row in one request and stores the outcome text in MainResult with
        /// MainDoneview. A "Success" status whose message contains "Submitted Successfully" yields
        /// a fixed approve or reject text, depending on Action, and lowers the pending timesheet
        /// count by the number of checked rows. Any other success message is returned as received,
        /// with no count change. On failure, any Action other than "APR" reports a reject failure.
        /// </summary>
        public async Task<string> ApproveMultiTimeSheet()
        {
            App.WFHIsSubmit = false;
            SelectVisisble = false;
            OperationInProgress = true;
            var serverurl = Config.ApproveTime;
            var message = new StringBuilder();
            // Counted before the post from the same IsChecked flags that SetMultiTimeSheetData
            // uses; for example, 4 checked rows out of 10 give UpdatePendingTickets(Timesheet, 4)
            // on success.
            int SelctedCount = ReporteeTimesList.Where(y => y.IsChecked == true).ToList().Count;
            var timesheetdetails = await ServiceProvider.GetHttpService()
                .PostAsync<ManageTimeResponse>(HttpMethod.Post, Common.Serialise(SetMultiTimeSheetData()), serverurl, message,true,true);
            if (timesheetdetails != null && timesheetdetails.GetType() == typeof(ManageTimeResponse) &&
                timesheetdetails.manageTimeSheetResponse.status == "Success")
            {

                // Both the success and failure paths set MainDoneview and clear the busy flag
                // before returning, so the page always leaves the progress state.
                MainDoneview = true;
                OperationInProgress = false;
                if (timesheetdetails.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "APR")
                {
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Timesheet, SelctedCount);
                    return MainResult = "Time Sheet Approved Successfully";
                }
                else if (timesheetdetails.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "REJ")
                {
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Timesheet, SelctedCount);
                    return  MainResult = "Time Sheet Rejected Successfully";
                }
                return MainResult = timesheetdetails.manageTimeSheetResponse.message;
            }
            // A response that is null, wrongly typed or not "Success" ends here, with the HTTP
            // service's message copied into ErrorMessage.
            ErrorMessage = message.ToString();
            OperationInProgress = false;
            MainDoneview = true;
            if (Action == "APR")
            {
                return MainResult = "Approve failed, Please try again later";
            }
            else
            {
                return MainResult = "Reject failed, Please try again later";
            }


        }

        /// <summary>
        /// Acts on the single entry in TimeEntries and stores its outcome in Result and Doneview,
        /// separately from the multi-select MainResult and MainDoneview. Confirmed approve or
        /// reject messages lower the pending count by exactly 1. App.TimeSubmit is set on every
        /// "Success" response but not on failure, and any Action other than "APR" reports a reject
        /// failure.
        /// </summary>
        public async Task<string> ApproveTimeSheet()
        {
            App.WFHIsSubmit = false;
            OperationInProgress = true;
            SelectVisisble = true;
            var serverurl = Config.ApproveTime;
            var message = new StringBuilder();

            var timesheetdetails = await ServiceProvider.GetHttpService()
                .PostAsync<ManageTimeResponse>(HttpMethod.Post, Common.Serialise(SetTimeSheetData()), serverurl, message,true,true);
            if (timesheetdetails != null && timesheetdetails.GetType() == typeof(ManageTimeResponse) &&
                timesheetdetails.manageTimeSheetResponse.status == "Success")
            {

                Doneview = true;
                OperationInProgress = false;
                if (timesheetdetails.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "APR")
                {
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Timesheet, 1);
                    App.TimeSubmit = true;
                    return Result = "Time Sheet Approved Successfully";
                }
                else if (timesheetdetails.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "REJ")
                {
                    App.TimeSubmit = true;
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.Timesheet, 1);
                    return Result = "Time Sheet Rejected Successfully";
                }
                App.TimeSubmit = true;
                return Result = timesheetdetails.manageTimeSheetResponse.message;
            }
            // Failure path: the message from the HTTP service is exposed through ErrorMessage
            // while Result carries the fixed retry text.
            ErrorMessage = message.ToString();
            OperationInProgress = false;
            Doneview = true;
            if (Action == "APR")
            {
                return Result = "Approve failed, Please try again later";
            }
            else
            {
                return Result = "Reject failed, Please try again later";
            }
        }

        private async Task SyncPendingTicketFromServer()
        {
            Tasks.GetModulesTask.SyncPendingTickets(true);
        }

        /// <summary>
        /// Builds a request holding exactly one approval entry from TimeEntries, the current Action
        /// and ManagerComments, with the approver's id taken from Config.UserId, the display name
        /// from UserName and the source fixed to "M". Any exception while reading the entry is
        /// logged, and null is returned in place of a request.
        /// </summary>
        public TimeSheetApproval_Request SetTimeSheetData()
        {
            try
            {
                TimeSheetApproval_Request appprovaltimesheet = new TimeSheetApproval_Request
                {
                    manageTimeSheetRequest = new ManageTimeSheetRequest
                    {
                        approvalEntries = new List<ApprovalEntries>()
                    }
                };
                var approvalEntries = new ApprovalEntries
                {
                    reporteeId = TimeEntries.empId.ToString(),
                    approverId = Config.UserId,
                    projectId = TimeEntries.projectId,
                    startDate = TimeEntries.timeEntryWeekStartDate,
                    action = Action,
                    source = "M",
                    comments = this.ManagerComments,
                    reporteeDisName = TimeEntries.empDisplayName,
                    approverDisName = UserName
                };
                appprovaltimesheet.manageTimeSheetRequest.approvalEntries.Add(approvalEntries);

                return appprovaltimesheet;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TimesheeApproval_Approvedata", "");
                return null;
            }
        }

        /// <summary>
        /// Builds one approval entry for each checked row, following the row order of
        /// ReporteeTimesList (newest week first after a load), with the same Action, comments and
        /// source for all of them. If no row is checked, the request carries an empty
        /// approvalEntries list. Exceptions are logged and null is returned.
        /// </summary>
        public TimeSheetApproval_Request SetMultiTimeSheetData()
        {
            try
            {
                TimeSheetApproval_Request appprovaltimesheet = new TimeSheetApproval_Request();
                appprovaltimesheet.manageTimeSheetRequest = new ManageTimeSheetRequest
                {
                    approvalEntries = new List<ApprovalEntries>()
                };
                foreach (var datasource in ReporteeTimesList)
                {
                    // An ApprovalEntries object is created for every row, but only those built
                    // from checked rows are added to the request.
                    var approvalEntries = new ApprovalEntries();
                    if (datasource.IsChecked == true)
                    {
                        approvalEntries.reporteeId = datasource.empId.ToString();
                        approvalEntries.approverId = Config.UserId;
                        approvalEntries.projectId = datasource.projectId;
                        approvalEntries.startDate = datasource.timeEntryWeekStartDate;
                        approvalEntries.action = Action;
                        approvalEntries.source = "M";
                        approvalEntries.comments = this.ManagerComments;
                        approvalEntries.reporteeDisName = datasource.empDisplayName;
                        approvalEntries.approverDisName = UserName;
                        appprovaltimesheet.manageTimeSheetRequest.approvalEntries.Add(approvalEntries);
                    }

                }
                return appprovaltimesheet;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "Timesheeapproval_multidata", "");
                return null;
            }
        }
    }
}
