/*
 * Defines wrapper classes for timesheet responses, each matching one level of nested JSON: lists
 * of time entries, TimeEntryInfo holders, and master data with entry types and statuses.
 * TimeEntryInfoDetails and ManagerTimeDetails both wrap a TimeEntryInfo and differ only in the
 * case of the property name.
 */
using System.Collections.Generic;

namespace JalveTo
{
    /// <summary>
    /// Property names serve as the JSON keys, so renaming one changes the key it reads and writes
    /// unless an attribute is added.
    /// </summary>
    public class timeEntryDetails
    {
        public List<TimeEntry> timeEntry { get; set; }
    }

    public class TimeEntryDetailsResponse
    {
        public timeEntryDetails timeEntryDetails { get; set; }
    }
    public class TimeEntryInfoDetails
    {
        public TimeEntryInfo TimeEntryInfo { get; set; }
    }
    public class ManagerTimeDetails
    {
        public TimeEntryInfo timeEntryInfo { get; set; }
    }

    public class TimeEntryType
    {

        public string typeDescription { get; set; }
        public string typeCode { get; set; }
        public string projectType { get; set; }
        /// <summary>
        /// An int flag whose meaning for each value is not defined here.
        /// </summary>
        public int isValid { get; set; }

    }

    public class TimeEntryTypesResponse
    {
        public string message { get; set; }
        public List<TimeEntryType> timeEntryTypes { get; set; }
    }
    public class TimeEntryStatus
    {
        public string statusCode { get; set; }
        public string statusDescr { get; set; }
    }

    public class TimeStatusResponse
    {
        public string message { get; set; }
        public List<TimeEntryStatus> timeEntryStatus { get; set; }
    }

    /// <summary>
    /// Master data arrives as two sibling lists, entry types and statuses, under one wrapper.
    /// </summary>
    public class TimeMasterResponse
    {
        public TimeEntryTypesResponse timeEntryTypesResponse { get; set; }
        public TimeStatusResponse timeStatusResponse { get; set; }
    }

    public class TimeSheetMasterData
    {
        public TimeMasterResponse timeMasterResponse { get; set; }
    }
}
