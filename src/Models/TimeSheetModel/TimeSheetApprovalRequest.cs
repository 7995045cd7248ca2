/*
 * Defines the timesheet approval request and its reply. TimeSheetApproval_Request wraps
 * ManageTimeSheetRequest, which carries a list of ApprovalEntries, and ResponseMessage wraps a
 * Response holding a message and a status.
 */
using System.Collections.Generic;

namespace JalveTo.Models.TimeSheetModel
{
    public class Response
    {
        public string message { get; set; }
        public string status { get; set; }
    }

    public class ResponseMessage
    {
        public Response Response { get; set; }
    }

    public class ManageTimeSheetRequest
    {
        public List<ApprovalEntries> approvalEntries { get; set; }
    }

    /// <summary>
    /// One approval decision for a reportee, approver, project and week start, with the action and
    /// source as text; display names travel alongside the ids.
    /// </summary>
    public class ApprovalEntries
    {
        public string reporteeId { get; set; }
        public string approverId { get; set; }
        public string projectId { get; set; }
        public string startDate { get; set; }
        public string action { get; set; }
        public string source { get; set; }
        public string comments { get; set; }
        public string reporteeDisName { get; set; }
        public string approverDisName { get; set; }
    }

    public class TimeSheetApproval_Request
    {
        public ManageTimeSheetRequest manageTimeSheetRequest { get; set; }
    }
}
