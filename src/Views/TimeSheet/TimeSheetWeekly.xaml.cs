/*
 * Code-behind handlers for a weekly timesheet page that keeps one ObservableCollection of
 * TimeEntry rows per weekday on viewModel. Every per-day event handler passes its own day's
 * collection into a shared helper. The helpers handle project-search navigation, category and task
 * picker syncing, task-list reloading and duration checks. Inside a collection, rows are located
 * by RowId, and the first matching row (or, for task-list reloads, every matching row) is updated
 * in place. The apply-to-all routine copies Monday's rows into Tuesday through Friday and restamps
 * their dates. It then recomputes list heights with NestedScrollEnable before calling
 * ClearGlobalPop.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {

        #region Unchanged Apply To All

        /// <summary>
        /// Copies Monday's rows into Tuesday to Friday. With isReplace true, all four target days
        /// are cleared and refilled. With isReplace false, only days whose flag (Tuseday, Wday,
        /// THday, Fday) is not true are cleared and refilled, and days flagged true keep their
        /// existing rows untouched.
        /// </summary>
        private void CommonCodeForApplyToAll(bool isReplace=true)
        {
            if (isReplace)
            {
                viewModel.TimeSheetTusedaySubItems.Clear();
                viewModel.TimeSheetWendsdaySubItems.Clear();
                viewModel.TimeSheetThursdaySubItems.Clear();
                viewModel.TimeSheetFridaySubItems.Clear();
            }
            else
            {
                if (Tuseday != true) viewModel.TimeSheetTusedaySubItems.Clear();
                if (Wday != true) viewModel.TimeSheetWendsdaySubItems.Clear();
                if (THday != true) viewModel.TimeSheetThursdaySubItems.Clear();
                if (Fday != true) viewModel.TimeSheetFridaySubItems.Clear();
            }

            // Each Monday row yields four fresh TimeEntry objects, one per pass of i, where 0..3
            // maps to Tuesday..Friday. The copies are separate objects, so replacing a field on
            // one day's copy does not replace it on Monday's row.
            foreach (var _timeEntry in viewModel.TimeSheetMondaySubItems)
            {
                for (int i = 0; i <= 3; i++)
                {
                    TimeEntry _timeEntry1 = new TimeEntry();
                    _timeEntry1.CalculatedDuration = _timeEntry.CalculatedDuration;
                    _timeEntry1.Category = _timeEntry.Category;
                    _timeEntry1.Date = _timeEntry.Date;
                    _timeEntry1.Day = _timeEntry.Day;
                    _timeEntry1.Duration = _timeEntry.Duration;
                    _timeEntry1.empid = _timeEntry.empid;
                    _timeEntry1.employeeId = _timeEntry.employeeId;
                    _timeEntry1.EndWeek = _timeEntry.EndWeek;
                    _timeEntry1.ImageName = _timeEntry.ImageName;
                    _timeEntry1.IsEditable = _timeEntry.IsEditable;
                    _timeEntry1.IsEditablePicker = _timeEntry.IsEditablePicker;
                    _timeEntry1.projectId = _timeEntry.projectId;
                    // RowId is copied unchanged, so each target day ends up with the same RowIds
                    // as Monday. Lookups by RowId stay unambiguous within a day only as long as
                    // Monday's ids are.
                    _timeEntry1.RowId = _timeEntry.RowId;
                    _timeEntry1.SelectedCategory = _timeEntry.SelectedCategory;
                    _timeEntry1.StartTime = _timeEntry.StartTime;
                    _timeEntry1.EndTime = _timeEntry.EndTime;
                    _timeEntry1.StartWeek = _timeEntry.StartWeek;
                    _timeEntry1.submissionStatus = _timeEntry.submissionStatus;
                    _timeEntry1.Task = _timeEntry.Task;
                    _timeEntry1.task = _timeEntry.task;
                    _timeEntry1.taskDesc = _timeEntry.taskDesc;
                    _timeEntry1.TaskList = _timeEntry.TaskList;
                    // SelectedTask is filled from the source's taskDesc rather than from its
                    // SelectedTask, so the copy's shown task matches the stored description.
                    _timeEntry1.SelectedTask = _timeEntry.taskDesc;
                    _timeEntry1.timeEntryDate = _timeEntry.timeEntryDate;
                    _timeEntry1.timeEntrySource = _timeEntry.timeEntrySource;
                    _timeEntry1.timeEntryStatus = _timeEntry.timeEntryStatus;
                    _timeEntry1.timeEntryItemType = _timeEntry.timeEntryItemType;
                    _timeEntry1.timeEntryType = _timeEntry.timeEntryType;
                    _timeEntry1.timeEntryWeek = _timeEntry.timeEntryWeek;
                    _timeEntry1.totalHours = _timeEntry.totalHours;
                    _timeEntry1.isBillable = _timeEntry.isBillable;
                    _timeEntry1.timeEntrySItemType = _timeEntry.timeEntrySItemType;
                    _timeEntry1.TotalWorkduration = _timeEntry.TotalWorkduration;
                    _timeEntry1.comments = _timeEntry.comments;
                    _timeEntry1.approverId = _timeEntry.approverId;
                    _timeEntry1.approverName = _timeEntry.approverName;
                    _timeEntry1.taskIndex = _timeEntry.taskIndex;
                    // Picks the comment icon from the comment text: null or empty comments give
                    // Config.GetCommentImageName, and any other text gives
                    // Config.GetSelectedCommentImageName.
                    _timeEntry1.CommentsImg = string.IsNullOrEmpty(_timeEntry.comments) ? Config.GetCommentImageName : Config.GetSelectedCommentImageName;
                    // For a day that is kept (isReplace false and its flag true), the copy built
                    // in this pass is simply not added to any collection.
                    switch (i)
                    {
                        case 0:
                            if (isReplace || Tuseday != true) viewModel.TimeSheetTusedaySubItems.Add(_timeEntry1);
                            break;
                        case 1:
                            if (isReplace || Wday != true) viewModel.TimeSheetWendsdaySubItems.Add(_timeEntry1);
                            break;
                        case 2:
                            if (isReplace || THday != true) viewModel.TimeSheetThursdaySubItems.Add(_timeEntry1);
                            break;
                        case 3:
                            if (isReplace || Fday != true) viewModel.TimeSheetFridaySubItems.Add(_timeEntry1);
                            break;
                    }
                }

               
            }

            // Restamps every affected row's timeEntryDate from its own StartDate plus the day
            // offset: Monday +0, Tuesday +1, Wednesday +2, Thursday +3, Friday +4, formatted
            // yyyy-MM-dd. For example, a StartDate on a Monday gives a Thursday row the date three
            // days later. Day is set to the English weekday name.
            Parallel.Invoke(async () =>
            {
                // ToList takes a snapshot, so the loop walks a list copy rather than the
                // observable collection itself.
                viewModel.TimeSheetMondaySubItems.ToList().ForEach(c =>
                {
                    // The null-conditional means a row with no StartDate gets a null timeEntryDate
                    // instead of throwing.
                    c.timeEntryDate = (c.StartDate)?.Date.ToString("yyyy-MM-dd");
                    c.Day = DayOfWeek.Monday.ToString();
                });

                // Kept days are skipped here too, so their existing dates and Day values stay as
                // they were.
                if (isReplace || Tuseday != true)
                {
                    viewModel.TimeSheetTusedaySubItems.ToList().ForEach(c =>
                    {
                        c.timeEntryDate = (c.StartDate)?.Date.AddDays(1).ToString("yyyy-MM-dd");
                        c.Day = DayOfWeek.Tuesday.ToString();
                    });
                }

                if (isReplace || Wday != true)
                {
                    viewModel.TimeSheetWendsdaySubItems.ToList().ForEach(c =>
                    {
                        c.timeEntryDate = (c.StartDate)?.Date.AddDays(2).ToString("yyyy-MM-dd");
                        c.Day = DayOfWeek.Wednesday.ToString();
                    });
                }

                if (isReplace || THday != true)
                {
                    viewModel.TimeSheetThursdaySubItems.ToList().ForEach(c =>
                    {
                        c.timeEntryDate = (c.StartDate)?.Date.AddDays(3).ToString("yyyy-MM-dd");
                        c.Day = DayOfWeek.Thursday.ToString();
                    });
                }

                if (isReplace || Fday != true)
                {
                    viewModel.TimeSheetFridaySubItems.ToList().ForEach(c =>
                    {
                        c.timeEntryDate = (c.StartDate)?.Date.AddDays(4).ToString("yyyy-MM-dd");
                        c.Day = DayOfWeek.Friday.ToString();
                    });
                }

            });
            // Runs after the collections have changed size so each day's list height matches its
            // new row count.
            NestedScrollEnable();

            ClearGlobalPop();
        }

        #endregion Unchanged Apply To All

        #region MoveByDay

        /// <summary>
        /// Sets each day's list height from its row count as count * 272 - 10; for example, 3 rows
        /// give 806. Monday, Tuesday, Friday, Saturday and Sunday apply the formula only above one
        /// row and otherwise use 270. Wednesday's fallback is 272. Thursday applies the formula
        /// from one row upward, so a single Thursday row gives 262 and only an empty Thursday list
        /// gets 270.
        /// </summary>
        private void NestedScrollEnable()
        {
            #region Monday

            if (viewModel.TimeSheetMondaySubItems.Count > 1)
            {
                viewModel.MHightRequest = (viewModel.TimeSheetMondaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.MHightRequest = 270;
            }
            #endregion

            #region Tuesday
            if (viewModel.TimeSheetTusedaySubItems.Count > 1)
            {
                viewModel.THightRequest = (viewModel.TimeSheetTusedaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.THightRequest = 270;
            }
            #endregion
            #region Wednesday
            if (viewModel.TimeSheetWendsdaySubItems.Count > 1)
            {
                viewModel.WHightRequest = (viewModel.TimeSheetWendsdaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.WHightRequest = 272;
            }
            #endregion
            #region ThursDay
            if (viewModel.TimeSheetThursdaySubItems.Count >= 1)
            {
                viewModel.ThHightRequest = (viewModel.TimeSheetThursdaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.ThHightRequest = 270;
            }
            #endregion
            #region Friday
            if (viewModel.TimeSheetFridaySubItems.Count > 1)
            {
                viewModel.FHightRequest = (viewModel.TimeSheetFridaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.FHightRequest = 270;
            }
            #endregion
            #region Saturday
            if (viewModel.TimeSheetSaturdaySubItems.Count > 1)
            {
                viewModel.SHightRequest = (viewModel.TimeSheetSaturdaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.SHightRequest = 270;
            }
            #endregion
            #region Sunday
            if (viewModel.TimeSheetSundaySubItems.Count > 1)
            {
                viewModel.SuHightRequest = (viewModel.TimeSheetSundaySubItems.Count * 272) - 10;
            }
            else
            {
                viewModel.SuHightRequest = 270;
            }
            #endregion
        }
        #endregion

        #region Shared Code
        /// <summary>
        /// Clears the selection after a tap so the tapped row does not stay highlighted.
        /// </summary>
        private void LstTimeSheet_ItemTapped(object sender, EventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private void LstApproval_ItemTapped(object sender, EventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Each project tap handler differs only in which day's collection it hands to
        /// ProjectSearchView.
        /// </summary>
        private void ProjectType_M_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetMondaySubItems);
        }

        private void ProjectType_T_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetTusedaySubItems);
        }

        private void ProjectType_W_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetWendsdaySubItems);

        }

        private void ProjectType_TH_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetThursdaySubItems);

        }
        private void ProjectType_F_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetFridaySubItems);


        }
        private void ProjectType_S_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetSaturdaySubItems);

        }
        private void ProjectType_SUN_Tapped(object sender, EventArgs e)
        {
            ProjectSearchView(sender, viewModel.TimeSheetSundaySubItems);


        }

        /// <summary>
        /// Reads the tapped row from the Label's BindingContext and pushes the project search page
        /// on the main thread. That page receives the allocation details from prvPageVM, the day's
        /// collection, the row and both view models. Any exception is only written to the console;
        /// for example, a sender that is not a Label fails at the BindingContext read.
        /// </summary>
        private void ProjectSearchView(object sender, ObservableCollection<TimeEntry> timeEntries)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var currentTimeEntry = (sender as Label).BindingContext as TimeEntry;
                    await Navigation.PushAsync(new TimeSheetProjectSearchpage(prvPageVM.AllocationDetails, timeEntries, currentTimeEntry, viewModel,prvPageVM));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }


        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        private void SearchNewsView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
        private void SearchNewsView_ItemTapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Category picker handlers: each passes its own day's collection to BindCategory.
        /// </summary>
        private void CategoryPicker_M_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetMondaySubItems);
        }

        private void CategoryPicker_T_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetTusedaySubItems);
        }

        private void CategoryPicker_W_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetWendsdaySubItems);

        }

        private void CategoryPicker_TH_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetThursdaySubItems);

        }

        private void CategoryPicker_F_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetFridaySubItems);

        }

        private void CategoryPicker_S_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetSaturdaySubItems);

        }

        private void CategoryPicker_SUN_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindCategory(sender, viewModel.TimeSheetSundaySubItems);

        }

        /// <summary>
        /// Writes the picker's selected item text into SelectedCategory on the row in the day's
        /// collection that has the same RowId as the picker's bound TimeEntry. Rows with an empty
        /// project id or the "--Select Project--" placeholder are left alone.
        /// </summary>
        private void BindCategory(object sender, ObservableCollection<TimeEntry> UICollection)
        {

            try
            {
                {
                    var picker = sender as Picker;
                    var _itemBinded = (picker).BindingContext as TimeEntry;
                    if (_itemBinded != null)
                    {
                        if (!string.IsNullOrEmpty(_itemBinded.projectId) && _itemBinded.projectId != "--Select Project--")
                        {
                            int _id = _itemBinded.RowId;
                            var _itemSelected = picker.SelectedItem;
                            // If no row matches, or the picker has no selection, this line throws
                            // NullReferenceException. The empty catch below swallows it, and
                            // nothing changes.
                            UICollection.Where(s => s.RowId == _id).FirstOrDefault().SelectedCategory = _itemSelected.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Task picker handlers: each passes its own day's collection to BindTask.
        /// </summary>
        private void TaskPicker_M_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetMondaySubItems);
        }

        private void TaskPicker_T_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetTusedaySubItems);
        }

        private void TaskPicker_W_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetWendsdaySubItems);

        }

        private void TaskPicker_TH_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetThursdaySubItems);

        }

        private void TaskPicker_F_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetFridaySubItems);

        }

        private void TaskPicker_S_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetSaturdaySubItems);

        }

        private void TaskPicker_SUN_FocusedEvent(object sender, EventArgs e)
        {
            BindTask(sender, viewModel.TimeSheetSundaySubItems);

        }

        /// <summary>
        /// Resolves a task id by finding the allocation for projectid in
        /// prvPageVM.AllocationDetails, then the task whose taskDesc equals taskdesc. It returns
        /// "0" for an empty project id, a missing allocation or task list, or no match.
        /// SingleOrDefault throws when two tasks share the same description, and the catch turns
        /// that case into "0" as well.
        /// </summary>
        private string GetTaskId(string projectid, string taskdesc)
        {
            AllocationDetail _allocationDetail;
            if (!string.IsNullOrEmpty(projectid))
            {
                try
                {
                    _allocationDetail = prvPageVM.AllocationDetails?.Where(x => x.projectId == projectid)?.FirstOrDefault();
                    if (_allocationDetail == null || _allocationDetail.taskLists == null || _allocationDetail.taskLists.tasks == null)
                        return "0";
                    var taskType = _allocationDetail.taskLists.tasks?.Where(x => x.taskDesc == taskdesc)?.SingleOrDefault();
                    if (taskType != null)
                        return taskType.taskId;
                    else
                        return "0";
                }
                catch (Exception)
                {
                    return "0";
                }
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// On a task pick for a row with a real project, looks up the task id and stores the picked
        /// text as SelectedTask and taskDesc, with the id as task. The update goes to the first row
        /// in the day's collection with the same RowId. If the lookup fails, task is stored as "0".
        /// A sender that is not a RoundedPicker throws at the BindingContext read before the null
        /// check, and the empty catch swallows that.
        /// </summary>
        private void BindTask(object sender, ObservableCollection<TimeEntry> UICollection)
        {
            try
            {
                {
                    var picker = sender as RoundedPicker;
                    var _itemBinded = (picker).BindingContext as TimeEntry;
                    if (picker != null && picker.SelectedItem != null && _itemBinded != null)
                    {
                        if (!string.IsNullOrEmpty(_itemBinded.projectId) && _itemBinded.projectId != "--Select Project--")
                        {
                            int _id = _itemBinded.RowId;
                            var _itemSelected = picker.SelectedItem;
                            var taskId = GetTaskId(_itemBinded.projectId, _itemSelected.ToString());
                            var timeEntry = UICollection.Where(s => s.RowId == _id).FirstOrDefault();
                            if (timeEntry != null)
                            {
                                timeEntry.SelectedTask = _itemSelected.ToString();
                                timeEntry.task = taskId;
                                timeEntry.taskDesc = _itemSelected.ToString();
                            }                            
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Task Binding 
        private void Task_M_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetMondaySubItems);
        }

        private void Task_T_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetTusedaySubItems);
        }

        private void Task_W_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetWendsdaySubItems);
        }

        private void Task_TH_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetThursdaySubItems);
        }

        private void Task_F_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetFridaySubItems);
        }

        private void Task_S_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetSaturdaySubItems);
        }

        private void Task_SUN_FocusedEvent(object sender, FocusEventArgs e)
        {
            BindFocusTask(sender, viewModel.TimeSheetSundaySubItems);

        }

        /// <summary>
        /// Reloads a row's task choices when its picker gets focus. This happens only if the row
        /// has a real project, a non-empty SelectedCategory and isTaskListChange set. Task picks
        /// made on rows without those conditions keep their current list.
        /// </summary>
        private void BindFocusTask(object sender, ObservableCollection<TimeEntry> UICollection)
        {
            try
            {
                {
                    var picker = sender as RoundedPicker;
                    var _itemBinded = (picker?.BindingContext) as TimeEntry;

                    if ((picker != null) && (picker.SelectedItem != null) && (_itemBinded != null) && (!(string.IsNullOrEmpty(_itemBinded.projectId)) && (_itemBinded.projectId != "--Select Project--")) &&
                    ((!(string.IsNullOrEmpty(_itemBinded.SelectedCategory))) && (_itemBinded.isTaskListChange)))
                    {
                        var allo = prvPageVM.AllocationDetails?.Where(x => x.projectId == _itemBinded.projectId)?.FirstOrDefault();
                        List<string> tasks;
                        // Falls back to Config.GetDefaultTask when the project has no allocation
                        // or the allocation has no task list.
                        if (allo == null || allo.taskLists == null || allo.taskLists.tasks == null)
                            tasks = JalveTo.Models.Config.GetDefaultTask();
                        else
                            tasks = allo?.taskLists?.tasks?.Select(x => x.taskDesc)?.ToList();

                        // Every row with this RowId is reset: the task id and description are
                        // emptied and taskIndex is set to 0, so any earlier task choice must be
                        // picked again from the new list.
                        UICollection.Where(s => s.RowId == _itemBinded.RowId)?.ToList().ForEach(c =>
                        {
                            c.task = string.Empty;
                            c.taskDesc = string.Empty;                            
                            c.taskIndex = 0;                        
                            c.TaskList = tasks;
                        });
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Duration Validation

        /// <summary>
        /// Both time picker focus handlers set App.isTimerChange and isStartPicker to true. Nothing
        /// in these handlers sets isStartPicker back to false, so once either picker has had focus,
        /// later Time changes are also reported.
        /// </summary>
        private void StartTimePicker_Focused(object sender, FocusEventArgs e)
        {
            App.isTimerChange = true;
            isStartPicker = true;
        }

        private void EndTimePicker_Focused(object sender, FocusEventArgs e)
        {
            App.isTimerChange = true;
            isStartPicker = true;
        }

        /// <summary>
        /// Reacts only to changes of the Time property, and only after a focus handler has set
        /// isStartPicker.
        /// </summary>
        private void MyTimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName && isStartPicker)
            {                
                App.isTimerChange = true;
            }
        }

        private void EndTimePicker_UnFocused(object sender, FocusEventArgs e)
        {

        }


        /// <summary>
        /// Duration entry handlers: each passes its own day's collection to CommonDuration when the
        /// entry loses focus.
        /// </summary>
        private async void Duration_M_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetMondaySubItems);
        }

        private async void Duration_T_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetTusedaySubItems);
        }

        private async void Duration_W_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetWendsdaySubItems);

        }

        private async void Duration_TH_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetThursdaySubItems);

        }

        private async void Duration_F_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetFridaySubItems);

        }

        private async void Duration_S_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetSaturdaySubItems);

        }

        private async void Duration_SUN_UnFocused(object sender, FocusEventArgs e)
        {
            CommonDuration(sender, viewModel.TimeSheetSundaySubItems);

        }

        /// <summary>
        /// Checks the hours typed into a duration entry against the span from StartTime to EndTime.
        /// The check is skipped when the text is empty, totalHours is not above 0, or
        /// TotalWorkdurationString ends with "." (an unfinished decimal). A sender that is not a
        /// RoundedEntry throws at the BindingContext read, and nothing here catches it.
        /// </summary>
        private async void CommonDuration(object sender, ObservableCollection<TimeEntry> UICollection)
        {
            var _durationEntry = sender as RoundedEntry;
            var _itemBinded = (_durationEntry).BindingContext as TimeEntry;
            if (!string.IsNullOrEmpty(_durationEntry.Text))
            {
                if (_itemBinded.totalHours > 0 && !_itemBinded.TotalWorkdurationString.EndsWith("."))
                {
                    // Both times are rebuilt by parsing their string form. A value that does not
                    // parse throws FormatException, which is not caught in this method.
                    DateTime _start = DateTime.Parse(_itemBinded.StartTime.ToString());
                    DateTime _end = DateTime.Parse(_itemBinded.EndTime.ToString());

                    // An end earlier than the start counts as the next day: a start at 22:00 and
                    // an end at 02:00 give a 4 hour span instead of -20.
                    if (_start > _end)
                        _end = _end.AddDays(1);
                    TimeSpan duration1 = _end.Subtract(_start);
                    // Text that is not a number ends the check silently, leaving the entry as
                    // typed.
                    if (!double.TryParse(_durationEntry.Text, out double enteredHours))
                        return;
                    // The span is rounded to two decimals before comparing. For example, 1 h 20
                    // min becomes 1.33, so 1.34 is rejected and 1.33 is accepted. This check runs
                    // first; the 24 hour check is reached only when the typed value fits inside
                    // the span.
                    if (Math.Round(duration1.TotalHours, 2) < enteredHours &&
                        !_itemBinded.TotalWorkdurationString.EndsWith("."))
                    {
                        await DisplayAlert("Info", "Duration must be less than or equal to start and end time difference", "OK");
                        // After either alert the entry is emptied, so the rejected value is not
                        // kept.
                        _durationEntry.Text = string.Empty;
                    }
                    else if (enteredHours >= 24)
                    {
                        await DisplayAlert("Info", "Duration must be less than 24 hours", "OK");
                        _durationEntry.Text = string.Empty;
                    }
                    }

            }

        }

        #endregion
    }
}
