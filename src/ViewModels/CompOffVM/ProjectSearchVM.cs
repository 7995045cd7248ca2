/*
 * Supplies the project picker for a comp-off request. The constructor starts loading the user's
 * allocated projects from today. A successful, non-empty load is copied into a master list, and
 * GetProjects rebuilds the bound Projects collection from it. SearchBarItems filters a fresh
 * rebuild by project id prefix each time, so filtering never eats into the master list.
 * GetAllProjects is a separate query across all projects; its results are kept in
 * AllProjectDetails and are not mixed into Projects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo.ViewModels.CompOffVM
{
    public class ProjectSearchVM : BaseViewModel
    {
        /// <summary>
        /// Master copy of the allocated projects. Only a non-empty load in GetAllocatedPoject
        /// replaces it, and each search starts from it.
        /// </summary>
        List<AllocationDetail> _projectIDS = new List<AllocationDetail>();
        private bool isAllProjectInfo;
        public bool IsAllProjectInfo
        {
            get { return isAllProjectInfo; }
            // This setter and the two EmployeeType and IsAllocatedLabel setters raise
            // PropertyChanged on every assignment, even of the same value.
            set
            {
                isAllProjectInfo = value;
                OnPropertyChanged("IsAllProjectInfo");
            }
        }
        private string _errormessage;
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        private bool _isNoData;
        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                if (_isNoData != value)
                {
                    _isNoData = value;
                    OnPropertyChanged(nameof(IsNoData));
                }
            }
        }
        /// <summary>
        /// Public field; assigning it directly skips the change notification that Projects raises.
        /// </summary>
        public ObservableCollection<AllocationDetail> _project;
        public ObservableCollection<AllocationDetail> Projects
        {
            get
            {
                return _project;
            }
            set
            {
                if (_project != value)
                {
                    _project = value;
                    OnPropertyChanged("Projects");
                }
            }
        }
        public ObservableCollection<AllocationDetail> _projectItems;
        public ObservableCollection<AllocationDetail> ProjectsItems
        {
            get
            {
                return _projectItems;
            }
            set
            {
                if (_projectItems != value)
                {
                    _projectItems = value;
                    OnPropertyChanged("ProjectsItems");
                }
            }
        }
        List<AllocationDetail> allocationDetails = new List<AllocationDetail>();
        public List<AllocationDetail> AllocationDetails
        {
            get { return allocationDetails; }
            set
            {
                if (allocationDetails != value)
                {
                    allocationDetails = value;
                    OnPropertyChanged(nameof(AllocationDetails));
                }
            }
        }
        List<AllocationDetail> allProjectDetails = new List<AllocationDetail>();
        public List<AllocationDetail> AllProjectDetails
        {
            get { return allProjectDetails; }
            set
            {
                if (allProjectDetails != value)
                {
                    allProjectDetails = value;
                    OnPropertyChanged(nameof(AllProjectDetails));
                }
            }
        }
        private bool employeeType = true;
        public bool EmployeeType
        {
            get { return employeeType; }
            set { employeeType = value; OnPropertyChanged("EmployeeType"); }
        }
        private bool isAllocatedLabel;
        public bool IsAllocatedLabel
        {
            get { return isAllocatedLabel; }
            set { isAllocatedLabel = value; OnPropertyChanged("IsAllocatedLabel"); }
        }
        public ProjectSearchVM()
        {
            var t = MyProfile.type;
            if (!string.IsNullOrEmpty(t) && t == "Contractor")
            {
                EmployeeType = false;
                // Set through the field, so no change event fires for the label.
                isAllocatedLabel = true;
            }
            // Started but not awaited, so the constructor returns before any projects arrive.
            GetAllocatedPoject();
        }
        /// <summary>
        /// Narrows Projects to ids that start with the text, ignoring case: "ab" keeps "ABC-12" but
        /// not "XAB-1". Each call first rebuilds the full list, so typing or deleting characters
        /// always filters from every loaded project.
        /// </summary>
        public void SearchBarItems(string value)
        {
            try
            {
                if (!String.IsNullOrEmpty(value))
                {
                    GetProjects();
                    // If no load has ever succeeded, Projects is still null here and Any throws;
                    // the catch logs it and the list stays unset.
                    if (Projects.Any())
                    {
                        // The matches are copied into a list first, because the clear below
                        // empties the collection they come from.
                        var PItems = Projects.Where(s => s.projectId.ToLower().StartsWith(value.ToLower())).ToList();
                        // After GetProjects, Projects and ProjectsItems share one instance, so
                        // this clear empties ProjectsItems as well. Projects then gets a new
                        // collection, while ProjectsItems keeps the emptied one.
                        if (Projects.Any())
                            Projects.Clear();
                        Projects = PItems.ToObservableCollection();
                    }
                }
                else
                {
                    // Empty text restores the full list: the shared collection is emptied, then
                    // GetProjects assigns fresh ones.
                    if (Projects.Any())
                        Projects.Clear();
                    GetProjects();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("ProjectSearch", ex.Message, "", "",
                     "CompoffProject_Search", "");

            }
        }
        /// <summary>
        /// Projects and ProjectsItems are set to the same collection, so later changes to one show
        /// in the other. With no loaded projects, both keep their previous values.
        /// The global items project is dropped from the list, as from every list this search shows.
        /// </summary>
        public void GetProjects()
        {
            try
            {
                if (_projectIDS.Any())
                {
                    ProjectsItems = _projectIDS.ToObservableCollection();
                    Projects = ProjectsItems;
                    RemoveGlbalItem();
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("ProjectSearch", ex.Message, "", "",
                     "Get_Project", "");

            }

        }
        /// <summary>
        /// Loads the current user's allocations from today, with a query like "?empId=&lt;user
        /// id&gt;&amp;fromDate=&lt;today as yyyy-MM-dd&gt;". A reply only counts when the body
        /// exists and its message is exactly "Success", case included; anything else shows "No data
        /// available".
        /// </summary>
        public async Task<List<AllocationDetail>> GetAllocatedPoject()
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetTSProjectAllocationUrl;
                string query = "?empId=" + Config.UserId + "&fromDate=" + DateTime.Now.Date.ToString("yyyy-MM-dd");
                StringBuilder headerinfo = new StringBuilder();
                TimeSheetAllocation allocatedProjects = await ServiceProvider.GetHttpService().GetAsync<TimeSheetAllocation>(query, url, headerinfo);
                if (allocatedProjects != null && allocatedProjects.GetType() == typeof(TimeSheetAllocation) && allocatedProjects.EmpAllocationsResponse != null && allocatedProjects.EmpAllocationsResponse.message == "Success")
                {
                    OperationInProgress = false;
                    // A null allocation list throws here and is caught, which ends in the no-data
                    // state.
                    if (allocatedProjects.EmpAllocationsResponse.AllocationDetails.Count > 0)
                    {
                        AllocationDetails = allocatedProjects.EmpAllocationsResponse.AllocationDetails;
                        AllocationDetail allocationDetail = new AllocationDetail();
                        TimeSheetProjects alreadyAlloc = new TimeSheetProjects();
                        alreadyAlloc.MyAllocationProjects = AllocationDetails;
                        IsNoData = false;
                    }
                    else
                    {
                        IsNoData = true;
                        // Inside this branch the message is already "Success", so the text set
                        // here is "No data available".
                        if (!string.IsNullOrEmpty(allocatedProjects.EmpAllocationsResponse.message) && allocatedProjects.EmpAllocationsResponse.message != "Success")
                            ErrorMessage = allocatedProjects.EmpAllocationsResponse.message;
                        else
                            ErrorMessage = "No data available";
                    }
                    // After an empty reply, AllocationDetails keeps its earlier contents, which
                    // start as an empty list. So the master list and Projects only change after a
                    // non-empty load.
                    if (AllocationDetails.Any())
                    {
                        // A separate copy, so changes made to the AllocationDetails list don't
                        // reach the master list.
                        _projectIDS = AllocationDetails.ToList();
                        GetProjects();
                    }
                    return AllocationDetails;
                }
                else
                {
                    OperationInProgress = false;
                    IsNoData = true;
                    ErrorMessage = "No data available";
                }
            }
            catch (Exception ex)
            {
                OperationInProgress = false;
                IsNoData = true;
                ErrorMessage = "No data available";
                Config.WriteLogInfo("ProjectSearch", ex.Message, "", "",
                     "Get_AllocatedProjects", "");

            }
            // Failure paths return AllocationDetails too, which holds the last successful load or
            // the initial empty list.
            return AllocationDetails;
        }
        /// <summary>
        /// Removes the first project whose id equals the fixed global-items id. With no match,
        /// FirstOrDefault yields null and Remove finds nothing to take out, so the list is
        /// unchanged.
        /// </summary>
        public void RemoveGlbalItem()
        {
            try
            {
                if (Projects != null && Projects.Count > 0)
                    Projects.Remove(Projects.Where(p => p.projectId == "USTC-GLBL-ITEMS").FirstOrDefault());

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("ProjectSearch", ex.Message, "", "",
                    "Removing_globalitem", "");
            }
        }
        /// <summary>
        /// Queries all projects, not just allocations, by adding allProjectsFlag=1 and the search
        /// text; "abc" ends the query with "&amp;allProjectsFlag=1&amp;project=abc". The text is
        /// appended without URL encoding, and a null or empty list counts as no data.
        /// </summary>
        public async Task<List<AllocationDetail>> GetAllProjects(DateTime dateTime, string projectSearchText = "")
        {
            OperationInProgress = true;
            // Reset first so an earlier failure's no-data state doesn't linger while the request
            // runs.
            IsNoData = false;
            string url = Config.GetTSProjectAllocationUrl;
            string query = "?empId=" + Config.UserId + "&fromDate=" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "&allProjectsFlag=1&project=" + projectSearchText;
            StringBuilder headerinfo = new StringBuilder();
            TimeSheetAllocation allocatedProjects = await ServiceProvider.GetHttpService().GetAsync<TimeSheetAllocation>(query, url, headerinfo);
            if (allocatedProjects != null && allocatedProjects.EmpAllocationsResponse != null && allocatedProjects.EmpAllocationsResponse.AllocationDetails != null && allocatedProjects.EmpAllocationsResponse.AllocationDetails.Count > 0)
            {
                OperationInProgress = false;
                AllProjectDetails = allocatedProjects.EmpAllocationsResponse.AllocationDetails;
                return AllProjectDetails;
            }
            else
            {
                OperationInProgress = false;
                IsNoData = true;
                // A fresh empty list replaces the previous results, so callers and bindings don't
                // see stale projects after a miss.
                AllProjectDetails = new List<AllocationDetail>();
                // The alert is posted to the main thread and not awaited, so the empty list is
                // returned while the alert is still showing. The return inside only ends the
                // lambda.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.Current.MainPage.DisplayAlert("Not Found", "Project data not found, Please try again.", "Ok");
                    return;
                });
            }
            return AllProjectDetails;
        }
        
    }
}
