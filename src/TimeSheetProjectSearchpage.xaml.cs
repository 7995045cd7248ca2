/*
 * Lets the user pick a project for a timesheet, either from the projects allocated to them or by
 * searching all projects, and shows the matches through a TimeSheetProjectViewModel. The shared
 * TimeSheetPageVM caches both lists, so switching modes reuses earlier results instead of fetching
 * again. The isAllocationProjects flag decides whether typed text filters the allocated list
 * locally or queries the server for all projects. Tapping a project records its id on App and,
 * when the page was opened for a specific timesheet row, writes the project into that row before
 * closing the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalveTo.ViewModels.TimeSheetVM;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetProjectSearchpage : ContentPage
    {
        TimeSheetProjectViewModel _viewModel;
        ObservableCollection<TimeEntry> UICollection;
        TimeEntry _selectedRow;
        TimeSheetWeeklyVM _prvViewMode;
        /// <summary>
        /// Starts true, so the page opens in allocated-projects mode and search text filters
        /// locally until the user picks all projects.
        /// </summary>
        bool isAllocationProjects=true;
        TimeSheetPageVM _summaryPageVM;
        public TimeSheetProjectSearchpage(List<AllocationDetail> projectItems, ObservableCollection<TimeEntry> items = null, TimeEntry selectedRow = null, TimeSheetWeeklyVM vm = null,
            TimeSheetPageVM summaryPageVM = null)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            UICollection = items;
            _selectedRow = selectedRow;
            _prvViewMode = vm;
            _summaryPageVM = summaryPageVM;
            try
            {
               // The load is started without being awaited, so the constructor continues and
               // builds the view model while the fetch is still running.
               GetAllocationProjects().GetAwaiter();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            
            // The view model is assigned only after the load has started, which is why
            // GetAllocationProjects checks _viewModel for null before writing to it.
            _viewModel = new TimeSheetProjectViewModel(projectItems);
            BindingContext = _viewModel;
        }

        public TimeSheetProjectSearchpage(List<AllocationDetail> projectItems, TimeSheetPageVM summaryPageVM = null)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            _summaryPageVM = summaryPageVM;
            try
            {
                GetAllocationProjects().GetAwaiter();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            _viewModel = new TimeSheetProjectViewModel(projectItems);
            BindingContext = _viewModel;
        }

        private async Task GetAllocationProjects()
        {
            // A fetch happens only when the cached list exists but is empty; a null list skips the
            // fetch entirely.
            if (_summaryPageVM.AllocationDetails != null && _summaryPageVM.AllocationDetails.Count <= 0)
            {
                Spinner.IsVisible = true;
                Spinner.IsRunning = true;
                List<AllocationDetail> _projectDetails = await _summaryPageVM.GetProjectAllocation(_summaryPageVM.StartWeek, true);
                Spinner.IsVisible = false;
                Spinner.IsRunning = false;
                if (_projectDetails != null)
                {
                    if (_projectDetails.Count > 0)
                    {
                        // The result is cached on the shared summary view model, so
                        // Allocated_ProjectsTapped can later show it without another request.
                        _summaryPageVM.AllocationDetails = _projectDetails;
                        if (_viewModel != null && isAllocationProjects)
                        {
                            _viewModel.Projects = _projectDetails.ToObservableCollection();
                        }
                    }
                }
                _summaryPageVM.OperationInProgress = false;
            }
        }
        async void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isAllocationProjects)
            {
                if (string.IsNullOrWhiteSpace(e.NewTextValue) || string.IsNullOrEmpty(e.NewTextValue))
                {
                    _viewModel.IsAllProjectInfo = true;
                }
                else
                {
                    // Server search runs only from four characters onward: typing "abc" just shows
                    // the all-projects hint, while "abcd" queries GetAllProjects with that text.
                    if (e.NewTextValue.Length >= 4)
                    {
                        _viewModel.IsAllProjectInfo = false;
                        Spinner.IsVisible = true;
                        Spinner.IsRunning = true;
                        List<AllocationDetail> _projectDetails = await _summaryPageVM.GetAllProjects(_summaryPageVM.StartWeek, e.NewTextValue);
                        _summaryPageVM.OperationInProgress = false;
                        Spinner.IsVisible = false;
                        Spinner.IsRunning = false;
                        if (_projectDetails != null && _projectDetails.Count > 0)
                        {
                            _viewModel.Projects = _projectDetails.ToObservableCollection();
                        }
                        else
                        {
                            // An empty or null result clears the list, so results from an earlier
                            // search are not left on screen.
                            _viewModel.Projects = new ObservableCollection<AllocationDetail>();
                        }
                    }
                    else
                    {
                        _viewModel.IsAllProjectInfo = true;
                    }
                }
            }

            else
            {
                // In allocated mode the view model filters the projects it already holds, without
                // a server call.
                _viewModel.SearchBarItems(e.NewTextValue);
            }
        }

        void SearchNewsView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void SearchNewsView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var newsFeed = e.Item as AllocationDetail;
                // The chosen id is stored on App whichever constructor created the page.
                App.timeSheetSelectedProjectID = newsFeed.projectId;
                // Only the constructor that receives the row, the collection and both view models
                // sets all four, so only then is the tapped project written into the timesheet
                // row.
                if (_selectedRow != null && UICollection != null && _prvViewMode != null && _summaryPageVM != null)
                {
                    _prvViewMode.BindProjectID(_selectedRow.RowId, _summaryPageVM, UICollection, newsFeed);
                }
                Navigation.PopAsync();
            }

            catch (Exception ex)
            {
                // The alert and the pop without animation are marshalled to the main thread before
                // they touch the UI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Cancel");
                    Navigation.PopAsync(false);
                    return;
                });
            }
        }
        async void Allocated_ProjectsTapped(object sender, EventArgs e)
        {
            isAllocationProjects = true;
            _viewModel.IsAllProjectInfo = false;
            allocated_img.Source = "ic_radio_checked";
            all_projected.Source = "ic_radio_unchecked";
            if (_summaryPageVM == null)
            {
                return;
            }
            // The cached allocations are reused when present; otherwise they are fetched for the
            // summary's StartWeek.
            if (_summaryPageVM.AllocationDetails == null || _summaryPageVM.AllocationDetails.Count <= 0)
            {
                Spinner.IsVisible = true;
                Spinner.IsRunning = true;
                List<AllocationDetail> _projectDetails = await _summaryPageVM.GetProjectAllocation(_summaryPageVM.StartWeek, true);
                _summaryPageVM.OperationInProgress = false;
                Spinner.IsVisible = false;
                Spinner.IsRunning = false;
                if (_projectDetails != null)
                {
                    if (_projectDetails.Count > 0)
                    {
                        // An empty result is shown but not cached, so the next tap on this option
                        // fetches again.
                        _summaryPageVM.AllocationDetails = _projectDetails;
                    }
                    _viewModel.Projects = _projectDetails.ToObservableCollection();
                }
            }
            else
            {
                _viewModel.Projects = _summaryPageVM.AllocationDetails.ToObservableCollection();
            }
        }

        async void All_ProjectsTapped(object sender, EventArgs e)
        {
            isAllocationProjects = false;
            _viewModel.IsAllProjectInfo = true;
            all_projected.Source = "ic_radio_checked";
            allocated_img.Source = "ic_radio_unchecked";
            // This option never fetches: it shows whatever AllProjectDetails holds, and an empty
            // cache leaves an empty list until a search of at least four characters fills it.
            if (_summaryPageVM.AllProjectDetails.Count <= 0)
            {
                _viewModel.Projects = new ObservableCollection<AllocationDetail>();
            }
            else
            {
                _viewModel.Projects = _summaryPageVM.AllProjectDetails.ToObservableCollection();
            }
        }
    }
}
