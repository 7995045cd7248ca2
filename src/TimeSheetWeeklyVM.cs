/*
 * Builds the weekly entry rows from the summary view model it is given, checks them, copies a
 * previous week onto them and posts them. The shared TimeSheetPageVM supplies StartWeek, the
 * entries, the allocations and the entry types. LoadWeek spreads entries over seven per-day
 * collections through NewRow. SaveTimeSheet flattens those collections back into post entries and
 * sends them through the shared PostTimeEntries, which reloads the summary week on success.
 * Validation writes its findings into public fields that are not reset anywhere in this class, so
 * they build up across calls, one call per day.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using JalveTo.Models;
using JalveTo.Models.TimeSheetModel;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Post = JalveTo.Models.TimeSheetPost;

namespace JalveTo
{
    /// <summary>
    /// View model of the weekly entry page (Views/TimeSheet/TimeSheetWeekly): the week's rows a
    /// day, built from the summary page's entries, their validation, the copy of the previous
    /// week and the save of the whole week.
    /// </summary>
    public class TimeSheetWeeklyVM : BaseViewModel
    {
        /// <summary>
        /// The shared summary model. Its StartWeek anchors every date here, and its full history,
        /// allocations and entry types are read each time rows are built.
        /// </summary>
        readonly TimeSheetPageVM _pageVM;
        /// <summary>
        /// A counter that only grows, so every row NewRow builds gets an id unique within this
        /// instance, even across reloads. For example, a first load of seven blank days gives ids 1
        /// to 7, and a reload starts at 8. BindProjectID finds rows by this id.
        /// </summary>
        int _rowid;

        /// <summary>
        /// Seven per-day collections, Monday first. The order must match Days, because LoadWeek
        /// gives the collection at position i the date StartWeek plus i days.
        /// </summary>
        public ObservableCollection<TimeEntry> TimeSheetMondaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetTusedaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetWendsdaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetThursdaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetFridaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetSaturdaySubItems { get; set; } = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetSundaySubItems { get; set; } = new ObservableCollection<TimeEntry>();

        /// <summary>
        /// The rows the page's list shows: those its handlers edit, the Friday rows.
        /// </summary>
        public ObservableCollection<TimeEntry> timesheetWeeklyDataList => TimeSheetFridaySubItems;

        /// <summary>
        /// The previous week's entries as fetched and filtered. It stays set after copying and is
        /// null when the response carried no entry list.
        /// </summary>
        public List<TimeEntry> PrvweekItems { get; set; }
        /// <summary>
        /// Comma-joined day names that Validation found duplicates on, for example "Monday" after
        /// the first hit and "Monday,Wednesday" after the second.
        /// </summary>
        public string duplicateValidateWeeks { get; set; } = string.Empty;
        /// <summary>
        /// Starts true and is only ever set to false, by Validation.
        /// </summary>
        public bool isTimeOverlapping { get; set; } = true;
        public bool isEndTimeSmall { get; set; }

        double _mHightRequest, _tHightRequest, _wHightRequest, _thHightRequest, _fHightRequest, _sHightRequest, _suHightRequest;
        /// <summary>
        /// Each of these setters raises PropertyChanged only when the value really changes, so
        /// writing an equal value does not refresh bindings.
        /// </summary>
        public double MHightRequest { get { return _mHightRequest; } set { if (_mHightRequest != value) { _mHightRequest = value; OnPropertyChanged("MHightRequest"); } } }
        public double THightRequest { get { return _tHightRequest; } set { if (_tHightRequest != value) { _tHightRequest = value; OnPropertyChanged("THightRequest"); } } }
        public double WHightRequest { get { return _wHightRequest; } set { if (_wHightRequest != value) { _wHightRequest = value; OnPropertyChanged("WHightRequest"); } } }
        public double ThHightRequest { get { return _thHightRequest; } set { if (_thHightRequest != value) { _thHightRequest = value; OnPropertyChanged("ThHightRequest"); } } }
        public double FHightRequest { get { return _fHightRequest; } set { if (_fHightRequest != value) { _fHightRequest = value; OnPropertyChanged("FHightRequest"); } } }
        public double SHightRequest { get { return _sHightRequest; } set { if (_sHightRequest != value) { _sHightRequest = value; OnPropertyChanged("SHightRequest"); } } }
        public double SuHightRequest { get { return _suHightRequest; } set { if (_suHightRequest != value) { _suHightRequest = value; OnPropertyChanged("SuHightRequest"); } } }

        /// <summary>
        /// _mainViewVisible starts true; every other flag starts false.
        /// </summary>
        bool _mainViewVisible = true, _isEnableMainPopup, _isActiveIndicater, _isRunning, _isResubmit, _isEnableCommentPopup, _isEnableInfoPopup, _isEnableGlobalInfoPopup, _isNoDataPopup, _reloadDataIndicator;
        public bool MainViewVisible { get { return _mainViewVisible; } set { if (_mainViewVisible != value) { _mainViewVisible = value; OnPropertyChanged("MainViewVisible"); } } }
        public bool IsEnableMainPopup { get { return _isEnableMainPopup; } set { if (_isEnableMainPopup != value) { _isEnableMainPopup = value; OnPropertyChanged("IsEnableMainPopup"); } } }
        public bool IsActiveIndicater { get { return _isActiveIndicater; } set { if (_isActiveIndicater != value) { _isActiveIndicater = value; OnPropertyChanged("IsActiveIndicater"); } } }
        public bool IsRunning { get { return _isRunning; } set { if (_isRunning != value) { _isRunning = value; OnPropertyChanged("IsRunning"); } } }
        public bool IsResubmit { get { return _isResubmit; } set { if (_isResubmit != value) { _isResubmit = value; OnPropertyChanged("IsResubmit"); } } }
        public bool IsEnableCommentPopup { get { return _isEnableCommentPopup; } set { if (_isEnableCommentPopup != value) { _isEnableCommentPopup = value; OnPropertyChanged("IsEnableCommentPopup"); } } }
        public bool IsEnableInfoPopup { get { return _isEnableInfoPopup; } set { if (_isEnableInfoPopup != value) { _isEnableInfoPopup = value; OnPropertyChanged("IsEnableInfoPopup"); } } }
        public bool IsEnableGlobalInfoPopup { get { return _isEnableGlobalInfoPopup; } set { if (_isEnableGlobalInfoPopup != value) { _isEnableGlobalInfoPopup = value; OnPropertyChanged("IsEnableGlobalInfoPopup"); } } }
        public bool IsNoDataPopup { get { return _isNoDataPopup; } set { if (_isNoDataPopup != value) { _isNoDataPopup = value; OnPropertyChanged("IsNoDataPopup"); } } }
        public bool ReloadDataIndicator { get { return _reloadDataIndicator; } set { if (_reloadDataIndicator != value) { _reloadDataIndicator = value; OnPropertyChanged("ReloadDataIndicator"); } } }
        /// <summary>
        /// A plain auto-property with no notification, so a change made after the page has bound it
        /// is not seen by the view.
        /// </summary>
        public bool IsPullToRefresh { get; set; } = true;
        public ICommand ReloadData { get; }

        string _commentsText;
        public string CommentsText { get { return _commentsText; } set { if (_commentsText != value) { _commentsText = value; OnPropertyChanged("CommentsText"); } } }
        ObservableCollection<TimeEntry> _approvalDetails = new ObservableCollection<TimeEntry>(), _timesheetGIPopDetails = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> ApprovalDetails { get { return _approvalDetails; } set { if (_approvalDetails != value) { _approvalDetails = value; OnPropertyChanged("ApprovalDetails"); } } }
        public ObservableCollection<TimeEntry> TimesheetGIPopDetails { get { return _timesheetGIPopDetails; } set { if (_timesheetGIPopDetails != value) { _timesheetGIPopDetails = value; OnPropertyChanged("TimesheetGIPopDetails"); } } }

        public TimeSheetWeeklyVM(TimeSheetPageVM pageVM)
        {
            _pageVM = pageVM;
            // A reload rebuilds the rows from the summary's entries, discarding unsaved edits and
            // any copied previous week, and then clears ReloadDataIndicator.
            ReloadData = new Command(() => { LoadWeek(_pageVM.TimeSheetFullHistory); ReloadDataIndicator = false; });
            // The rows are built at once. If the summary model has not loaded the week yet, every
            // day gets only the blank default row.
            LoadWeek(_pageVM.TimeSheetFullHistory);
        }

        /// <summary>
        /// A new array is built on each read. Index i here is the collection that gets the date
        /// StartWeek plus i days.
        /// </summary>
        IEnumerable<ObservableCollection<TimeEntry>> Days => new[] { TimeSheetMondaySubItems, TimeSheetTusedaySubItems, TimeSheetWendsdaySubItems, TimeSheetThursdaySubItems, TimeSheetFridaySubItems, TimeSheetSaturdaySubItems, TimeSheetSundaySubItems };

        /// <summary>
        /// Puts each entry on its weekday's rows; a day with no entry gets one blank row of 9:00 to
        /// 18:00.
        /// </summary>
        void LoadWeek(IEnumerable<TimeEntry> entries)
        {
            // Advanced once per collection, so with StartWeek on a Monday the fifth collection,
            // Friday, gets StartWeek plus 4 days.
            int i = 0;
            foreach (var day in Days)
            {
                var date = _pageVM.StartWeek.AddDays(i++).ToString("yyyy-MM-dd");
                // Cleared first, so a reload or a copied week replaces the day's rows instead of
                // adding to them.
                day.Clear();
                // Matching is by the "yyyy-MM-dd" string. Entries therefore need timeEntryDate in
                // that form, which the summary fills in from StartDate. Entries without a project
                // are left out.
                foreach (var entry in entries.Where(x => x.timeEntryDate == date && !string.IsNullOrEmpty(x.projectId)))
                    day.Add(NewRow(entry, date));
                // The blank row has no project and an empty status, so NewRow makes it editable
                // with its project picker off, and SaveTimeSheet skips it until a project is
                // bound.
                if (!day.Any())
                    day.Add(NewRow(new TimeEntry { startTime = "09:00", endTime = "18:00", totalHours = 9, timeEntryStatus = string.Empty }, date));
            }
        }

        TimeEntry NewRow(TimeEntry p, string date)
        {
            // A failed or null parse leaves TimeSpan.Zero, so a missing or malformed time becomes
            // 00:00.
            TimeSpan start, end;
            TimeSpan.TryParse(p.startTime, out start);
            TimeSpan.TryParse(p.endTime, out end);
            var allocation = _pageVM.AllocationDetails.FirstOrDefault(x => x.projectId == p.projectId);
            // RowId takes the value of the assignment _rowid += 1, which is the incremented count.
            // Category keeps only valid types of project type G or O, the same filter
            // BindProjectID uses. TaskList comes from the allocation with the same projectId, and
            // falls back to the default task list when there is no such allocation or it has no
            // tasks. IsEditable follows the same status rule as the summary's SaveTimeSheet: no
            // status, Saved or Rejected.
            return new TimeEntry
            {
                RowId = _rowid += 1,
                timeEntryDate = date,
                Day = Convert.ToDateTime(date).DayOfWeek.ToString(),
                projectId = p.projectId,
                totalHours = p.totalHours,
                TotalWorkduration = p.totalHours,
                StartTime = start,
                EndTime = end,
                isBillable = p.isBillable,
                SelectedCategory = p.timeEntryType,
                Category = _pageVM.ProjectCategorys.Where(s => (s.projectType == "G" || s.projectType == "O") && s.isValid == 1).Select(s => s.typeDescription).ToList(),
                task = p.task,
                taskDesc = p.taskDesc,
                SelectedTask = p.taskDesc,
                TaskList = allocation?.taskLists?.tasks?.Select(x => x.taskDesc).ToList() ?? Config.GetDefaultTask(),
                timeEntryStatus = p.timeEntryStatus,
                IsEditable = string.IsNullOrEmpty(p.timeEntryStatus) || p.timeEntryStatus == "Saved" || p.timeEntryStatus == "Rejected",
                IsEditablePicker = !string.IsNullOrEmpty(p.projectId),
                comments = p.comments,
                approverId = p.approverId,
                approverName = p.approverName,
                CommentsImg = string.IsNullOrEmpty(p.comments) ? Config.GetCommentImageName : Config.GetSelectedCommentImageName
            };
        }

        /// <summary>
        /// Writes the project picked on the search page onto the row: its project, the entry
        /// types, its task list (the default task when it has none) and whether it is billable.
        /// </summary>
        public void BindProjectID(int rowId, TimeSheetPageVM pageVM, ObservableCollection<TimeEntry> items, AllocationDetail project)
        {
            // Returns without change when no row has that id or no project was picked.
            var row = items.FirstOrDefault(x => x.RowId == rowId);
            if (row == null || project == null)
                return;
            int index = items.IndexOf(row);
            row.projectId = project.projectId;
            row.Category = pageVM.ProjectCategorys.Where(s => (s.projectType == "G" || s.projectType == "O") && s.isValid == 1).Select(s => s.typeDescription).ToList();
            // Empty task descriptions are dropped. A project whose task list exists but holds no
            // tasks gets an empty list, not the default one.
            row.TaskList = project.taskLists?.tasks?.Where(x => !string.IsNullOrEmpty(x.taskDesc)).Select(x => x.taskDesc).ToList() ?? Config.GetDefaultTask();
            // The row restarts on the first default task with task id "0", so a task picked for
            // the previous project does not carry over.
            row.SelectedTask = row.taskDesc = Config.GetDefaultTask()[0];
            row.task = "0";
            row.isBillable = project.isBillable;
            row.IsEditablePicker = true;
            row.isTaskListChange = true;
            // Removing and reinserting the same object at its index makes the collection raise
            // remove and add notifications, so a bound list redraws that row.
            items.RemoveAt(index);
            items.Insert(index, row);
            // Clears the shared selection once it has been written onto the row.
            App.timeSheetSelectedProjectID = string.Empty;
        }

        /// <summary>
        /// Checks one day's rows. Two rows alike in project, type, times and billability make the
        /// day a duplicate: it is named in duplicateValidateWeeks and false is returned. Rows whose
        /// times cross clear isTimeOverlapping; a row ending before it starts also sets
        /// isEndTimeSmall.
        /// </summary>
        public bool Validation(ObservableCollection<TimeEntry> items, string day)
        {
            // Rows without a project are ignored, so blank rows never count as duplicates or
            // overlaps.
            var rows = items.Where(x => !string.IsNullOrEmpty(x.projectId)).ToList();
            // The anonymous-type key compares all five members by value, and a group with a second
            // member is a duplicate. For example, two rows on the same project and type, both
            // 09:00 to 18:00 with equal IsBillableTM, match even when their tasks or comments
            // differ.
            if (rows.GroupBy(x => new { x.projectId, x.SelectedCategory, x.StartTime, x.EndTime, x.IsBillableTM }).Any(x => x.Skip(1).Any()))
            {
                // A day with a duplicate returns here, so its time checks are not run.
                duplicateValidateWeeks = string.IsNullOrEmpty(duplicateValidateWeeks) ? day : duplicateValidateWeeks + "," + day;
                return false;
            }
            foreach (var row in rows)
            {
                // An end at or before the start is flagged unless the end is 00:00. For example,
                // 18:00 to 09:00 is flagged, but 22:00 to 00:00 is not. An end that failed to
                // parse also reads as 00:00 and is exempt.
                if (row.EndTime <= row.StartTime && !(row.EndTime.Hours == 0 && row.EndTime.Minutes < 1))
                {
                    isEndTimeSmall = true;
                    isTimeOverlapping = false;
                }
                // Two spans overlap when each starts before the other ends. The comparisons are
                // strict, so 09:00 to 12:00 and 12:00 to 18:00 do not overlap.
                if (rows.Any(x => x != row && x.StartTime < row.EndTime && x.EndTime > row.StartTime))
                    isTimeOverlapping = false;
            }
            // True even when a time check failed; callers read isTimeOverlapping and
            // isEndTimeSmall separately.
            return true;
        }

        /// <summary>
        /// Loads the entries of the week starting weekStart and puts each on the same weekday of
        /// this week; with none, the no-data popup is shown.
        /// </summary>
        public async Task PrevWeekDataLoading(DateTime weekStart)
        {
            // The finally block clears the flag on the no-data return too, and also when the fetch
            // throws; the exception still reaches the caller.
            OperationInProgress = true;
            try
            {
                var query = "?empId=" + Config.UserId + "&timeEntryWeek=" + weekStart.ToString("yyyy-MM-dd");
                var result = await ServiceProvider.GetHttpService().GetAsync<TimeEntryDetailsResponse>(query, Config.GetPrevWeekDataUrl, new StringBuilder());
                // Entries without a StartDate or a project are dropped, since the copy below needs
                // the date.
                PrvweekItems = result?.timeEntryDetails?.timeEntry?.Where(x => x.StartDate != null && !string.IsNullOrEmpty(x.projectId)).ToList();
                if (PrvweekItems == null || !PrvweekItems.Any())
                {
                    IsNoDataPopup = true;
                    return;
                }
                // Each copied entry moves seven days forward from its StartDate. LoadWeek always
                // fills the summary's StartWeek, so unless weekStart is the week before it, every
                // shifted date misses and each day gets a blank row. No status is copied, so the
                // copied rows are editable.
                LoadWeek(PrvweekItems.Select(x => new TimeEntry
                {
                    timeEntryDate = x.StartDate.Value.AddDays(7).ToString("yyyy-MM-dd"),
                    projectId = x.projectId,
                    totalHours = x.totalHours,
                    startTime = x.startTime,
                    endTime = x.endTime,
                    isBillable = x.isBillable,
                    timeEntryType = x.timeEntryType,
                    task = x.task,
                    taskDesc = x.taskDesc,
                    comments = x.comments
                }).ToList());
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts the week's editable rows that name a project as Saved. Returns "Success", "No
        /// records found" or the server's message.
        /// </summary>
        public async Task<string> SaveTimeSheet()
        {
            // Takes rows from all seven days and skips blank rows, rows that are not editable and
            // rows with zero or negative hours.
            var rows = Days.SelectMany(x => x).Where(x => x.IsEditable && !string.IsNullOrEmpty(x.projectId) && x.TotalWorkduration > 0).ToList();
            if (!rows.Any())
                return "No records found";
            // Hours come from TotalWorkduration and the type from SelectedCategory.
            // TimeSpan.ToString gives "hh:mm:ss", so 09:00 is sent as "09:00:00". These rows are
            // not rebuilt after a successful post; only the summary week is reloaded.
            return await _pageVM.PostTimeEntries(rows.Select(x => new Post.TimeEntry
                    {
                        employeeId = Config.UserId,
                        timeEntryWeek = _pageVM.StartWeek.ToString("yyyy-MM-dd"),
                        timeEntryDate = x.timeEntryDate,
                        totalHours = x.TotalWorkduration,
                        projectId = x.projectId,
                        timeEntryType = x.SelectedCategory,
                        submissionStatus = "Saved",
                        timeEntrySource = "M",
                        isBillable = x.isBillable,
                        startTime = x.StartTime.ToString(),
                        endTime = x.EndTime.ToString(),
                        comments = x.comments,
                        task = x.task
                    }).ToList());
        }
    }
}
