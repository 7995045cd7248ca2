/*
 * Models the comp-off approval calls. CompOffApprovalReq is the body an approver sends; it is
 * wrapped in CompOffApprovalReqResponse so it is serialized under the compOffApprovalReq key.
 * CompOffApprovalResInfo reads back the status and message. ApproverCompOffDetailsRespInfo and
 * ApproverCompoffHistoryRespInfo read the approver's request details and history lists, each
 * behind one wrapper key. Property names are lower camel case so they match the JSON keys under
 * default Json.NET naming.
 */
using System.Collections.Generic;
namespace JalveTo.Models.CompOffModels
{
    public class CompOffApprovalReq
    {
        public string compOffReqId { get; set; }
        public string aprId { get; set; }
        public string aprComments { get; set; }
        public string aprStatus { get; set; }
        public string invoker { get; set; }
    }

    /// <summary>
    /// Holds the outgoing approval request under the compOffApprovalReq key.
    /// </summary>
    public class CompOffApprovalReqResponse
    {
        public CompOffApprovalReq compOffApprovalReq { get; set; }
    }

    public class CompOffApprovalRes
    {
        public string status { get; set; }
        public string message { get; set; }
    }

    public class CompOffApprovalResInfo
    {
        public CompOffApprovalRes compOffApprovalRes { get; set; }
    }

    public class CompoffApproverDetails
    {
        public string aprStatus { get; set; }
        public string projectId { get; set; }
        public string projectName { get; set; }
        public string reqDate { get; set; }
        public string expDate { get; set; }
        public string applyDate { get; set; }
        public string reqComments { get; set; }
        public string aprComments { get; set; }
        public string aprID { get; set; }
        public string aprName { get; set; }
    }

    /// <summary>
    /// Carries the detail list beside its own status and message; the list stays null when its key
    /// is absent.
    /// </summary>
    public class ApproverCompOffDetailsResp
    {
        public List<CompoffApproverDetails> compOffDetails { get; set; }
        public string message { get; set; }
        public string status { get; set; }
    }

    public class ApproverCompOffDetailsRespInfo
    {
        public ApproverCompOffDetailsResp approverCompOffDetailsResp { get; set; }
    }
    /// <summary>
    /// History rows carry the requester's empId and displayName, which the detail rows lack.
    /// </summary>
    public class ApprovalCompOffHistory
    {
        public string compOffReqId { get; set; }
        public string empId { get; set; }
        public string displayName { get; set; }
        public string projectId { get; set; }
        public string projectName { get; set; }
        public string compOffReqDate { get; set; }
        public string compOffExpDate { get; set; }
        public string approvalStatus { get; set; }
    }

    public class ApproverCompoffHistoryResp
    {
        public List<ApprovalCompOffHistory> compOffHistory { get; set; }
    }

    public class ApproverCompoffHistoryRespInfo
    {
        public ApproverCompoffHistoryResp approverCompoffHistoryResp { get; set; }
    }
}
