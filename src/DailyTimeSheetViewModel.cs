/*
 * Backs the editing of one day's time entries in Xamarin.Forms, using that day's items and the
 * week-level TimeSheetPageVM, which supplies project categories, allocations and the summary
 * lists. The constructor makes sure allocations are loaded before it turns each entry into an
 * editable row in UICollection. If there is nothing to show, it seeds a single 9:00–18:00 row
 * instead. While the user edits, DurationCalculation, BindProjectID, AddMoreRows and RemoveRows
 * change rows in place, often by removing and reinserting a row at the same index so bound views
 * refresh. Validation checks the rows for duplicates and time overlaps, and UpdatingSummaryPageVM
 * writes them back into the parent's TimeSheetItems and TimeSheetFullHistory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using Xamarin.Forms;
using static JalveTo.ExtensionObservableMethods;

namespace JalveTo
{
    public class DailyTimeSheetViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by the constructor: it becomes true when some row is locked and every row
        /// carries an approverId, and stays false otherwise.
        /// </summary>
        bool isInfo;
        public bool IsInfo { get { return isInfo; } set { if (isInfo != value) { isInfo = value; OnPropertyChanged("IsInfo"); } } }
        bool isEnableInfoPopup;
        public bool IsEnableInfoPopup { get { return isEnableInfoPopup; } set { if (value != isEnableInfoPopup) { isEnableInfoPopup = value; OnPropertyChanged("IsEnableInfoPopup"); } } }
        ObservableCollection<TimeEntry> approvalDetails = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> ApprovalDetails { get { return approvalDetails; } set { if (approvalDetails != value) { approvalDetails = value; OnPropertyChanged("ApprovalDetails"); } } }
        /// <summary>
        /// The day's original entries. UpdatingSummaryPageVM reads the date of the first of them to
        /// find and replace this day's records in the parent lists.
        /// </summary>
        List<TimeEntry> _daywiseItems = new List<TimeEntry>();
        /// <summary>
        /// Counter used by the constructor's mapping: each mapped entry takes `_rowid += 1`, so
        /// rows get RowId 1, 2, 3 in input order. DurationCalculation and BindProjectID find rows
        /// by this id.
        /// </summary>
        public int _rowid = 0;
        /// <summary>
        /// The week-level view model that supplies ProjectCategorys, AllocationDetails and
        /// StartWeek and receives the summary updates. Most methods dereference it without a null
        /// check.
        /// </summary>
        TimeSheetPageVM _previousViewModel;
        List<string> _pickerValue { get; set; }
        /// <summary>
        /// Starts true; the constructor and RemoveRows recompute it from whether any row is still
        /// editable.
        /// </summary>
        bool _addButton = true;
        /// <summary>
        /// Written by BindTaskListPickerValue and read by the constructor's object initializer. It
        /// is set to 0 only in the branch that returns the default task list; otherwise it keeps
        /// whatever value it held before.
        /// </summary>
        int taskIndexNumber;
        /// <summary>
        /// Reset to false at the start of every BindTaskListPickerValue call and set true when a
        /// saved non-zero task id had to be appended to the allocation's task list. The initializer
        /// reads it right after computing TaskList, so TaskList must stay ahead of isTaskListChange
        /// there.
        /// </summary>
        bool IsTaskListChange;
        public List<string> PickerValue
        {
            get { return _pickerValue; }
            set
            {
                if (_pickerValue != value)
                {
                    _pickerValue = value;
                    OnPropertyChanged("PickerValue");
                }
            }
        }
        string _projectId;
        public string ProjectId
        {
            get { return _projectId; }
            set
            {
                if (_projectId != value)
                {
                    _projectId = value;
                    OnPropertyChanged("ProjectId");
                }
            }
        }
        string _titleDate { get; set; }
        public string TitleDate
        {
            get { return _titleDate; }
            set
            {
                if (_titleDate != value)
                {
                    _titleDate = value;
                    OnPropertyChanged("TitleDate");
                }
            }

        }
        /// <summary>
        /// The rows bound to the page. Rows are located by RowId rather than by position.
        /// </summary>
        ObservableCollection<TimeEntry> _uiCollection;
        public ObservableCollection<TimeEntry> UICollection { get { return _uiCollection; } set { if (_uiCollection != value) { _uiCollection = value; OnPropertyChanged("UICollection"); } } }
        public bool AddButton
        {
            get { return _addButton; }
            set
            {
                if (_addButton != value)
                {
                    _addButton = value;
                    OnPropertyChanged("AddButton");
                }
            }
        }


        bool isEnableCommentPopup;
        public bool IsEnableCommentPopup { get { return isEnableCommentPopup; } set { if (value != isEnableCommentPopup) { isEnableCommentPopup = value; OnPropertyChanged("IsEnableCommentPopup"); } } }

        string commentsText = string.Empty;
        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public string CommentsText
        {
            get { return commentsText; }
            set
            {
                commentsText = value;
                OnPropertyChanged("CommentsText");
            }

        }

        /// <summary>
        /// Converts the time span.
        /// </summary>
        /// <returns>The time span.</returns>
        /// <param name="time">Time.</param>
        public TimeSpan ConvertTimeSpan(string time,int defaultTime)
        {
            // Parses the text with Convert.ToDateTime under the current culture and keeps only the
            // time of day, so "14:30" gives 14:30:00. Null or empty text gives defaultTime whole
            // hours, so 9 gives 09:00. Text that cannot be parsed throws FormatException, and the
            // constructor's mapping does not catch it.
            if(!string.IsNullOrEmpty(time))
            {
                return Convert.ToDateTime(time).TimeOfDay;
            }
            return new TimeSpan(defaultTime,0,0);
        }


        public DailyTimeSheetViewModel(List<TimeEntry> daywiseItems, TimeSheetPageVM previousViewModel)
        {
            if (UICollection != null && UICollection.Any())
            {
                UICollection.Clear();
            }
            _previousViewModel = previousViewModel;
            _daywiseItems = daywiseItems;
            try
            {   
               // The allocations are waited for, so the rows below are built with them; this try
               // also sees exceptions from the load.
               Task.Run(() => GetAllocationProjects()).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("DailyTimesheetViewModel", ex.Message, "", "", "DailyTimeSheet", "");
            }
            // Rows are built only when at least one entry has a project id. A day whose entries
            // all lack a project falls back to the single default row, exactly like an empty day.
            if (daywiseItems != null && daywiseItems.Any())
            {
                if (daywiseItems.Any(s => !string.IsNullOrEmpty(s.projectId)))
                {
                    // Maps each entry to a fresh row. A missing start becomes 9:00 and a missing
                    // end becomes 18:00. Editability comes from the entry's status, and the
                    // comment icon changes when comments exist. The category list keeps the saved
                    // type selectable even if that type is no longer valid. TaskList is evaluated
                    // before taskIndex and isTaskListChange because computing it sets those two
                    // fields.
                    UICollection = ExtensionObservableMethods.ToObservableCollection(daywiseItems.Select(p => new TimeEntry
                    {
                        totalHours = p.totalHours,
                        StartTime = ConvertTimeSpan(p.startTime, 9),
                        isBillable = p.isBillable,
                        EndTime = ConvertTimeSpan(p.endTime, 18),
                        projectId = string.IsNullOrEmpty(p.projectId) ? string.Empty : p.projectId,
                        RowId = _rowid += 1,
                        timeEntryDate = p.timeEntryDate,
                        Category = BindPickerValue(p.projectId, p.timeEntryType),
                        SelectedCategory = p.timeEntryType,
                        timeEntryStatus = p.timeEntryStatus,
                        IsEditable = SubmissionStatus(p.timeEntryStatus),
                        IsEditablePicker = true,
                        comments=p.comments,
                        approverId=p.approverId,
                        approverName=p.approverName,
                        CommentsImg=string.IsNullOrEmpty(p.comments)?Config.GetCommentImageName:Config.GetSelectedCommentImageName,
                        TotalWorkduration=p.totalHours,
                        task=p.task,
                        taskDesc=p.taskDesc,
                        SelectedTask=p.taskDesc,
                        TaskList=BindTaskListPickerValue(string.IsNullOrEmpty(p.projectId)?string.Empty:p.projectId,p.task,p.taskDesc),
                        taskIndex=taskIndexNumber,
                        isTaskListChange=IsTaskListChange
                    }
                    ));

                    // The add button is shown when at least one row is editable. For example, if
                    // every row has a status other than Saved, Rejected or empty, it is hidden.
                    if (UICollection.Any(s => s.IsEditable == true))
                    {
                        AddButton = true;
                    }
                    else
                    {
                        AddButton = false;
                    }
                    // IsInfo is changed only when some row is locked. It then depends on every
                    // row, editable ones included, having an approverId.
                    if(UICollection.Any(s=>s.IsEditable==false))
                    {
                        if (UICollection.Any(s => string.IsNullOrEmpty(s.approverId) ))
                        {
                            IsInfo = false;
                        }
                        else
                        {
                            IsInfo = true;
                        }
                    }
                }
                else
                {
                    AddInitialRows();
                }
            }
            else
            {
                AddInitialRows();
            }


        }
        /// <summary>
        /// Adds the initial rows.
        /// </summary>
        public void AddInitialRows()
        {

            try
            {
                ObservableCollection<TimeEntry> temp1 = new ObservableCollection<TimeEntry>();
                // Replaces UICollection with a new collection holding one editable row: RowId 1,
                // 9:00 to 18:00, duration 9. Its pickers stay disabled until BindProjectID sets
                // IsEditablePicker. The _rowid counter is left unchanged.
                temp1.Add(new TimeEntry
                {
                    RowId = 1,
                    StartTime = new TimeSpan(9, 0, 0),
                    IsEditable = true,
                    IsBillableTM = false,
                    EndTime = new TimeSpan(18, 0, 0),
                    TotalWorkduration = 9,
                    IsEditablePicker = false,

                });
                UICollection = temp1;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "", "DailyTimeSheetViewModel_AddInitialRows", "");
            }

        }

        /// <summary>
        /// A row is editable when its status is null or empty, as for a new entry, or exactly
        /// "Saved" or "Rejected". The comparison is ordinal and case-sensitive. Any other non-empty
        /// value locks the row.
        /// </summary>
        public bool SubmissionStatus(string status)
        {
            bool bSubmitStatus = false;
            try
            {
                if (!string.IsNullOrEmpty(status))
                {
                    if (status == "Saved" || status== "Rejected")
                    {
                        bSubmitStatus = true;
                    }
                    else
                    {
                        bSubmitStatus= false;
                    }
                }
                else
                {
                    bSubmitStatus = true;
                }
            }
            catch(Exception)
            {
            }
            return bSubmitStatus;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="totalhours">Totalhours.</param>
        private static double GetVal(double totalhours)
        {
            // Returns the absolute value of 15 - totalhours, so 8 gives 7 and 20 gives 5.
            var temp = (24 - totalhours - 9);
            if (temp >= 0)
                return temp;
            return -temp;


        }
        /// <summary>
        /// Durations the calculation.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="rowid">Rowid.</param>
        public void DurationCalculation(TimeSpan startTime, TimeSpan endTime, int rowid)
        {
            // Holds the row's category across the removal below so that the reinserted row carries
            // the category it had before.
            string SelectedCategoryBind = "";
            try
            {
                // A rowid of zero or less does nothing. A positive id with no matching row makes
                // item null, and the resulting exception is caught and logged.
                if (rowid > 0)
                {
                    DateTime strTime = DateTime.Parse(startTime.ToString());
                    DateTime eTime = DateTime.Parse(endTime.ToString());
                    // Both spans are parsed onto the same date, so an end earlier than the start
                    // is moved to the next day. This lets overnight rows work: 22:00 to 02:00
                    // gives 4 hours instead of -20.
                    if (strTime > eTime)
                    {
                        eTime = eTime.AddDays(1);
                    }
                    var time = eTime.Subtract(strTime);
                    double diffHours = time.TotalHours;


                    // Rounds to two decimals by formatting and reparsing, so 7.3333 becomes 7.33.
                    // Both steps use the current culture, so the decimal separator survives the
                    // round trip.
                    diffHours = Convert.ToDouble(string.Format("{0:0.00}", diffHours));
                    var item = UICollection.Where(s => s.RowId == rowid).FirstOrDefault();
                    int index = UICollection.IndexOf(item);
                    SelectedCategoryBind = item.SelectedCategory;
                    item.CalculatedDuration = diffHours;
                    item.totalHours = diffHours;
                    // Removing and reinserting at the same index makes the collection raise change
                    // events, so the bound list redraws the row with its new duration.
                    UICollection.RemoveAt(index);
                    item.SelectedCategory = SelectedCategoryBind;
                    UICollection.Insert(index, item);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "","DailyTimeSheetViewModel_DurationCalculation", "");
            }

        }
        /// <summary>
        /// Adds the more rows.
        /// </summary>
        public void AddMoreRows()
        {
            // The new id is the last row's id plus one, not the highest id in the list, so rows 1,
            // 2, 5 give 6.
            try
            {
                // On an empty collection the new row starts numbering again at 1.
                UICollection.Add(new TimeEntry()
                {
                    RowId = (UICollection.LastOrDefault()?.RowId ?? 0) + 1,
                    StartTime = new TimeSpan(9, 0, 0),
                    IsBillableTM = false,
                    EndTime = new TimeSpan(18, 0, 0),
                    TotalWorkduration = 9,
                    IsEditablePicker = false,
                    IsEditable = true
                });
                // The new row is editable, so the add button is turned back on.
                if (!AddButton)
                {
                    AddButton = true;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "","DailyTimeSheetViewModel_AddMoreRows", "");
            }

        }
        /// <summary>
        /// Removes the rows.
        /// </summary>
        /// <param name="e">E.</param>
        /// <param name="parent">Parent.</param>
        public void RemoveRows(EventArgs e, TimeEntry parent)
        {
            try
            {
                var temp = parent;
                // AddButton is recomputed before the row is removed, so the row being removed
                // still counts toward whether any row is editable. Remove does nothing if parent
                // is not in the collection.
                if (UICollection.Count >= 1)
                {
                    if (UICollection.Any(s => s.IsEditable == true))
                    {
                        AddButton = true;
                    }
                    else
                    {
                        AddButton = false;
                    }
                }
                UICollection.Remove(temp);
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "","DailyTimeSheetViewModel_RemoveRows", "");
            }
        }
        /// <summary>
        /// Binds the project I.
        /// </summary>
        /// <param name="rowid">Rowid.</param>
        public void BindProjectID(int rowid, TimeSheetPageVM  viewModel)
        {

            try
            {

                string categorySelection = "";
                // The chosen project arrives through the static App.timeSheetSelectedProjectID and
                // is cleared at the end, so each selection is applied once. The lookups below use
                // _previousViewModel, not the viewModel argument, which is only null-checked.
                if (!string.IsNullOrEmpty(App.timeSheetSelectedProjectID) && viewModel != null && rowid > 0)
                {
                    TimeEntry _tmpItem = UICollection.Where(s => s.RowId == rowid).FirstOrDefault();
                    _tmpItem.projectId = App.timeSheetSelectedProjectID;
                    // Choosing the placeholder project resets the row to placeholder type and task
                    // lists.
                    if (App.timeSheetSelectedProjectID.Contains("--Select Project--"))
                    {
                        
                        _tmpItem.Category = new List<string> { "--Select Type--" };
                        _tmpItem.TaskList = new List<string> { "--Select task--" };
                    }
                    else
                    {
                        _tmpItem.Category = BindPickerActiveValue(App.timeSheetSelectedProjectID);
                        try
                        {
                            var allocatedProject = _previousViewModel.AllocationDetails.Where(x => x.projectId == _tmpItem.projectId)?.FirstOrDefault();
                            // With no allocation or no task list for the project, the row gets
                            // Config.GetDefaultTask(), its first entry is selected, and the task
                            // id is "0".
                            if (allocatedProject == null || allocatedProject?.taskLists == null || allocatedProject?.taskLists.tasks == null)
                            {
                                var defaultTasKLabel = Config.GetDefaultTask()[0];
                                _tmpItem.TaskList = Config.GetDefaultTask();
                                _tmpItem.SelectedTask = defaultTasKLabel;
                                _tmpItem.task = "0";
                                _tmpItem.taskDesc = defaultTasKLabel;

                            }
                            else
                            {
                                try
                                {
                                    var taskList = allocatedProject?.taskLists?.tasks;
                                    if (taskList != null && taskList.Count > 0)
                                    {
                                        // Keeps the descriptions of tasks whose description is
                                        // neither null nor empty and whose id is not the empty
                                        // string. ToList produces a fresh list, so the insert
                                        // further down does not alter the allocation.
                                        _tmpItem.TaskList = taskList.Where(x => x.taskDesc != string.Empty && x.taskDesc != null && x.taskId != string.Empty).Select(x => x.taskDesc)?.ToList();

                                    }
                                    else
                                    {
                                        _tmpItem.TaskList = Config.GetDefaultTask();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _tmpItem.TaskList = Config.GetDefaultTask();
                                    Config.WriteLogInfo("Timesheet_BindProjectID", ex.Message, "", "","DailyTimeSheet", "");
                                }



                            }
                            // Billing is copied from the allocation: isBillable 0 clears
                            // IsBillableTM, and any other value sets it.
                            if (allocatedProject != null)
                            {
                                _tmpItem.isBillable = allocatedProject.isBillable;

                                if (allocatedProject.isBillable == 0)
                                {
                                    _tmpItem.IsBillableTM = false;
                                }
                                else
                                {
                                    _tmpItem.IsBillableTM = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Config.WriteLogInfo("Timesheet", ex.Message, "", "", "DailyTimeSheetViewModel_BindProjectId", "");
                        }

                    }

                    _tmpItem.IsEditablePicker = true;
                    categorySelection = _tmpItem.SelectedCategory;
                    int index = UICollection.IndexOf(_tmpItem);
                    UICollection.RemoveAt(index);
                    var defaultTask = Config.GetDefaultTask()[0];
                    // Puts the default task label first when it is missing, so ["Design","Build"]
                    // becomes [default, "Design", "Build"] and the default can always be chosen.
                    if (_tmpItem.TaskList != null && !_tmpItem.TaskList.Any(x => x == defaultTask))
                    {
                        _tmpItem.TaskList.Insert(0, defaultTask);
                    }
                    // The previously chosen category is kept only if the new list still offers it;
                    // otherwise the selection is blanked. A null Category throws here, and the
                    // outer catch logs it.
                    if (!_tmpItem.Category.Any(s => s == categorySelection))
                    { _tmpItem.SelectedCategory = string.Empty; }
                    else
                        _tmpItem.SelectedCategory = categorySelection;

                    // Any change of project resets the task to the default label with id "0",
                    // whatever was selected before.
                    _tmpItem.SelectedTask = Config.GetDefaultTask()[0];
                    _tmpItem.task = "0";
                    _tmpItem.taskDesc = defaultTask;
                    UICollection.Insert(index, _tmpItem);
                    App.timeSheetSelectedProjectID = string.Empty;
                }

            }
            catch (Exception ex)
            {
               Config.WriteLogInfo("Timesheet",ex.Message, "", "","DailyTimeSheetViewModel_BindProjectID", "");
            }
        }

        /// <summary>
        /// Binds the picker active value.
        /// </summary>
        /// <returns>The picker active value.</returns>
        public List<string> BindPickerActiveValue(string projectid)
        {
            List<string> lstPickerValue = new List<string>();
               // Returns the descriptions of categories whose projectType is "G" or "O" and whose
               // isValid is 1.
               return _previousViewModel.ProjectCategorys.Where(s => (s.projectType == "G" || s.projectType == "O") && s.isValid == 1)?.Select(s => s.typeDescription).ToList<string>();
        }
        /// <summary>
        /// Binds the picker value.
        /// </summary>
        /// <returns>The picker value.</returns>
        public List<string> BindPickerValue(string projectid, string categoryname = "")
        {
            List<string> lstPickerValue = new List<string>();
            // Starts from the same active G/O list. If the row's saved category is not in it, for
            // example one whose isValid is not 1, the list switches to every G/O category
            // regardless of isValid so the saved value can still be displayed.
            lstPickerValue = _previousViewModel.ProjectCategorys.Where(s => (s.projectType == "G" || s.projectType == "O") && s.isValid == 1)?.Select(s => s.typeDescription).ToList<string>();
            if (!string.IsNullOrEmpty(categoryname) && !lstPickerValue.Contains(categoryname))
            {
                lstPickerValue = _previousViewModel.ProjectCategorys.Where(s => (s.projectType == "G" || s.projectType == "O"))?.Select(s => s.typeDescription).ToList<string>();
            }
            return lstPickerValue;
        }
        private async Task GetAllocationProjects()
        {
            // Fetches only when the parent's list exists but is empty; a null list is left
            // untouched. The result replaces the list only when it is non-empty, and
            // OperationInProgress is cleared once the fetch returns.
            if (_previousViewModel.AllocationDetails != null && _previousViewModel.AllocationDetails.Count <= 0)
            {
                var allocations = await _previousViewModel.GetProjectAllocation(_previousViewModel.StartWeek, false);
                if (allocations != null && allocations.Count > 0)
                {
                    _previousViewModel.AllocationDetails = allocations;
                }
                _previousViewModel.OperationInProgress = false;
            }
        }
        /// <summary>
        /// Binds the tasklist  picker value.
        /// </summary>
        /// <returns>The  task list picker value.</returns>
        public List<string> BindTaskListPickerValue(string projectid, string taskId, string taskdescription)
        {
            // Returns the task descriptions for a row's picker. With no allocated tasks, it
            // returns the default list, or the default label followed by the saved description. A
            // known task id returns every allocated description. An unknown id is appended to the
            // parent's shared allocation list first.
            IsTaskListChange = false;
            if (!string.IsNullOrEmpty(projectid))
            {
                var allocatedProject = _previousViewModel.AllocationDetails.Where(x => x.projectId == projectid)?.FirstOrDefault();
                if (allocatedProject == null || allocatedProject?.taskLists == null || allocatedProject?.taskLists.tasks == null)
                {
                    // When no allocation data exists, a task id of "0", a missing id or a missing
                    // description yields the default list and task index 0.
                    if (taskId == "0" || string.IsNullOrEmpty(taskdescription) || string.IsNullOrEmpty(taskId))
                    {
                        List<string> unParsedTask = Config.GetDefaultTask();
                        taskIndexNumber = 0;
                        return unParsedTask;
                    }
                    else
                    {
                        List<string> unParsedTask = new List<string>();
                        unParsedTask.Add(taskdescription);
                        unParsedTask.Insert(0, Config.GetDefaultTask()[0]);
                        return unParsedTask;

                    }
                }

                else if (!string.IsNullOrEmpty(taskId) && allocatedProject.taskLists.tasks.Exists(x => x.taskId == taskId))
                {
                    // The saved task is already listed, so every allocated description is returned
                    // in allocation order.
                    return allocatedProject?.taskLists?.tasks?.Select(x => x.taskDesc)?.ToList();

                }
                else
                {
                    // Appends the missing task to the allocation's own list, which lives in the
                    // parent and outlives this view model. For example, tasks A(1), B(2) with
                    // saved task 7 "C" become A, B, C. A second call with id 7 then finds it
                    // through Exists and does not append it again.
                    if (!string.IsNullOrEmpty(taskId))
                    {
                        var newtask = new TaskType();
                        newtask.taskId = taskId; newtask.taskDesc = taskdescription;
                        allocatedProject.taskLists.tasks.Add(newtask);
                    }
                    else
                    {
                        var newtask = new TaskType();
                        newtask.taskId = "0";
                        newtask.taskDesc =Config.GetDefaultTask()[0];
                        allocatedProject.taskLists.tasks.Add(newtask);
                    }

                    if (taskId != "0" && taskId != string.Empty)
                    {
                        IsTaskListChange = true;
                    }

                    return allocatedProject?.taskLists?.tasks?.Select(x => x.taskDesc)?.ToList();
                }

            }
            else
            {
                // With no project the picker shows the single entry "Select task".
                var newtask = new TaskType();
                newtask.taskId = "--Select task--";
                newtask.taskDesc = "--Select task--";
                return new List<string> { "Select task" };

            }


        }

        /// <summary>
        /// Looks up a task id from its description in the project's allocation. It returns "0" when
        /// there is no project, no allocation, no task list or no matching description. Two tasks
        /// sharing a description make SingleOrDefault throw, which is logged and also gives "0".
        /// </summary>
        string GetTaskId(string projectid, string taskdesc)
        {
            if (!string.IsNullOrEmpty(projectid))
            {
                try
                {
                    var allocatedProject = _previousViewModel.AllocationDetails.Where(x => x.projectId == projectid)?.FirstOrDefault();
                    if (allocatedProject == null || allocatedProject?.taskLists == null || allocatedProject?.taskLists.tasks == null)
                    {
                        return "0";

                    }

                    else
                    {

                        var value = allocatedProject.taskLists.tasks.Where(x => x.taskDesc == taskdesc)?.SingleOrDefault();
                        if (value != null)
                        {
                            return value.taskId;
                        }
                        else
                        {
                            return "0";
                        }
                    }

                }
                catch (Exception ex)
                {
                    Config.WriteLogInfo("Timesheet_GetTaskId", ex.Message, "", "", "DailyTimeSheet", "");
                    return "0";
                }
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// Updatings the summary page vm.
        /// </summary>
        public void UpdatingSummaryPageVM()
        {
            try
            {
                // Removes the parent's existing records for this day first, keyed by the date of
                // the first original entry, so the rows added below replace them rather than
                // duplicate them.
                _previousViewModel.TimeSheetItems.RemoveAll(x => x.timeEntryDate == _daywiseItems.Select(s => s.timeEntryDate).FirstOrDefault());
                _previousViewModel.TimeSheetFullHistory.RemoveAll(x => x.timeEntryDate == _daywiseItems.Select(s=>s.timeEntryDate).FirstOrDefault());
                // Sums TotalWorkduration over all rows, so rows of 4 and 3.5 give 7.5. This is the
                // value TimeSheetItems shows for the day.
                var _totalHours = UICollection.Sum(s => s.TotalWorkduration);
                // TimeSheetItems gets a single entry for the day: it is built from the first row
                // and carries the summed hours.
                _previousViewModel.TimeSheetItems.Add(UICollection.Select(s => new TimeEntry
                {
                    projectId = s.projectId,
                    timeEntryType = s.SelectedCategory,
                    timeEntryWeek = _previousViewModel.StartWeek.Date.ToString("yyyy-MM-dd"),
                    employeeId = Config.UserId,
                    empid = Config.UserId,
                    timeEntrySource = "M",
                    RowId = s.RowId,
                    timeEntryStatus = s.timeEntryStatus,
                    totalHours = _totalHours,
                    Day = Convert.ToDateTime(_daywiseItems.Select(p => p.timeEntryDate).FirstOrDefault()).ToString("dddd"),
                    timeEntryDate = _daywiseItems.Select(p => p.timeEntryDate).FirstOrDefault(),
                    isBillable = s.isBillable,
                    endTime = s.EndTime.ToString(),
                    startTime = s.StartTime.ToString(),
                    comments = s.comments,
                    CommentsImg = string.IsNullOrEmpty(s.comments) ? Config.GetCommentImageName : "ic_comment",
                    task = string.IsNullOrEmpty(s.SelectedTask)?"0": GetTaskId(s.projectId, s.SelectedTask),
                    taskDesc = s.taskDesc,
                    SelectedTask = s.SelectedTask
                }).FirstOrDefault());
                // The summary list is re-sorted by StartDate and assigned as a new collection,
                // which raises the parent's change notification.
                _previousViewModel.TimeSheetItems = ExtensionObservableMethods.ToObservableCollection(_previousViewModel.TimeSheetItems.OrderBy(x => x.StartDate));
                // TimeSheetFullHistory gets one entry per row, each with that row's own duration.
                // The task id is "0" when no task is selected and otherwise comes from GetTaskId.
                _previousViewModel.TimeSheetFullHistory.AddRange(UICollection.Select(s => new TimeEntry
                {
                    totalHours = s.TotalWorkduration,
                    timeEntryWeek = _previousViewModel.StartWeek.Date.ToString("yyyy-MM-dd"),
                    employeeId = Config.UserId,
                    empid = Config.UserId,
                    timeEntrySource = "M",
                    RowId = s.RowId,
                    projectId = s.projectId,
                    timeEntryType = s.SelectedCategory,
                    timeEntryStatus = s.timeEntryStatus,
                    timeEntryDate = _daywiseItems.Select(p => p.timeEntryDate).FirstOrDefault(),
                    isBillable = s.isBillable,
                    Day = Convert.ToDateTime(_daywiseItems.Select(p => p.timeEntryDate).FirstOrDefault()).ToString("dddd"),
                    endTime = s.EndTime.ToString(),
                    startTime = s.StartTime.ToString(),
                    comments = s.comments,
                    CommentsImg = string.IsNullOrEmpty(s.comments) ? Config.GetCommentImageName : "ic_comment",
                    task = string.IsNullOrEmpty(s.SelectedTask)? "0" : GetTaskId(s.projectId, s.SelectedTask)
                        , taskDesc = s.taskDesc,
                    SelectedTask = s.SelectedTask
                }).ToList());

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet",ex.Message,"", "","DailyTimeSheetViewModel_UpdatingSummuryPage", "");
            }
        }
        /// <summary>
        /// Validation this instance.
        /// </summary>
        /// <returns><c>true</c>, if validation was vailded, <c>false</c> otherwise.</returns>
        public bool Validation()
        {
            // Zero rows pass. An exception is logged, and the method then returns validStatus,
            // which is still true unless the duplicate check has already failed.
            bool validStatus = true;
            try
            {
                if (UICollection.Any() && UICollection.Count > 1)
                {
                    // Rows that match on project, category, start, end and billable flag count as
                    // duplicates; any group with more than one member fails validation.
                    var result = UICollection.GroupBy(x => new { x.projectId, x.SelectedCategory, x.StartTime, x.EndTime, x.IsBillableTM })
                                                              .Where(x => x.Skip(1).Any())
                                                              .ToList();

                    if (result.Count >= 1)
                    {
                        ValidationMessage(Config.duplicateTSValMsg);
                        validStatus = false;
                    }
                    else
                    {
                        // Each pass clones the rows and removes the one at index Count - i, which
                        // equals j, then compares row j with every other row. Across all passes
                        // every pair is compared, each pair twice.
                        int i = 1, j = UICollection.Count - 1;
                        while (i != UICollection.Count)
                        {
                            ObservableCollection<TimeEntry> cloneCollection = ExtensionObservableMethods.ToObservableCollection(UICollection);
                            cloneCollection.RemoveAt(cloneCollection.Count - i);
                            var model = UICollection[j];
                            foreach(var item in cloneCollection)
                            {
                                // Standard interval test: 9–12 and 11–14 overlap, but 9–12 and
                                // 12–14 only touch and pass. The first problem found shows an
                                // alert and returns false.
                                if (item.StartTime < model.EndTime && item.EndTime > model.StartTime)
                                {

                                    ValidationMessage(Config.timeOverlapTSValMsg);
                                    return false;
                                }
                                else if(model.StartTime>model.EndTime || item.StartTime>item.EndTime)
                                {
                                    // A row whose end is earlier than its start is accepted only
                                    // when that end is midnight, meaning hours 0 and minutes 0
                                    // with seconds ignored. Any other reversed row fails with the
                                    // end-time message.
                                    if((!(model.EndTime.Hours == 0 && model.EndTime.Minutes < 1) && model.EndTime < model.StartTime) || (!(item.EndTime.Hours == 0 && item.EndTime.Minutes < 1) && item.EndTime < item.StartTime))
                                    {
                                        ValidationMessage("End time should be greater than start time");
                                        return false;
                                    }
                                    else if(model.EndTime.Hours==0 || item.EndTime.Hours==0)
                                    {
                                        // For a row that ends at midnight, these checks report an
                                        // overlap using start and end comparisons instead of the
                                        // plain interval test above.
                                        if(item.EndTime > model.StartTime || model.EndTime > item.StartTime)
                                        {
                                            ValidationMessage(Config.timeOverlapTSValMsg);
                                            return false;
                                        }
                                        if(model.StartTime>model.EndTime && item.StartTime>item.EndTime && (model.StartTime>=item.StartTime || item.EndTime<model.EndTime || model.StartTime<item.StartTime))
                                        {
                                            ValidationMessage(Config.timeOverlapTSValMsg);
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        ValidationMessage("End time should be greater than start time");
                                        return false;
                                    }
                                }
                            }
                            i++;
                            j--;
                        }

                        return true;
                    }


                }
                else if (UICollection.Any())
                {
                    // A single row fails only when its end is before its start and the end is not
                    // midnight.
                    if(UICollection.FirstOrDefault().EndTime.Hours!=0 || UICollection.FirstOrDefault().EndTime.Minutes>=1)
                    {
                        if (UICollection.FirstOrDefault().EndTime < UICollection.FirstOrDefault().StartTime)
                        {
                            ValidationMessage("End time should be greater than start time");
                            return false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "", "DailyTimeSheetViewModel_Validation", "");
            }
            return validStatus;
        }
        /// <summary>
        /// Validations the message.
        /// </summary>
        public void ValidationMessage(string alertMessage)
        {
            try
            {
                // The alert is posted to the UI thread and not awaited, so validation returns
                // before the user dismisses it. Application.Current.MainPage must be set.
                Device.BeginInvokeOnMainThread(async () =>
                {
                await Application.Current.MainPage.DisplayAlert("Alert", alertMessage, "OK");
            });

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet_ValidationMessage", ex.Message, "", "", "DailyTimeSheet", "");
            }
        }
        
    }
}
