/*
 * Backs an approver's time history screen: GetTimeHistory fetches the timesheets submitted for
 * approval, returns them for TimeHistoryList and stores a copy grouped by week, employee and
 * project in Historytime. GetHistoryDetails then loads the entries of the single group held in
 * HTimeEntries. Approving or rejecting posts either that one group (ApproveTimeSheet) or every
 * checked group in Historytime (ApproveMultiTimeSheet), using the verb in Action, and reports the
 * outcome through Result or MainResult. Callers must set HTimeEntries, or check items in
 * Historytime, and set Action before calling the matching method.
 */
using System;
using System.Collections.ObjectModel;
using JalveTo.Models;
using JalveTo.Tasks;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Xamarin.Auth;
using Plugin.SecureStorage;
using JalveTo.Models.TimeSheetModel;
using Xamarin.Forms;
using JalveTo.Services;
using System.Net.Http;

namespace JalveTo
{
    public class TimeHistoryVM : BaseViewModel
    {
        /// <summary>
        /// Screen id handed to the image helpers in SetImages and GetBackgroundImage to select this
        /// screen's background.
        /// </summary>
        public const string ScreenID_for_bg = "20";
        ObservableCollection<ApprovalEntry> _ReporteeTimes = new ObservableCollection<ApprovalEntry>();
        ObservableCollection<TimeEntryHistory> _timeHistoryList = new ObservableCollection<TimeEntryHistory>();
        ObservableCollection<TimeEntryDetail> _timeHistorydetails = new ObservableCollection<TimeEntryDetail>();
        /// <summary>
        /// Grouped entries that the selection and multi-approve logic work on; because it is a
        /// plain List, only assigning a new list raises a change notification, not adding items or
        /// toggling their IsChecked.
        /// </summary>
        List<TimeManagementHistory> _historytime = new List<TimeManagementHistory>();
        ObservableCollection<TimeEntry> _ReporteeTimes2 = new ObservableCollection<TimeEntry>();
        bool _isMultiple;
        bool _selectall;
        bool _checkall;
        private ImageSource _userphoto;
        string _errormessage;
        string _NoPendingImage;
        bool _isCountNull;
        bool _isLabelVisible;
        bool _IsListRefreshing;
        private ImageSource _background;
        ApprovalEntry _TimeEntries = new ApprovalEntry();
        TimeManagementHistory _hTimeEntries = new TimeManagementHistory();
        string _result;
        string _mainresult;
        /// <summary>
        /// Starting separator colour, a fully transparent ARGB value; the load methods switch it to
        /// grey only when entries exist.
        /// </summary>
        string _seperatercolor = "#00FFFFFF";
        string _userName;
        string _userId;
        string _action;
        bool _doneview;
        bool _maindoneview;
        bool _selectvisisble;

        private Command _refreshCommand;

        /// <summary>
        /// Like the other bindable properties here, the setter calls OnPropertyChanged only when
        /// the value actually changes, so re-assigning the same value notifies nothing.
        /// </summary>
        public bool IsMultiple
        {
            get { return _isMultiple; }
            set
            {
                if (_isMultiple != value)
                {
                    _isMultiple = value;
                    this.OnPropertyChanged("IsMultiple");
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
                    _selectall = value;
                    this.OnPropertyChanged("SelectAll");
                }
            }
        }

        /// <summary>
        /// Raises the change only when the value differs, but always applies the check logic below,
        /// even when the same value is assigned again.
        /// </summary>
        public bool Checkall
        {
            get { return _checkall; }
            set
            {
                if (_checkall != value)
                {
                    _checkall = value;
                    this.OnPropertyChanged("Checkall");
                }

                if (Checkall)
                {
                    foreach (TimeManagementHistory item in Historytime)
                    {
                        item.IsChecked = true;
                    }
                }
                else
                {
                    // When unchecking, items are cleared only if none or all of them are checked;
                    // with 5 items of which 3 are checked, hc is 3, neither 0 nor 5, so the
                    // partial selection is kept.
                    var hc = Historytime.Where(y => y.IsChecked == true).ToList().Count;
                    if (hc == 0 || hc == Historytime.Count)
                    {
                        foreach (TimeManagementHistory item in Historytime)
                        {
                            item.IsChecked = false;
                        }
                    }
                }
            }

        }


