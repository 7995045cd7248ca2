/*
 * Defines the data for approving visitor requests. VmtApprovalResult nests VisitorRequest rows
 * under VisitorRequestDetails. VMTRequest pairs an approval decision (VmtApprovalRequest) with
 * VmtEmailData, and VmtApprovalResponse reports the outcome. This VisitorRequest is a different
 * type from the one in JalveTo.Models.VMTRequest; the namespace in scope decides which one binds.
 */
namespace JalveTo.Models.VmtApproval
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class VisitorRequest
    {
        public string facility_desc { get; set; }
        public DateTime visit_date_to { get; set; }
        /// <summary>
        /// Despite its name, this applies no offset: it formats visit_date_to as dd/MM/yyyy with
        /// literal slashes. It has no JsonIgnore, so it is serialized too; dateTimeOffsetfrom does
        /// the same for visit_date_from.
        /// </summary>
        public string dateTimeOffset
        {
            get
            {
                return visit_date_to.ToString("dd'/'MM'/'yyyy");

            }
        }
        public string visitor_type { get; set; }
        public int request_id { get; set; }
        public string visitor_first_name { get; set; }
        public string request_status { get; set; }
        public string approval_status { get; set; }
        public string visitor_email { get; set; }
        public string visitor_contact_number { get; set; }
        public DateTime visit_date_from { get; set; }
        public string dateTimeOffsetfrom
        {
            get
            {
                return visit_date_from.ToString("dd'/'MM'/'yyyy");

            }
        }
        public string visitor_company { get; set; }
        public string visitor_last_name { get; set; }
        public string visitor_middle_name { get; set; }

        /// <summary>
        /// Builds initials from the first character of the first name and of the last name, keeping
        /// their case, so "jo" and "Lee" give "jL". Both names must be non-empty, because a null or
        /// empty one makes the indexer throw. The empty setter discards any value.
        /// </summary>
        [JsonIgnore]
        public string namelabel
        {
            get
            {
                return this.visitor_first_name[0].ToString() + this.visitor_last_name[0].ToString();
            }
            set { }
        }
    }

    public class VisitorRequestDetails
    {
        public List<VisitorRequest> VisitorRequest { get; set; }
    }

    public class VmtApprovalResult
    {
        public VisitorRequestDetails VisitorRequestDetails { get; set; }
    }

    #region 

    public class VmtApprovalRequest
    {
        public string approverId { get; set; }
        public string consumer { get; set; }
        public string approvalStatus { get; set; }
        public string comments { get; set; }
        public string requestId { get; set; }
        public string qrCodeId { get; set; }
        public string qrCodeImage { get; set; }
        public int ismsApproval { get; set; }
        public int refmApproval { get; set; }



    }
    #endregion

    public class VmtEmailData
    {
        public string visitor_first_name { get; set; }
        public DateTime visit_date_from { get; set; }
        public DateTime visit_date_to { get; set; }
        public string to_meet_person_emp_name { get; set; }
        public string account_poc_emp_name1 { get; set; }
        public string account_poc_approver_emp_id { get; set; }
        public string facility_desc { get; set; }
        public string visitor_address { get; set; }

        public string city_name { get; set; }

        public string country_name { get; set; }

        public string postal_code { get; set; }

        public string phone { get; set; }

        public string fax { get; set; }

        public string location_map { get; set; }
        public string requestor_email { get; set; }
        public string visitor_email { get; set; }
        /// <summary>
        /// Held as a string here, whereas RequestDetails keeps is_lan_needed and email_to_visitor
        /// as int, so values copied between them need converting.
        /// </summary>
        public string is_lan_needed { get; set; }
        public string escorted_by_emp_name1 { get; set; }
        public string escorted_by_emp_name2 { get; set; }
        public string visitor_type { get; set; }
        public string email_to_visitor { get; set; }

        /// <summary>
        /// Excluded from JSON; uses dd/MM/yyyy with literal slashes, as in the other models.
        /// </summary>
        [JsonIgnore]
        public string Visit_Date_From
        {
            get { return visit_date_from.ToString("dd'/'MM'/'yyyy"); }
        }

        [JsonIgnore]
        public string Visit_Date_To
        {
            get { return visit_date_to.ToString("dd'/'MM'/'yyyy"); }
        }
        /// <summary>
        /// Serialized, unlike Visit_Date_From. The time is cut off and the date is written as dd
        /// MMM yyyy in the current culture, so under an English culture day 5 of March shows "05
        /// Mar" followed by the year.
        /// </summary>
        public string visit_date_fromstr
        {
            get
            {
                var a = this.visit_date_from; a = a.Date; return a.ToString("dd MMM yyyy"); }
        }
        public string visit_date_tostr
        {
            get
            {
                var a = this.visit_date_to; a = a.Date; return a.ToString("dd MMM yyyy"); }
        }
    }

    public class VMTRequest
    {
        /// <summary>
        /// Serialized under the vmtApprovalRequest and dataForEmail keys, so one payload carries
        /// both the decision and the email fields.
        /// </summary>
        public VmtApprovalRequest vmtApprovalRequest { get; set; }

        public VmtEmailData dataForEmail { get; set; }
    }



    public class VmtApprovalResponse
    {
        public string statusCode { get; set; }
        public string message { get; set; }
        public bool success { get; set; }
    }
}
