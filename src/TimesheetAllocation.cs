/*
 * Mirrors nested allocation JSON: TimeSheetAllocation wraps EmpAllocationsResponse, which lists
 * AllocationDetail entries. Each entry holds a project, a date range and a TaskLists wrapper
 * around TaskType items, with dates kept as the raw strings received.
 */
using System.Collections.Generic;

namespace JalveTo
{
    public class AllocationDetail
    {
        public string allocationStartDate { get; set; }
        public string allocationEndDate { get; set; }
        public string projectId { get; set; }
        public string projectName { get; set; }

        public TaskLists taskLists { get; set; }

        /// <summary>
        /// An int rather than a bool; nothing here defines which numbers count as billable.
        /// </summary>
        public int isBillable { get; set; }
    }

    public class TaskType
    {
        public string taskId { get; set; }
        public string taskDesc { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }

    public class TaskLists
    {
        public List<TaskType> tasks { get; set; }
    }

    public class EmpAllocationsResponse
    {
        public string message { get; set; }
        public List<AllocationDetail> AllocationDetails { get; set; }
    }

    public class TimeSheetAllocation
    {
        public EmpAllocationsResponse EmpAllocationsResponse { get; set; }
    }
}
