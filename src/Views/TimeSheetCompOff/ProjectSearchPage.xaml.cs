/*
 * Lets the user pick a project for a comp-off timesheet and writes the chosen project id back to
 * the view model that opened the page. A segmented control switches between two modes, tracked by
 * isAllocationProjects. In allocated mode the list is loaded once, cached in the view model's
 * AllocationDetails and filtered locally as the user types. In all-projects mode each search with
 * at least four characters goes to GetAllProjects. Both modes replace the view model's Projects
 * collection and call RemoveGlbalItem after loading a non-empty list; tapping a row stores its id
 * and pops the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels.CompOffVM;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using SegmentedControl.FormsPlugin.Abstractions;
using JalveTo.Views.Controls;
using System.Net.Http;

namespace JalveTo.Views.TimeSheetCompOff

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectSearchPage : ContentPage
    {
        ProjectSearchVM _viewModel;
        TimeSheetCompOffVM _previousVieModel;
        /// <summary>
        /// Starts true, so typing filters the allocated list until the user picks the other
        /// segment.
        /// </summary>
        bool isAllocationProjects = true;
        public ProjectSearchPage(TimeSheetCompOffVM previousVieModel)
        {
            InitializeComponent();         
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel = new ProjectSearchVM();
            BindingContext = _viewModel;
            // Kept so the tapped row's project id can be written back to the calling page's view
            // model.
            _previousVieModel = previousVieModel;
        }

        private async void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // In all-projects mode the search runs through the view model's GetAllProjects
                // instead of local filtering.
                if(isAllocationProjects == false)
                {
                    // Empty or whitespace-only text returns early, so the list from the previous
                    // search stays on screen.
                    if(string.IsNullOrWhiteSpace(e.NewTextValue)||string.IsNullOrEmpty(e.NewTextValue))
                    {
                        return;
                    }
                    // Short text such as "ab" makes no request and falls through to the return
                    // below; "abcd" requests projects matching that text for today's date.
                    if(e.NewTextValue.Length>= 4)
                    {
                        Spinner.IsVisible = true;
                        Spinner.IsRunning = true;
                        var searchedProjects = await _viewModel.GetAllProjects(DateTime.Now.Date, e.NewTextValue);
                        Spinner.IsVisible = false;
                        Spinner.IsRunning = true;
                        if (searchedProjects != null && searchedProjects.Count > 0)
                        {
                            if (searchedProjects.Count > 0)
                            {
                                _viewModel.Projects = searchedProjects.ToObservableCollection();
                                _viewModel.RemoveGlbalItem();
                            }
                        }
                        else
                        {
                            // A null or empty result clears the list.
                            _viewModel.Projects = new ObservableCollection<AllocationDetail>();
                        }
                    }
                    return;
                }
                // Reached only in allocated mode, where filtering of the loaded list is left to
                // the view model.
                _viewModel.SearchBarItems(e.NewTextValue);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the awaited request, is logged and not shown
                // to the user.
                Config.WriteLogInfo("Project_Search", ex.Message, "", "", "ProjectSearchPage", "");
            }
        }
     
        
        /// <summary>
        /// Setting SelectedItem back to null removes the highlight, so the row does not stay
        /// selected.
        /// </summary>
        void SearchNewsView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {            
            ((ListView)sender).SelectedItem = null;
        }
        void SearchNewsView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {                
                // A tapped item that is not an AllocationDetail gives null here, throws, and ends
                // in the catch below.
                var projectId = (e.Item as AllocationDetail).projectId;
                _previousVieModel.ProjectID = projectId.ToString();
                Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                // The alert and the pop run on the main thread; the page closes after any failure.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Cancel");                    
                    this.Navigation.PopAsync(false);

                }
                );
                Config.WriteLogInfo("Project_listTapped", ex.Message, "", "", "ProjectSearchPage", "");
            }

        }
        /// <summary>
        /// Segment 0 shows allocated projects and segment 1 all projects; any other index is
        /// ignored.
        /// </summary>
        void Handle_ValueChanged(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            switch(e.NewValue)
            {
                case 0:
                    AllocatedProjectsTapped();
                    break;
                case 1:
                    AllProjectsTapped();
                    break;
                default:
                    return;
            }
        }
        public async void AllocatedProjectsTapped()
        {
            try
            {
                isAllocationProjects = true;
                _viewModel.IsAllProjectInfo = false;
                // An empty cache means the allocated projects have not been fetched yet. Once a
                // non-empty result is stored in AllocationDetails, later switches reuse it without
                // another request.
                if (_viewModel.AllocationDetails.Count <= 0)
                {
                    Spinner.IsVisible = true;
                    Spinner.IsRunning = true;
                    var projects = await _viewModel.GetAllocatedPoject();
                    Spinner.IsVisible = false;
                    Spinner.IsRunning = false;
                    if (projects != null && projects.Count > 0)
                    {
                        _viewModel.AllocationDetails = projects;
                        _viewModel.Projects = projects.ToObservableCollection();
                        _viewModel.RemoveGlbalItem();
                    }
                    else
                    {
                        _viewModel.Projects = new ObservableCollection<AllocationDetail>();
                    }
                }
                else
                {
                    // The cached allocated list is copied into a new collection, so
                    // RemoveGlbalItem does not act on the cache itself.
                    _viewModel.Projects = _viewModel.AllocationDetails.ToObservableCollection();
                    _viewModel.RemoveGlbalItem();
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Allocated_Project", ex.Message, "", "", "ProjectSearch", "");
            }
        }
        public void AllProjectsTapped()
        {
            try
            {
                // Clears the no-data flag when switching to all projects.
                _viewModel.IsNoData = false;
                isAllocationProjects = false;                
                _viewModel.IsAllProjectInfo = true;
                // With no stored search results, the list stays empty until the user types a
                // search of at least four characters.
                if (_viewModel.AllProjectDetails.Count <= 0)
                {                   
                    _viewModel.Projects = new ObservableCollection<AllocationDetail>();
                }
                else
                {
                    _viewModel.Projects = _viewModel.AllProjectDetails.ToObservableCollection();
                    _viewModel.RemoveGlbalItem();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("All_Project", ex.Message, "", "", "ProjectSearch", "");

            }
        }
    }
}
