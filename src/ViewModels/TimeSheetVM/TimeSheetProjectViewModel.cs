/*
 * Loads the project allocations handed in by the caller into bindable collections and filters them
 * by project-ID prefix for a search bar. The constructor stores the caller's list, and it reads
 * the current profile type to set EmployeeType before the first load. GetProjects rebuilds the
 * displayed collections from that stored list. SearchBarItems calls GetProjects before every
 * filter, so a search always starts from the full list rather than from the last result. Failures
 * in loading or searching are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using JalveTo.Models;
using Xamarin.Forms;

namespace JalveTo.ViewModels.TimeSheetVM
{
    class TimeSheetProjectViewModel : BaseViewModel
    {
        /// <summary>
        /// Public backing field for Projects; after GetProjects it refers to the same collection
        /// instance as _projectItems.
        /// </summary>
        public ObservableCollection<AllocationDetail> _project;

        /// <summary>
        /// Public backing field for ProjectsItems, rebuilt on every GetProjects call.
        /// </summary>
        public ObservableCollection<AllocationDetail> _projectItems;

        /// <summary>
        /// The constructor replaces this initial empty list with the caller's list reference, and
        /// every rebuild copies from it.
        /// </summary>
        private List<AllocationDetail> _projectIDS = new List<AllocationDetail>();


        private bool isAllProjectInfo;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsAllProjectInfo
        {
            get
            {
                return isAllProjectInfo;
            }
            set
            {
                isAllProjectInfo = value;
                OnPropertyChanged("IsAllProjectInfo");
            }
        }
        /// <summary>
        /// The check compares references, so assigning a different collection with the same items
        /// still notifies. IsNotEmptyData is also raised because it is computed from this property
        /// and has no field of its own.
        /// </summary>
        public ObservableCollection<AllocationDetail> Projects
        {
            get { return _project; }
            set
            {
                if (_project != value)
                {
                    _project = value;
                    OnPropertyChanged("Projects");
                    OnPropertyChanged("IsNotEmptyData");
                }
            }
        }

        /// <summary>
        /// False when Projects is null or has no items.
        /// </summary>
        public bool IsNotEmptyData
        {
            get { return Projects != null && Projects.Count > 0; }
        }
        public ObservableCollection<AllocationDetail> ProjectsItems
        {
            get { return _projectItems; }
            set
            {
                if (_projectItems != value)
                {
                    _projectItems = value;
                    OnPropertyChanged("ProjectsItems");
                }
            }
        }
        bool employeeType = true;
        /// <summary>
        /// True by default and set to false only for a "Contractor" profile; the setter notifies on
        /// every assignment.
        /// </summary>
        public bool EmployeeType
        {
            get
            {
                return employeeType;
            }
            set
            {
                employeeType = value;
                OnPropertyChanged(nameof(EmployeeType));
            }
        }
        /// <summary>
        /// EmployeeType is set before loading, so bindings see the final value when Projects first
        /// fills. An empty or null profile type keeps the default of true.
        /// </summary>
        public TimeSheetProjectViewModel(List<AllocationDetail> projectId)
        {
            string _emptype = Models.EmpProfile.MyProfile.type;
            if (!string.IsNullOrEmpty(_emptype) && (_emptype == "Contractor"))
            {
                EmployeeType = false;

            }
            _projectIDS = projectId;
            GetProjects();
        }

        #region "For search bar"

        /// <summary>
        /// A non-empty value keeps items whose projectId starts with it, ignoring case. An empty or
        /// null value restores the full list. A null projectId or a null source list makes a LINQ
        /// call throw; the catch logs that and leaves the collections in whatever state they had
        /// reached.
        /// </summary>
        public void SearchBarItems(string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    GetProjects();
                    if (Projects.Any())
                    {
                        // Example: "ab" keeps "ABC-1" and "ab9" but drops "XAB". The filtered
                        // items are copied to a list before the source collection is cleared
                        // below.
                        List<AllocationDetail> tempCust = Projects.Where(s => s.projectId.ToLower().StartsWith(value.ToLower())).ToList();
                        if (Projects.Any())
                        {
                            Projects.Clear();
                        }
                        // A new collection is assigned, so the Projects setter raises its
                        // notifications.
                        Projects = tempCust.ToObservableCollection();
                    }
                }
                else
                {
                    if (Projects.Any())
                    {
                        Projects.Clear();
                    }
                    GetProjects();
                }
            }
            catch (Exception ex)
            {
                Models.Config.WriteLogInfo("Timesheet", ex.Message, "", "", "TimeSheetProjectViewModel_SearchBarItems", "");
            }
        }

        #endregion


        #region GetProjects

        /// <summary>
        /// Both properties are rebuilt as fresh copies of _projectIDS. If _projectIDS is null, the
        /// extension returns null and both become null.
        /// </summary>
        public void GetProjects()
        {
            try
            {
                //for displaying projects
                ProjectsItems = _projectIDS.ToObservableCollection();
                // Assigning the same instance here means a later change made through Projects also
                // shows through ProjectsItems.
                Projects = ProjectsItems;


            }

            catch (Exception ex)
            {
                Models.Config.WriteLogInfo("Timesheet", ex.Message, "", "", "TimeSheetProjectViewModel_GetProjects", "");
            }
        }

        #endregion

    }

    public static class ExtensionObservableMethods
    {
        /// <summary>
        /// Copies the sequence into a new ObservableCollection, or returns null for null input
        /// instead of throwing.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(
            this IEnumerable<T> enumerableList)
        {
            return enumerableList != null ? new ObservableCollection<T>(enumerableList) : null;
        }
    }


}
