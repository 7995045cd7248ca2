using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.TimeSheetModel;
using JalveTo.Services;
using JalveTo.Tasks;
using Post = JalveTo.Models.TimeSheetPost;

namespace JalveTo
{
    /// <summary>
    /// View model of the weekly timesheet summary (TimeSheetPage), shared with the pages it opens:
    /// the day page (TimeSheetSavepage), the weekly entry page and the project search. It keeps
    /// the week's entries (TimeSheetFullHistory), one summary row a day (TimeSheetItems), the
    /// time entry types and the employee's project allocations, and posts the week.
    /// </summary>
    public class TimeSheetPageVM : BaseViewModel
    {
        private DateTime _startWeek;
        /// <summary>
        /// The Monday of the week shown.
        /// </summary>
        public DateTime StartWeek
        {
            get { return _startWeek; }
            set
            {
                _startWeek = value;
                OnPropertyChanged(nameof(StartWeek));
                OnPropertyChanged(nameof(WeekRange));
            }
        }

        public string WeekRange => StartWeek.ToString("dd/MM/yyyy") + " - " + StartWeek.AddDays(6).ToString("dd/MM/yyyy");

        private ObservableCollection<TimeEntry> _timeSheetItems = new ObservableCollection<TimeEntry>();
        public ObservableCollection<TimeEntry> TimeSheetItems
        {
            get { return _timeSheetItems; }
            set
            {
                _timeSheetItems = value;
                OnPropertyChanged(nameof(TimeSheetItems));
                OnPropertyChanged(nameof(TotalHours));
            }
        }

        public double TotalHours => TimeSheetItems?.Sum(x => x.totalHours) ?? 0;

        public List<TimeEntry> TimeSheetFullHistory { get; set; } = new List<TimeEntry>();
        public List<AllocationDetail> AllocationDetails { get; set; } = new List<AllocationDetail>();
        public List<AllocationDetail> AllProjectDetails { get; set; } = new List<AllocationDetail>();
        public List<TimeEntryType> ProjectCategorys { get; set; } = new List<TimeEntryType>();

