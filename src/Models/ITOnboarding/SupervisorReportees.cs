/*
 * Nested shapes for a supervisor's reportees: SupervisorReportees holds SelectReporteeDetails,
 * which lists each reportee's id and name parts.
 */
using System.Collections.Generic;

namespace JalveTo.Models.ITOnboarding
{
    public class ReporteesResponse
    {
        public string empId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string displayName { get; set; }
        public string middleName { get; set; }
    }

    public class SelectReporteeDetails
    {
        public List<ReporteesResponse> reporteesResponse { get; set; }
    }

    public class SupervisorReportees
    {
        public SelectReporteeDetails selectReporteeDetails { get; set; }
    }
}
