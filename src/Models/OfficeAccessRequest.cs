namespace JalveTo
{
    /// <summary>
    /// Body that OARVM posts to Config.SaveOARData; dates are yyyy-MM-dd text.
    /// </summary>
    public class OfficeAccessRequest
    {
        public string Name { get; set; }
        public string Uid { get; set; }
        public bool IsVaccinated { get; set; }
        public string PhoneNumber { get; set; }
        public string Location { get; set; }
        public string ManagerId { get; set; }
        public string ProjectId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// One of the user's requests, as Config.GetOARHistory returns them.
    /// </summary>
    public class OfficeAccessHistory
    {
        public int id { get; set; }
        public string projectId { get; set; }
        public string location { get; set; }
        public string reason { get; set; }
        public string manager { get; set; }
        public string createdDate { get; set; }
        public string CustStartDate { get; set; }
        public string CustEndDate { get; set; }
        public string status { get; set; }
        public string actionDate { get; set; }
        public string refmComments { get; set; }
        public bool IsCancel { get; set; }
    }

    /// <summary>
    /// Body that OARVM posts to Config.OARCancelRequestPost.
    /// </summary>
    public class OARCancelRequest
    {
        public int ReqId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ActionDate { get; set; }
    }

    public class OARFacility
    {
        public string facilityId { get; set; }
        public string facilityName { get; set; }
        public string facilityPolicy { get; set; }
    }

    public class OARProjectManager
    {
        public string approverId { get; set; }
        public string approverName { get; set; }
    }

    public class OARReason
    {
        public string value { get; set; }
        public string text { get; set; }
    }

    /// <summary>
    /// The server's answer to a save or a cancel: Status is "Success", "Warning" or another word.
    /// </summary>
    public class OARErrorMessage
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