        public TimeSheetPageVM()
        {
            StartWeek = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Loads the time entry types once, then the week's project allocations and entries, and
        /// builds a summary row for each day from Monday to Sunday with the day's total hours.
        /// </summary>
        public async Task LoadWeek(DateTime startWeek)
        {
            StartWeek = startWeek.Date;
            if (ProjectCategorys.Count <= 0)
                await GetTimeSheetMasterData();
            OperationInProgress = true;
            try
            {
                AllocationDetails = await GetProjectAllocation(StartWeek, false);
                var query = "?empId=" + Config.UserId + "&timeEntryWeek=" + StartWeek.ToString("yyyy-MM-dd");
                var result = await ServiceProvider.GetHttpService().GetAsync<TimeEntryDetailsResponse>(query, Config.GetTimeSheetHistoryUrl, new StringBuilder());
                var entries = result?.timeEntryDetails?.timeEntry ?? new List<TimeEntry>();
                entries.Where(x => x.StartDate != null).ToList().ForEach(x => x.timeEntryDate = x.StartDate.Value.ToString("yyyy-MM-dd"));
                TimeSheetFullHistory = entries;
                var items = new ObservableCollection<TimeEntry>();
                for (int i = 0; i < 7; i++)
                {
                    var date = StartWeek.AddDays(i).ToString("yyyy-MM-dd");
                    var day = entries.Where(x => x.timeEntryDate == date).ToList();
                    items.Add(new TimeEntry
                    {
                        timeEntryDate = date,
                        timeEntryWeek = StartWeek.ToString("yyyy-MM-dd"),
                        Day = StartWeek.AddDays(i).DayOfWeek.ToString(),
                        projectId = day.FirstOrDefault()?.projectId,
                        timeEntryStatus = day.FirstOrDefault()?.timeEntryStatus,
                        totalHours = day.Sum(x => x.totalHours)
                    });
                }
                TimeSheetItems = items;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "", "TimeSheetPageVM_LoadWeek", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// The entries of a summary row's day, or one empty entry of that date, which the day page
        /// opens with a first blank row.
        /// </summary>
        public List<TimeEntry> GetDayItems(TimeEntry day)
        {
            var items = TimeSheetFullHistory.Where(x => x.timeEntryDate == day.timeEntryDate).ToList();
            return items.Any() ? items : new List<TimeEntry> { new TimeEntry { timeEntryDate = day.timeEntryDate } };
        }

        public async Task GetTimeSheetMasterData()
        {
            OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().GetAsync<TimeSheetMasterData>("?empId=" + Config.UserId, Config.GetTSMasterDataUrl, new StringBuilder());
                var types = result?.timeMasterResponse?.timeEntryTypesResponse?.timeEntryTypes;
                if (types != null)
                    ProjectCategorys = types;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Timesheet", ex.Message, "", "", "TimeSheetPageVM_MasterData", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// The projects the employee is allocated to in the week. With isLoader the busy flag is
        /// left set for the caller to clear.
        /// </summary>
        public async Task<List<AllocationDetail>> GetProjectAllocation(DateTime startWeek, bool isLoader)
        {
            if (isLoader)
                OperationInProgress = true;
            var query = "?empId=" + Config.UserId + "&fromDate=" + startWeek.ToString("yyyy-MM-dd");
            var result = await ServiceProvider.GetHttpService().GetAsync<TimeSheetAllocation>(query, Config.GetTSProjectAllocationUrl, new StringBuilder());
            return result?.EmpAllocationsResponse?.AllocationDetails ?? new List<AllocationDetail>();
        }

        /// <summary>
        /// Every project whose id or name holds the search text.
        /// </summary>
        public async Task<List<AllocationDetail>> GetAllProjects(DateTime startWeek, string project)
        {
            OperationInProgress = true;
            var query = "?empId=" + Config.UserId + "&fromDate=" + startWeek.ToString("yyyy-MM-dd") + "&allProjectsFlag=1&project=" + project;
            var result = await ServiceProvider.GetHttpService().GetAsync<TimeSheetAllocation>(query, Config.GetTSProjectAllocationUrl, new StringBuilder());
            AllProjectDetails = result?.EmpAllocationsResponse?.AllocationDetails ?? new List<AllocationDetail>();
            return AllProjectDetails;
        }

        /// <summary>
        /// A holiday entry is one whose time entry type is a holiday.
        /// </summary>
        public bool IsHoliday(TimeEntry entry)
        {
            var type = entry?.SelectedCategory ?? entry?.timeEntryType;
            return type != null && type.IndexOf("holiday", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Posts the week's editable entries (no status, Saved or Rejected) that name a project,
        /// with the given submission status ("Saved" or "Submitted"). Returns "Success", "No
        /// records found" or the server's message, and reloads the week after a success.
        /// </summary>
        public async Task<string> SaveTimeSheet(string submissionStatus)
        {
            var entries = TimeSheetFullHistory.Where(x => !string.IsNullOrEmpty(x.projectId) && (string.IsNullOrEmpty(x.timeEntryStatus) || x.timeEntryStatus == "Saved" || x.timeEntryStatus == "Rejected")).ToList();
            if (!entries.Any())
                return "No records found";
            OperationInProgress = true;
            try
            {
                return await PostTimeEntries(entries.Select(x => new Post.TimeEntry
                    {
                        employeeId = Config.UserId,
                        timeEntryWeek = StartWeek.ToString("yyyy-MM-dd"),
                        timeEntryDate = x.timeEntryDate,
                        totalHours = x.totalHours,
                        projectId = x.projectId,
                        timeEntryType = x.timeEntryType,
                        submissionStatus = submissionStatus,
                        timeEntrySource = "M",
                        isBillable = x.isBillable,
                        startTime = x.startTime,
                        endTime = x.endTime,
                        comments = x.comments,
                        task = x.task
                    }).ToList());
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts time entries of this week (those of the week page and of the weekly entry page).
        /// Returns "Success", reloading the week, or the server's message.
        /// </summary>
        public async Task<string> PostTimeEntries(List<Post.TimeEntry> entries)
        {
            var body = new Post.TimeEntryDetailsResponse { timeEntryDetails = new Post.TimeEntryDetails { timeEntry = entries } };
            var result = await ServiceProvider.GetHttpService().PostAsync<ResponseMessage>(HttpMethod.Post, Common.Serialise(body), Config.PostTimeSheetSaveSubmitUrl, new StringBuilder());
            if (result?.Response?.status == "Success")
            {
                await LoadWeek(StartWeek);
                return "Success";
            }
            return result?.Response?.message ?? "Fail";
        }
    }
}
