/*
 * Defines the body for posting time entries. TimeEntryDetailsResponse wraps TimeEntryDetails,
 * whose list holds TimeEntry items carrying date, week, hours, project, entry type, status,
 * billable flag, start and end times, comments and task.
 */
using System.Collections.Generic;

namespace JalveTo.Models.TimeSheetPost
{
    public class TimeEntry
    {
        public string employeeId { get; set; }
        public string timeEntryWeek { get; set; }
        public string timeEntryDate { get; set; }
        public double totalHours { get; set; }
        public string projectId { get; set; }
        public string timeEntryType { get; set; }
        public string submissionStatus { get; set; }
        public string timeEntrySource { get; set; }
        /// <summary>
        /// An integer flag rather than a bool, like the int isBillable in the history models.
        /// </summary>
        public int isBillable { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string comments { get; set; }
        public string task { get; set; }
    }

    public class TimeEntryDetails
    {
        public List<TimeEntry> timeEntry { get; set; }
    }

    public class TimeEntryDetailsResponse
    {
        public TimeEntryDetails timeEntryDetails { get; set; }
    }
}
