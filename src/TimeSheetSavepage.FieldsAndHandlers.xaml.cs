/*
 * Lets the user edit one day's time entries. The constructor builds a DailyTimeSheetViewModel from
 * the day's TimeEntry rows and the parent TimeSheetPageVM. Each handler reads its row from the
 * control's BindingContext and changes the matching item in viewModel.UICollection by RowId. The
 * rowid field carries the row being edited across navigation: Project_tapped stores it before
 * opening project search, and OnAppearing passes it to BindProjectID when a project has been
 * picked. A comments popup and an approvals popup are shown and hidden through view-model flags,
 * and the list height is kept at 370 per row; saving checks mandatory fields, placeholder choices,
 * Validation() and a 24-hour total before popping the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("D:\\2021\\Sandbox\\JalveTo\\JalveTo\\Views\\TimeSheet\\TimeSheetSavepage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TimeSheetSavepage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Binding context created in the constructor; every handler reads and writes rows through
        /// its UICollection.
        /// </summary>
        private DailyTimeSheetViewModel viewModel;
        
        /// <summary>
        /// RowId of the row last touched by the project label, category picker or task picker;
        /// OnAppearing passes it to BindProjectID on return from project search.
        /// </summary>
        private int rowid;
        
        public bool _isFocusedStartTimer;
        
        public bool _isFocusedEndTimer;
        
        /// <summary>
        /// Parent page's view model; it supplies AllocationDetails for project search and task
        /// lookups, and IsHoliday for the delete prompt.
        /// </summary>
        private TimeSheetPageVM _previousViewModel;
        
        /// <summary>
        /// Set by AddMore_Tapped and consumed once by Duration_Focused, which then unfocuses the
        /// duration entry and clears it.
        /// </summary>
        public bool _isAddMoreClicked;
        
        /// <summary>
        /// Set when either time picker gains focus and cleared in OnAppearing;
        /// MyTimePicker_PropertyChanged only raises App.isTimerChange while it is true.
        /// </summary>
        private bool isStartPicker;
        
        /// <summary>
        /// Row whose comments are open in the popup; UpdateCollection writes the popup text back to
        /// items with this RowId.
        /// </summary>
        private TimeEntry commentstimeEntry;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private JalveTo.Views.Controls.CustomNavigationBar NavbarControl;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private CustomListView ui_listView;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentView commentsPopupView;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label lblTitle;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Image imgcomment;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Frame st_comments;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private CustomFeedbackEditor cfe_Comments;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label lblErrorMessage;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button btnAdd;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentView InfoPopupView;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ListView ApprovalDetailsList;
        
        public TimeSheetSavepage(TimeSheetPageVM viewmodels, System.Collections.Generic.List<TimeEntry> daywiseitems) {
            this.InitializeComponent();
            this._previousViewModel = viewmodels;
            NavigationPage.SetBackButtonTitle(this, "");
            // The page title comes from the date of the first entry in the list, formatted as full
            // weekday name, short month, two-digit day and year.
            var minDate = Convert.ToDateTime(daywiseitems.Select(s => s.timeEntryDate).FirstOrDefault());
            Title = minDate.ToString("dddd MMM dd yyyy");
            this.viewModel = new DailyTimeSheetViewModel(daywiseitems, viewmodels);
            // The binding context is set before TitleDate, so the bound view model receives the
            // title through its own property.
            this.BindingContext = this.viewModel;
            this.viewModel.TitleDate = Title;
        }
        
        /// <summary>
        /// Runs on first display and again on return from the project search page.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            // Resets the picker state so time changes only count after a picker is focused again.
            this.isStartPicker = false;
            App.isTimerChange = false;
            // A non-empty selected project ID means a project was picked, so it is bound to the
            // row saved in rowid; otherwise only the list height is recomputed.
            if (!string.IsNullOrEmpty(App.timeSheetSelectedProjectID)) {
                this.viewModel.BindProjectID(this.rowid, this._previousViewModel);
            }
            else {
                NestedScrollEnable();
            }
        }
        
        private void BackArrow_Tapped(object sender, global::System.EventArgs e) {
            base.Navigation.PopAsync();
        }
        
        /// <summary>
        /// Handles both adding and deleting rows; the file name of the tapped image decides which.
        /// </summary>
        private async void AddMore_Tapped(object sender, global::System.EventArgs e) {
            try {
                this._isAddMoreClicked = true;
                global::Xamarin.Forms.Image image = sender as global::Xamarin.Forms.Image;
                // When the tap lands on the surrounding StackLayout, its first child is taken as
                // the image.
                if ((image == null)) {
                    image = ((global::Xamarin.Forms.Image)((global::Xamarin.Forms.StackLayout)(sender)).Children[0]);
                }
                
                var commentsItem = image.BindingContext as TimeEntry;
                var imgSrc = image.Source as FileImageSource;
                // The "more" icons mean add; any other icon means delete the bound row.
                if ((imgSrc.File == "more.png" || imgSrc.File == "more_lgt.png")) {
                    if (await DisplayAlert("Alert", "Do you want to add more projects?", "Yes", "No"))
                    {
                        // A row is added only when every existing row has a category, a positive
                        // duration and a project ID.
                        if (this.viewModel.UICollection.Any(s => (String.IsNullOrEmpty(s.SelectedCategory) || s.TotalWorkduration <= 0.0 || String.IsNullOrEmpty(s.projectId))))
                        {
                            await DisplayAlert("Alert", "Please fill the mandatory fields", "OK");
                        }
                        else if (this.viewModel.Validation()) {
                            this.viewModel.AddMoreRows();
                            // Grows the list by one row height (370) to match the new row.
                            EnableNestedScroll(true);
                        }
                    }
                }
                else {
                    var deleteMsg = "Are you sure you want to delete the project?";
                    var yes = "Yes";
                    var no = "No";
                    // Holiday entries get a stronger warning and different button labels before
                    // deletion.
                    if (_previousViewModel.IsHoliday(commentsItem))
                    {
                        deleteMsg = "Are you sure you want to delete this record? Delete action can be reversed only with an iSolve ticket";
                        yes = "Yes, Delete it";
                        no = "No, Cancel it";
                    }
					
					if (await DisplayAlert("Alert", deleteMsg, yes, no))
                    {
                        // With more than one row, the tapped row is removed and the list shrinks
                        // by 370. The last row is never removed; the collection is instead reset
                        // to its initial rows and the height recomputed from the count.
                        if (this.viewModel.UICollection.Count > 1) {
                            this.viewModel.RemoveRows(e, commentsItem);
                            EnableNestedScroll(false);
                        }
                        else if (this.viewModel.UICollection.Count <= 1) {
                            this.viewModel.UICollection.Clear();
                            this.viewModel.AddInitialRows();
                            NestedScrollEnable();
                        }
                    }
                }
                
                // Left set so the next focus on a duration entry is dropped by Duration_Focused.
                this._isAddMoreClicked = true;
            }
            catch (Exception ex) {
            }
        }

        /// <summary>
        /// Focusing a picker marks the timer as changed and lets MyTimePicker_PropertyChanged keep
        /// raising the flag on later time changes.
        /// </summary>
        private void StartTimePicker_Focused(object sender, FocusEventArgs e)
        {
            App.isTimerChange = true;
            this.isStartPicker = true;
        }

        private void MyTimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to changes of the Time property, and only after a picker has been
            // focused.
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName && isStartPicker)
            {
                App.isTimerChange = true;
            }
        }

        private void StartTimePicker_UnFocused(object sender, FocusEventArgs e)
        {
        }

        private void EndTimePicker_Focused(object sender, FocusEventArgs e)
        {
            App.isTimerChange = true;
            this.isStartPicker = true;
        }

        private void EndTimePicker_UnFocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// The clock image shares a StackLayout with the picker; focusing the first child opens the
        /// picker.
        /// </summary>
        private void StartTimePicker_ImageTapped(object sender, EventArgs e)
        {
            var imgView = sender as Image;
            var nextEntry = (imgView.ParentView as StackLayout).Children[0];
            nextEntry.Focus();

        }

        private void EndTimePickerImage_Tapped(object sender, EventArgs e)
        {
            var imgView = sender as Image;
            var nextEntry = (imgView.ParentView as StackLayout).Children[0];
            nextEntry.Focus();
        }

        /// <summary>
        /// Checks the typed duration against the span between the row's start and end times, then
        /// stores it in the matching row.
        /// </summary>
        private async void Duration_UnFocused(object sender, FocusEventArgs e) {
            var _durationEntry = sender as RoundedEntry;
            var _selectedItem = _durationEntry.BindingContext as TimeEntry;

            if (_selectedItem == null) {
                return;
            }
            
            // The check is skipped while the bound duration text ends with ".", so a partly typed
            // decimal such as "2." is not rejected or overwritten.
            if(_selectedItem != null && _selectedItem.totalHours > 0 && !string.IsNullOrEmpty(_durationEntry.Text) && !_selectedItem.TotalWorkdurationString.EndsWith(".")) {
                DateTime start, end;
                start = DateTime.Parse(_selectedItem.StartTime.ToString());
                end = DateTime.Parse(_selectedItem.EndTime.ToString());
                // An end before the start is taken as crossing midnight; for example, 22:00 to
                // 02:00 becomes 4 hours.
                if (start > end)
                    end = end.AddDays(1);
                TimeSpan difference = end.Subtract(start);
                // Rounded to two decimals; for example, 09:00 to 17:20 gives 8.33.
                var totattimeSpam = Math.Round(difference.TotalHours,2);

                // Text that is not a number, or that exceeds the span, is cleared, and the step
                // below then stores 0.
                if (!double.TryParse(_durationEntry.Text, out var enteredHours) || enteredHours > totattimeSpam) {
                    await DisplayAlert("Alert", "Duration must be less than start time and end time difference","OK");
                    _durationEntry.Text = string.Empty;
                }
            }

            // Parsed hours go to the first row with the same RowId; empty or unparseable text
            // stores 0, unless the text ends with ".".
            if (!string.IsNullOrEmpty(_durationEntry.Text) && !_selectedItem.TotalWorkdurationString.EndsWith(".") && double.TryParse(_durationEntry.Text, out var typedHours))
                this.viewModel.UICollection.Where(s => s.RowId == _selectedItem.RowId).FirstOrDefault().TotalWorkduration = typedHours;
            else if (!_selectedItem.TotalWorkdurationString.EndsWith("."))
                this.viewModel.UICollection.Where(s => s.RowId == _selectedItem.RowId).FirstOrDefault().TotalWorkduration = 0;
        }

        /// <summary>
        /// Checks run in order and only the first failure is shown: missing fields, placeholder
        /// selections, Validation(), then the daily total.
        /// </summary>
        private async void AddButton_Clicked(object sender, EventArgs e)
        {

            if (this.viewModel.UICollection.Any(s => (string.IsNullOrEmpty(s.SelectedCategory) || s.TotalWorkduration <= 0 || string.IsNullOrEmpty(s.projectId))))
            {
                await DisplayAlert("Alert", "Please fill the mandatory fields", "OK");
            }
            else if (this.viewModel.UICollection.Any(s => (s.projectId == "--Select Project" || s.projectId == "--Select Project--" || s.SelectedCategory == "--Select Type--")))
            {
                await DisplayAlert("Alert", "Please select valid a project and type", "OK");
            }

            else if (this.viewModel.Validation())
            {
                // The total of all rows must not exceed 24; for example, 8 + 8 + 8.5 = 24.5 is
                // rejected, while exactly 24 is accepted.
                var RoundOff = this.viewModel.UICollection.Sum(s => s.TotalWorkduration);
                
                if (RoundOff <= 24) {
                    // The summary view model is updated before popping, so the previous page shows
                    // the new totals.
                    this.viewModel.UpdatingSummaryPageVM();
                    await this.Navigation.PopAsync();
                }
                else {
                    await DisplayAlert("Alert", "Total work duration must be less than or equal to 24 hours ", "OK");
                }
            }
        }
        
        private void Project_tapped(object sender, EventArgs e)
        {
            var lblVal = (sender as Label);
            var item = lblVal.BindingContext as TimeEntry;

            
            // Saved so OnAppearing can bind the chosen project to this row after the search page
            // returns.
            rowid = item.RowId;

            this.Navigation.PushAsync(new TimeSheetProjectSearchpage(this._previousViewModel.AllocationDetails, this._previousViewModel));
        }
        
        private void CategoryPicker_FocusedEvent(object sender, FocusEventArgs e)
        {
            var _pickeritem = sender as RoundedPicker;
            var ParentItem = _pickeritem.BindingContext as TimeEntry;

            // The row is recorded even without a project; the alert only warns and does not block
            // the picker.
            this.rowid = ParentItem.RowId;

            if (String.IsNullOrEmpty(ParentItem.projectId))
            {
                this.DisplayAlert("Alert", "Please select a project ID", "OK");
            }
        }
        
        /// <summary>
        /// Clearing the selection removes the highlight and lets the same row be tapped again.
        /// </summary>
        private void Ui_listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
        
        private void Duration_Focused(object sender, FocusEventArgs e)
        {
            App.isTimerChange = true;
            // Drops the focus once right after an add or delete, so the new layout does not open
            // the keyboard on a duration entry.
            if (_isAddMoreClicked)
            {
                (sender as RoundedEntry).Unfocus();
                _isAddMoreClicked = false;
            }
        }
        
        private void CommentsMonday_Tapped(object sender, EventArgs e)
        {
            try {
                commentstimeEntry = new TimeEntry();
                var stackView = sender as StackLayout;
                var commentsItem = stackView.BindingContext as TimeEntry;
                var imgSrc = (stackView.Children[0] as Image).Source as FileImageSource;
                // Clears the popup state first, including IsEnableCommentPopup, which is set to
                // true again below.
                ClearPopText();
                commentstimeEntry = commentsItem;
                if (commentstimeEntry != null) {
                    AddPopText(commentstimeEntry.comments);
                }
                this.viewModel.IsEnableCommentPopup = true;
            }
            catch (Exception ex) {
            }
        }
        
        /// <summary>
        /// Resets the comment text, hides the error label and closes the comments popup.
        /// </summary>
        private void ClearPopText() {
            this.viewModel.CommentsText = string.Empty;
            this.lblErrorMessage.IsVisible = false;
            this.viewModel.IsEnableCommentPopup = false;
        }
        
        private void AddPopText(string addComments) {
            this.viewModel.CommentsText = addComments;
        }
        
        private void BtnCancel_Clicked(object sender, EventArgs e) {
            ClearPopText();
        }
        
        /// <summary>
        /// With text, the row gets the selected comment icon and the popup closes. With empty text,
        /// the row's comment is cleared, its icon is reset and the popup stays open showing the
        /// error.
        /// </summary>
        private void BtnAdd_Clicked(object sender, EventArgs e) {
            if (!String.IsNullOrEmpty(viewModel.CommentsText)) {
                UpdateCollection(Models.Config.GetSelectedCommentImageName);
                ClearPopText();
                return;
            }

            var updateIcon = Models.Config.GetCommentImageName;
            UpdateCollection(updateIcon);
            this.lblErrorMessage.IsVisible = true;
            return;
        }

        /// <summary>
        /// Copies the popup text and the given icon name to every collection item whose RowId
        /// matches the open entry; it does nothing when no entry is open.
        /// </summary>
        private void UpdateCollection(string updateIcon= "ic_comment")
        {
			if ((commentstimeEntry != null))
			{
				var updateEntry = this.viewModel.UICollection.Where(x => x.RowId == commentstimeEntry.RowId)
					.ToList();
				if ((updateEntry != null) && updateEntry.Count > 0)
					updateEntry.ForEach((c) =>
					{
                        c.comments = this.viewModel.CommentsText;

                        c.CommentsImg = updateIcon;
					});
			}
		}
        
        /// <summary>
        /// Keeps the popup icon in step with the editor: blank text shows the plain icon, and any
        /// text shows the selected icon, enables Add and hides the error. Blank text does not
        /// disable Add.
        /// </summary>
        private void Cfe_Comments_TextChanged(object sender, object e)
        {
            var editor = sender as Editor;
            if(editor is not null)
            {
                if(string.IsNullOrWhiteSpace(editor.Text))
                {
                    string updateIcon = Models.Config.GetCommentImageName;
                    // The icon is reassigned only when its file name differs, which avoids
                    // needless image reloads while typing.
                    var _filename = (imgcomment.Source as FileImageSource).File;
                    if(_filename != updateIcon)
                    {
                        imgcomment.Source = updateIcon;
                    }
                }
                else
                {
                    btnAdd.IsEnabled = true;
                    lblErrorMessage.IsVisible = false;
                    var _filename = (imgcomment.Source as FileImageSource).File;
                    if(_filename != Models.Config.GetSelectedCommentImageName)
                    {
                        imgcomment.Source = Models.Config.GetSelectedCommentImageName;
                    }

                }
            }
        }
        
        /// <summary>
        /// Lists one row per projectId that has an approver and a status other than Saved or
        /// Rejected; the first row of each group is used.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var data = this.viewModel.UICollection.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && (x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected")).GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();

            // With no such rows the popup is closed and its list emptied instead of being shown
            // blank.
            if (data.Count > 0) {
                this.viewModel.ApprovalDetails = data;
                this.viewModel.IsEnableInfoPopup = true;
            }
            else {
                ClearApprovalPopText();
            }
        }
        
        private void ClearApprovalPopText() {
            this.viewModel.IsEnableInfoPopup = false;
            this.viewModel.ApprovalDetails = new System.Collections.ObjectModel.ObservableCollection<TimeEntry>();
        }
        
        private void Button_Clicked_OK(object sender, EventArgs e) {
            ClearApprovalPopText();
        }
        
        private void LstApproval_ItemTapped(object sender, ItemTappedEventArgs e) {
            (sender as ListView).SelectedItem = null;
        }
        
        /// <summary>
        /// Sets the list height to 370 per row so it fits inside the outer scroll; for example, 3
        /// rows give 1110, while 0 or 1 row give 370.
        /// </summary>
        private void NestedScrollEnable() {
            if (this.viewModel.UICollection.Count > 1)
                this.ui_listView.HeightRequest = this.viewModel.UICollection.Count * 370;
            else
                this.ui_listView.HeightRequest = 370;
        }
        
        /// <summary>
        /// Adjusts the height by one row relative to its current value, so it stays right only if
        /// the height already matched the row count.
        /// </summary>
        private void EnableNestedScroll(bool isAddorDelete)
        {
            if (isAddorDelete)
            {
                this.ui_listView.HeightRequest += 370;
            }
            else
            {
                this.ui_listView.HeightRequest -= 370;
            }
        }
        
        /// <summary>
        /// When the row is flagged with isTaskListChange, its task selection is reset and its task
        /// list is reloaded for the row's project. Nothing happens unless the picker has a
        /// selection and the row has a real project and a category.
        /// </summary>
        private void TaskPicker_FocusedEvent(object sender, FocusEventArgs e)
        {
            try
            {
                var pickeritem = sender as RoundedPicker;
                var _itemBinded = pickeritem.BindingContext as TimeEntry;
                if (pickeritem != null && pickeritem.SelectedItem != null)
                {
                    if (_itemBinded != null && !string.IsNullOrEmpty(_itemBinded.projectId) &&  _itemBinded.projectId != "--Select Project--" && !string.IsNullOrEmpty(_itemBinded.SelectedCategory)) {
                        rowid = _itemBinded.RowId;
                        if (_itemBinded.isTaskListChange) {
                            var _allocationAvailable = _previousViewModel.AllocationDetails.Where(x => x.projectId == _itemBinded.projectId).FirstOrDefault();
                            // Falls back to Config's default task list when the project has no
                            // allocation or no tasks.
                            var tasks = _allocationAvailable?.taskLists?.tasks == null ? Models.Config.GetDefaultTask() : _allocationAvailable?.taskLists?.tasks.Select(x => x.taskDesc).ToList();
                            this.viewModel.UICollection.Where(s => s.RowId == rowid).ToList().ForEach(c =>
                            {
                                c.task = string.Empty;
                                c.taskDesc   = string.Empty;
                                c.taskIndex = 0;
                                c.TaskList = tasks;
                            });
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }
        
        /// <summary>
        /// Looks up the task ID for a description within a project's allocation. It returns "0" for
        /// an empty project, no allocation, no task list or no match, and also when SingleOrDefault
        /// throws because two tasks share the description.
        /// </summary>
        private  string GetTaskId(string projectid, string taskdesc) {
            AllocationDetail allocationAvailable = null;
            string taskid = "0";
            if (!string.IsNullOrEmpty(projectid)) {
                try {
                    allocationAvailable = _previousViewModel.AllocationDetails.Where(x => x.projectId == projectid)?.FirstOrDefault();
                    if (allocationAvailable?.taskLists?.tasks == null) {
                        taskid = "0";
                    }
                    else {
                        var taskexists = allocationAvailable.taskLists.tasks.Where(x => x.taskDesc == taskdesc)?.SingleOrDefault();
                        taskid = taskexists?.taskId ?? "0";
                    }
                }
                catch (Exception ex) {
                    taskid = "0";
                }
            }
            else {
                return "0";
            }
            return taskid;
        }
        /// <summary>
        /// Stores the picked task's description and its looked-up ID (or "0") on the first row
        /// matching the picker's RowId.
        /// </summary>
        private void TaskSelected_ChangedEvent(object sender, EventArgs e) {
            try {
                var taskpicker = sender as RoundedPicker;
                var itemEntryBinded = taskpicker.BindingContext as TimeEntry;
                if (taskpicker != null && taskpicker.SelectedItem != null) {
                    if (itemEntryBinded != null && !String.IsNullOrEmpty(itemEntryBinded.projectId) && itemEntryBinded.projectId != "--Select Project--") {
                    rowid = itemEntryBinded.RowId;
                    var taskid = GetTaskId(itemEntryBinded.projectId, taskpicker.SelectedItem.ToString());

                    var updItem = this.viewModel.UICollection.Where(s => s.RowId == rowid).FirstOrDefault();
                    if (updItem != null) {
                        updItem.SelectedTask = taskpicker.SelectedItem.ToString();
                        updItem.task = taskid;
                        updItem.taskDesc = taskpicker.SelectedItem.ToString();
                    }
                   }
                }
            }
            catch (Exception ex) {
            }
        }


    }
}
