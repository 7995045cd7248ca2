/*
 * reporteeList holds one reportee row, with current and new supervisor fields side by side;
 * rmchnage wraps an rmchnageRequest under the key of the same name for sending.
 */
using System;

namespace JalveTo.Models
{
    public class reporteeList
    {
        public string employeeId { get; set; }
        public string supervisorId { get; set; }
        public string departmentDescription { get; set; }
        public string departmentId { get; set; }
        public string supervisorName { get; set; }
        public string displayName { get; set; }
        public string photo { get; set; }
        public string currentManager { get; set; }
        public string newManagerName { get; set; }
        public string newSupervisorId { get; set; }
        public string comments { get; set; }
        public DateTime fromDate { get; set; }
    }

    public class rmchnageRequest
    {
        public string employeeId { get; set; }
        public string supervisorId { get; set; }
        /// <summary>
        /// Kept as a string, unlike fromDate on reporteeList, so its format is whatever the caller
        /// writes into it.
        /// </summary>
        public string effectiveDate { get; set; }
        public string consumer { get; set; }
        public string requesterId { get; set; }
    }

    public class rmchnage
    {
        public rmchnageRequest rmchnageRequest { get; set; }
    }
}