        public ImageSource UserPhoto
        {
            get => _userphoto;
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    this.OnPropertyChanged("UserPhoto");
                }
            }
        }
        public string ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    this.OnPropertyChanged("NoPendingImage");
                }
            }
        }

        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    this.OnPropertyChanged("IsCountNull");
                }
            }
        }

        public bool IsLabelVisible
        {
            get { return _isLabelVisible; }
            set
            {
                if (_isLabelVisible != value)
                {
                    _isLabelVisible = value;
                    this.OnPropertyChanged("IsLabelVisible");
                }
            }
        }

        public bool IsListRefreshing
        {
            get { return _IsListRefreshing; }
            set
            {
                if (_IsListRefreshing != value)
                {
                    _IsListRefreshing = value;
                    this.OnPropertyChanged("IsListRefreshing");
                }
            }
        }

        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {

                    _background = value;
                    this.OnPropertyChanged("Background");
                }
            }
        }

        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    this.OnPropertyChanged("Result");
                }
            }
        }
        public string MainResult
        {
            get { return _mainresult; }
            set
            {
                if (_mainresult != value)
                {
                    _mainresult = value;
                    this.OnPropertyChanged("MainResult");
                }
            }
        }
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    this.OnPropertyChanged("UserName");
                }
            }
        }
        public string UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    this.OnPropertyChanged("UserId");
                }
            }
        }
        public string Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    this.OnPropertyChanged("Action");
                }
            }
        }

        public ObservableCollection<ApprovalEntry> ReporteeTimesList
        {
            get
            {
                return _ReporteeTimes;
            }
            set
            {
                if (_ReporteeTimes != value)
                {
                    _ReporteeTimes = value;
                    this.OnPropertyChanged("ReporteeTimesList");
                }
            }
        }

        public ObservableCollection<TimeEntryHistory> TimeHistoryList
        {
            get
            {
                return _timeHistoryList;
            }
            set
            {
                if (_timeHistoryList != value)
                {
                    _timeHistoryList = value;
                    this.OnPropertyChanged("TimeHistoryList");
                }
            }
        }

        public ObservableCollection<TimeEntryDetail> TimeHistoryDetails
        {
            get
            {
                return _timeHistorydetails;
            }
            set
            {
                if (_timeHistorydetails != value)
                {
                    _timeHistorydetails = value;
                    this.OnPropertyChanged("TimeHistoryDetails");
                }
            }
        }

        public List<TimeManagementHistory> Historytime
        {
            get
            {
                return _historytime;
            }
            set
            {
                if (_historytime != value)
                {
                    _historytime = value;
                    this.OnPropertyChanged("Historytime");
                }
            }
        }

        public ObservableCollection<TimeEntry> ReporteeTimesList2
        {
            get
            {
                return _ReporteeTimes2;
            }
            set
            {
                if (_ReporteeTimes2 != value)
                {
                    _ReporteeTimes2 = value;
                    this.OnPropertyChanged("ReporteeTimesList2");
                }
            }
        }
        public ApprovalEntry TimeEntries
        {
            get
            {
                return _TimeEntries;
            }
            set
            {
                if (_TimeEntries != value)
                {
                    _TimeEntries = value;
                    this.OnPropertyChanged("TimeEntries");
                }
            }
        }

        public TimeManagementHistory HTimeEntries
        {
            get
            {
                return _hTimeEntries;
            }
            set
            {
                if (_hTimeEntries != value)
                {
                    _hTimeEntries = value;
                    this.OnPropertyChanged("HTimeEntries");
                }
            }
        }
        public string Seperatercolor
        {
            get { return _seperatercolor; }
            set
            {
                if (_seperatercolor != value)
                {
                    _seperatercolor = value;
                    this.OnPropertyChanged("Seperatercolor");
                }
            }
        }
        public bool Doneview
        {
            get { return _doneview; }
            set
            {
                if (_doneview != value)
                {
                    _doneview = value;
                    this.OnPropertyChanged("Doneview");
                }
            }
        }
        public bool MainDoneview
        {
            get { return _maindoneview; }
            set
            {
                if (_maindoneview != value)
                {
                    _maindoneview = value;
                    this.OnPropertyChanged("MainDoneview");
                }
            }
        }

        public bool SelectVisisble
        {
            get { return _selectvisisble; }
            set
            {
                if (_selectvisisble != value)
                {
                    _selectvisisble = value;
                    this.OnPropertyChanged("SelectVisisble");
                }
            }
        }
        /// <summary>
        /// Exposes the command created in the constructor; running it calls RefresingList.
        /// </summary>
        public Command RefreshList
        {
            get {

                return _refreshCommand;
            }
        }

        public TimeHistoryVM()
        {

            // SetImages is async void, so it returns at its first await and the constructor
            // carries on while the background image is still loading.
            SetImages();

            this.UserPhoto = User.Image;
            this.UserName = User.Name;
            this.UserId = User.Id;
            this.NoPendingImage = CommonSettings.NoPendingRegImage;
            _refreshCommand = new Command(RefresingList);
            // NoInternet is captured once here; RefresingList and InitialiseViewModel read it
            // later to decide IsCountNull, and both branches start with the same separator colour.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                this.NoInternet = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                this.NoInternet = false;
                Seperatercolor = "#00FFFFFF";
            }
            
            
      
        }

        /// <summary>
        /// Pull-to-refresh handler: reloads with pullrefresh set, then clears IsListRefreshing once
        /// the load has finished.
        /// </summary>
        private async void RefresingList()
        {
            TimeHistoryList = await GetTimeHistory(true);


            IsListRefreshing = false;
            // An empty list sets IsCountNull only while online; offline with nothing loaded falls
            // into the else branch, so IsCountNull is false and the separator turns grey.
            if (TimeHistoryList.Count < 1 && !NoInternet)
            {
                IsCountNull = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                IsCountNull = false;
                Seperatercolor = "#808080";
            }
        }

        /// <summary>
        /// Returns the ungrouped entries and, as a side effect, replaces Historytime with the
        /// grouped copy; a failed or empty response, or any exception, yields an empty collection
        /// and leaves Historytime unchanged.
        /// </summary>
        public async Task<ObservableCollection<TimeEntryHistory>> GetTimeHistory(bool pullrefresh = false)
        {
            // Selection stays hidden until a load succeeds; a pull refresh does not raise
            // OperationInProgress, though the finally block still clears it.
            SelectVisisble = false;
            //approve time context
            if (!pullrefresh)
                OperationInProgress = true;
            
            try
            {
                string apiCall = Config.GetTimeHistoryUrl;
                // Queries the entries awaiting approval for the current user as manager, in
                // approver mode.
                string Param = "?managerId=" + Config.UserId + "&timeEnrtyStatus=SubmittedforApproval" + "&Usermode=userMode" + "&UsermodeValue=approver";
                var message = new StringBuilder();
                // The message builder is handed to GetAsync and its text becomes ErrorMessage when
                // no usable response comes back.
                TimeSheetHistory WatcherTimeSheetHistory = await ServiceProvider.GetHttpService().GetAsync<TimeSheetHistory>(Param, apiCall, message, true, true);
                // Proceeds only when the response and both nested levels down to the entry list
                // are non-null.
                if (WatcherTimeSheetHistory != null && WatcherTimeSheetHistory.GetType() == typeof(TimeSheetHistory) && WatcherTimeSheetHistory.timeEntryHistoryResponse != null && WatcherTimeSheetHistory.timeEntryHistoryResponse.timeEntryHistory != null)
                {
                    // This collection keeps the server's order and is what gets returned for
                    // TimeHistoryList; only the grouped copy is sorted.
                    ObservableCollection<TimeEntryHistory> reason = new ObservableCollection<TimeEntryHistory>(WatcherTimeSheetHistory?.timeEntryHistoryResponse.timeEntryHistory);
                    List<TimeEntryHistory> supervisors = new List<TimeEntryHistory>();
                    // Sorting ascending by week start before grouping makes the groups, and the
                    // entries inside each group, come out in week order.
                    supervisors = reason.OrderBy(x => x.timeEntryWeekStartDate).ToList();

                    // One group per distinct week start, employee id, display name and project;
                    // three entries for the same person, week and project plus one for another
                    // project give two groups.
                    var groupN = from r in supervisors
                                 group r by new { w = r.timeEntryWeekStartDate, eid = r.empId, en = r.empdDisplayName, pj = r.projectId } into gp
                                 select new
                                 {
                                     weekstartdate = gp.Key.w,
                                     p = gp.ToList(),
                                     empid = gp.Key.eid,
                                     empname = gp.Key.en,
                                     projid = gp.Key.pj
                                 };

                    List<TimeManagementHistory> groupedStrings = groupN.Select((item) => new TimeManagementHistory
                    {
                        timeEntryWeekStartDate = item.weekstartdate,
                        empId = item.empid,
                        projectId = item.projid,
                        empdDisplayName= item.empname,
                        timeEntryHistory = item.p
                    })

                                 .ToList();
                    // The groups are reordered descending by weekvalue before replacing
                    // Historytime, and selection is enabled only after that list is in place.
                    this.Historytime = groupedStrings.OrderByDescending(x => x.weekvalue).ToList();
                    SelectVisisble = true;
                    return reason;
                }
                else
                {
                    SelectVisisble = false;
                    this.ErrorMessage = message.ToString();
                }
            }

            catch (Exception )
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            // Failure paths reach here after the finally block, so callers always get a collection
            // and can read Count without a null check.
            return new ObservableCollection<TimeEntryHistory>();
        }

        
        /// <summary>
        /// Loads the entries of the group in HTimeEntries, so HTimeEntries must be set before this
        /// is called; failures and exceptions yield an empty collection.
        /// </summary>
        public async Task<ObservableCollection<TimeEntryDetail>> GetHistoryDetails()
        {
            try
            {
                OperationInProgress = true;
                string apiCall = Config.GetTimeHistoryUrl;
                // Builds the query from the selected group's employee, week start and project; a
                // null empId contributes an empty string.
                string Param = "?empId=" + HTimeEntries.empId?.ToString() + "&timeEntryWeekStartDate=" + HTimeEntries.timeEntryWeekStartDate + "&projectId=" + HTimeEntries.projectId + "&Usermode=userMode" + "&UsermodeValue=approver";
                var message = new StringBuilder();
                TimeHistoryDetails WatcherTimeSheetHistory = await ServiceProvider.GetHttpService().GetAsync<TimeHistoryDetails>(Param, apiCall, message, true, true);
                if (WatcherTimeSheetHistory != null && WatcherTimeSheetHistory.GetType() == typeof(TimeHistoryDetails) && WatcherTimeSheetHistory.timeEntryDeatilsResponse != null && WatcherTimeSheetHistory.timeEntryDeatilsResponse.timeEntryDetails != null)
                {
                    // Keeps only entries whose status is exactly "Submitted for Approval"; of 5
                    // entries with 2 already approved, 3 remain.
                    ObservableCollection<TimeEntryDetail> reason = new ObservableCollection<TimeEntryDetail>(WatcherTimeSheetHistory?.timeEntryDeatilsResponse.timeEntryDetails).Where(x =>
                         x.timeEntryStatus == "Submitted for Approval"
                         ).ToObservableCollection();
                    // Entries with a null or empty comment get IsComments set to false; the others
                    // are left as the server sent them.
                    var ghg = reason.Where(s => string.IsNullOrEmpty(s.timeEntryComments)).ToList();
                    ghg.ForEach(i => i.IsComments = false);
                    return reason;
                }
                else
                {
                    SelectVisisble = false;
                    this.ErrorMessage = message.ToString();
                }
            }
           
                
            catch (Exception )
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<TimeEntryDetail>();
        }


        /// <summary>
        /// First load for the screen: shows OperationInProgress while fetching, then sets the
        /// empty-state flag and separator colour the same way RefresingList does.
        /// </summary>
        public async void InitialiseViewModel()
        {
            TimeHistoryList = await GetTimeHistory();
            if (TimeHistoryList.Count < 1 && !NoInternet)
            {
                IsCountNull = true;
                Seperatercolor = "#00FFFFFF";
            }
            else
            {
                IsCountNull = false;
                Seperatercolor = "#808080";
            }
            // IsLabelVisible is true from 25 entries up: 30 entries shows the label, 24 hides it.
            if (TimeHistoryList.Count >= 25)
            {
                IsLabelVisible = true;
            }
            else
            {
                IsLabelVisible = false;
            }
        }


        /// <summary>
        /// async void, so callers cannot await it; TimeHistoryDetails is replaced only after
        /// GetHistoryDetails completes.
        /// </summary>
        public async void IntialiseHistorydetails()
        {
            TimeHistoryDetails = await GetHistoryDetails();
        }


        /// <summary>
        /// Approves or rejects every checked group in Historytime in one request and stores the
        /// outcome text in MainResult, the bulk counterpart of ApproveTimeSheet's Result.
        /// </summary>
        public async Task<string> ApproveMultiTimeSheet()
        {
            App.WFHIsSubmit = false;
            SelectVisisble = false;
            OperationInProgress = true;
            string apiCall = Config.ApproveTime;
            var message = new StringBuilder();
            // The body comes from SetMultiTimeSheetData, so only groups whose IsChecked is true
            // are sent.
            ManageTimeResponse ManageTimeResponse = await ServiceProvider.GetHttpService().PostAsync<ManageTimeResponse>(HttpMethod.Post, Tasks.Common.Serialise(SetMultiTimeSheetData()), apiCall, message, true, true);
            if (ManageTimeResponse != null && ManageTimeResponse.GetType() == typeof(ManageTimeResponse) && ManageTimeResponse.manageTimeSheetResponse.status == "Success")
            {
                MainDoneview = true;
                OperationInProgress = false;


                // A message containing "Submitted Successfully" is replaced by friendly text
                // chosen by Action ("APR" approved, "REJ" rejected); any other message or Action
                // returns the server's message unchanged.
                if (ManageTimeResponse.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "APR")
                {
                    return MainResult = "Time Sheet Approved Successfully";
                }
                else if (ManageTimeResponse.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "REJ")
                {
                    return MainResult = "Time Sheet Rejected Successfully";
                }
                else
                {
                    return MainResult = ManageTimeResponse.manageTimeSheetResponse.message;
                }
            }
            else
            {
                this.ErrorMessage = message.ToString();
                OperationInProgress = false;
                MainDoneview = true;

                // On failure any Action other than "APR" produces the reject failure text.
                if (Action == "APR")
                {


                    return MainResult = "Approve failed, Please try again later";
                }
                else
                {

                    return MainResult = "Reject failed, Please try again later";
                }
            }
        }



        /// <summary>
        /// Builds a request holding one approval entry for the group in HTimeEntries, using Action
        /// as the verb; if building it throws, null is returned instead.
        /// </summary>
        public TimeSheetApproval_Request SetTimeSheetData()
        {
            try
            {
                TimeSheetApproval_Request ObjSubmitTime = new TimeSheetApproval_Request
                {
                    manageTimeSheetRequest = new ManageTimeSheetRequest
                    {
                        approvalEntries = new List<ApprovalEntries>()
                    }
                };
                ApprovalEntries ObjTime = new ApprovalEntries();
                // empId is converted without a null check here, unlike in GetHistoryDetails, so a
                // null empId makes this method return null through the catch.
                ObjTime.reporteeId = HTimeEntries.empId.ToString();
                ObjTime.approverId = Config.UserId;
                ObjTime.projectId = HTimeEntries.projectId;
                ObjTime.startDate = HTimeEntries.timeEntryWeekStartDate;
                ObjTime.action = Action;
                ObjTime.source = "M";
                ObjSubmitTime.manageTimeSheetRequest.approvalEntries.Add(ObjTime);

                return ObjSubmitTime;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Approves or rejects the single group in HTimeEntries and stores the outcome in Result,
        /// showing Doneview on both success and failure.
        /// </summary>
        public async Task<string> ApproveTimeSheet()
        {
            App.WFHIsSubmit = false;
            OperationInProgress = true;
            SelectVisisble = true;
            string apiCall = Config.ApproveTime;
            var message = new StringBuilder();
            ManageTimeResponse ManageTimeResponse = await ServiceProvider.GetHttpService().PostAsync<ManageTimeResponse>(HttpMethod.Post, Tasks.Common.Serialise(SetTimeSheetData()), apiCall, message, true, true);
            if (ManageTimeResponse != null && ManageTimeResponse.GetType() == typeof(ManageTimeResponse) && ManageTimeResponse.manageTimeSheetResponse.status == "Success")
            {
                Doneview = true;
                OperationInProgress = false;


                if (ManageTimeResponse.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "APR")
                {
                    // App.TimeSubmit is set on every success branch, whatever the message, and
                    // never on failure.
                    App.TimeSubmit = true;

                    return Result = "Time Sheet Approved Successfully";
                }
                else if (ManageTimeResponse.manageTimeSheetResponse.message.Contains("Submitted Successfully") && Action == "REJ")
                {
                    App.TimeSubmit = true;

                    return Result = "Time Sheet Rejected Successfully";
                }
                else
                {
                    App.TimeSubmit = true;

                    return Result = ManageTimeResponse.manageTimeSheetResponse.message;
                }
            }
            else
            {
                this.ErrorMessage = message.ToString();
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
        }



        /// <summary>
        /// Starts GetModulesTask.SyncPendingTickets(true) without awaiting it.
        /// </summary>
        private async Task SyncPendingTicketFromServer()
        {
            GetModulesTask.SyncPendingTickets(true);
        }

        /// <summary>
        /// Builds one request holding an approval entry for each checked group in Historytime; if
        /// building it throws, null is returned instead.
        /// </summary>
        public TimeSheetApproval_Request SetMultiTimeSheetData()
        {
            try
            {
                TimeSheetApproval_Request ObjSubmitTime = new TimeSheetApproval_Request();
                ObjSubmitTime.manageTimeSheetRequest = new ManageTimeSheetRequest
                {
                    approvalEntries = new List<ApprovalEntries>()
                };

                foreach (var item in Historytime)
                {

                    ApprovalEntries ObjTime = new ApprovalEntries();
                    // Only checked groups are added: with 4 groups of which 2 are checked, the
                    // request holds 2 entries, and with none checked it holds an empty list rather
                    // than null.
                    if (item.IsChecked == true)
                    {
                        ObjTime.reporteeId = item.empId.ToString();
                        ObjTime.approverId = Config.UserId;
                        ObjTime.projectId = item.projectId;
                        ObjTime.startDate = item.timeEntryWeekStartDate;
                        ObjTime.action = Action;
                        ObjTime.source = "M";
                        ObjSubmitTime.manageTimeSheetRequest.approvalEntries.Add(ObjTime);

                    }

                }

                return ObjSubmitTime;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the screen background in two steps, and any exception leaves whatever Background
        /// already holds.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string file = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
               
                // A locally stored image is applied only while Background is still unset, giving
                // the screen an image before the fetch below finishes.
                if (file != "" && file != null && Background == null)
                {
                    Background = ImageSource.FromFile(file);
                }
              
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                // The image from GetBackgroundImage always replaces the local one when a non-empty
                // path comes back, so the later result wins.
                string file1 = await GetBackgroundImage(ScreenID_for_bg);
                if (file1 != "" && file1 != null)
                {
                    Background = ImageSource.FromFile(file1);
                    
                }
                
            }
            catch (Exception )
            {
            }
        }


        /// <summary>
        /// Asks GetImageTask for this screen's background using the app id, version and the value
        /// stored for the screen; on an exception it logs the error and falls back to
        /// App.BgAppReport().
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // The value stored under the screen id in secure storage is passed along, or an
                // empty string when no such key exists.
                var md5 = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, md5, "320X");
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("Timesheet_GetBackgroundImage", e.Message, "", "", "TimesheetHistoryVM", "");
                return App.BgAppReport();
            }
        }


    }
}
