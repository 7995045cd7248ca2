/*
 * Represents one service order header as received in JSON, with raw codes and text in plain
 * properties and many read-only properties that turn them into display strings. Competency details
 * reach the typed list through an object proxy that accepts either an array or a single object.
 * The derived properties recompute from the raw fields on every read. Most are marked JsonIgnore,
 * but NAME_DISPLAY_LABEL and JobDescription are serialized along with the raw data.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
	public class SO_HDR
	{
		public string JobCodeDescr { get; set; }

		public string AprvrName { get; set; }

		public string SubOprid { get; set; }

		public string KeyWords { get; set; }

		public string ReasonCode { get; set; }

		public string CustName { get; set; }

		public int ReqCount { get; set; }

		public string HrngMngrName { get; set; }

		public int FTE { get; set; }

		public string Country2 { get; set; }

		public string BillingFrequency { get; set; }

		public string Billability { get; set; }

		public string HireReason { get; set; }
        /// <summary>
        /// Only an exactly empty HireReason becomes "--"; a null one is returned as null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string HireReasonInfo { get { var val = HireReason; if (val != "") { return val; } return "--";  } }

        public string HrngMngr { get; set; }

		public string ProjectID { get; set; }

		public string Country1 { get; set; }

		public string Comments { get; set; }

		public string ProjectDescr { get; set; }

		public int CustID { get; set; }

		public string Country { get; set; }

		public string LastUpdDttm { get; set; }

		public int SeqNo { get; set; }

		public string WorkLocation { get; set; }

		public string Location2 { get; set; }

		public int Count2 { get; set; }

		public int Count1 { get; set; }

		public string EmployeeType { get; set; }

		public string AprovalStatus { get; set; }

		public string JobDescr { get; set; }

		public string RoleDescr { get; set; }

		public string JobCode { get; set; }

		public string SubName { get; set; }

		public string LastUpdateId { get; set; }

		public string AprvrId { get; set; }

		public string EduQualification { get; set; }

		public string AllocEndDate { get; set; }

		/// <summary>
		/// Raw identifier that SOID prefixes for display.
		/// </summary>
		public string oblelinSoIDLnDist { get; set; }

		public string AllocStartDate { get; set; }

		public string ProjRole { get; set; }

		public string LastUpdOprid { get; set; }

		public string Function { get; set; }

		public string SO_ID { get; set; }

		public string SOStatus { get; set; }

		public string Location { get; set; }

		public int BillingAmount { get; set; }

		public string BillingCurrencyCode { get; set; }

		public int LineNbr { get; set; }

		public string EditReason { get; set; }

		public string SubDttm { get; set; }

		public int DistNumber { get; set; }

		public string RMGPoc { get; set; }

		public string BillingRole { get; set; }
        /// <summary>
        /// Same two-shape handling as the other proxies: an array fills CompetencyDetails, a single
        /// object becomes a one-element list, and any other value leaves the list unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CompetencyDetails")]
        public object _CompetencyDetails
        {
            get
            {
                return CompetencyDetails;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        CompetencyDetails = token.ToObject<List<CompetencyDetail>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        CompetencyDetails = new List<CompetencyDetail> { token.ToObject<CompetencyDetail>() };
                    }
                }
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<CompetencyDetail> CompetencyDetails { get; set; }
        /// <summary>
        /// Splits SubName on commas and returns the second part, a space, then the first part, so
        /// "X,Y" gives "Y X"; any spaces around the comma are kept. An empty SubName gives "--".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SubmittedBy { get { var val = SubName; if (val != "") { var startingvals = val.Split(','); var last = startingvals[1]; var first = startingvals[0]; return last + " " + first; } return "--"; } }

        /// <summary>
        /// Returns the part after the first comma of SubName, which SubmittedBy prints first.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Firstname { get { var val = SubName; if (val != "") { var startingvals = val.Split(','); var last = startingvals[1]; var first = startingvals[0]; return last ; } return "--"; } }
        /// <summary>
        /// Returns the part before the first comma of SubName.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Lastname { get { var val = SubName; if (val != "") { var startingvals = val.Split(','); var last = startingvals[1]; var first = startingvals[0]; return first; } return "--"; } }
        /// <summary>
        /// First character of Firstname followed by the first character of Lastname, so "X,Y" gives
        /// "YX" and an empty SubName gives "--". Assignments are discarded.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string C_FLName { get { return Firstname[0].ToString() + Lastname[0].ToString(); }
            set {; } }
        /// <summary>
        /// Cuts SubmittedBy to 17 characters plus "...", so a 20-character name shows as its first
        /// 17 characters followed by the dots.
        /// </summary>
        public string NAME_DISPLAY_LABEL { get { if (SubmittedBy.Length > 17) { return SubmittedBy.Substring(0, 17) + "..."; } return SubmittedBy; } }

        /// <summary>
        /// Descriptions over 100 characters keep the first 100 and gain "...".
        /// </summary>
        public string JobDescription { get { if (JobDescr.Length > 100) { return JobDescr.Substring(0, 100) + "..."; } return JobDescr; } }

        /// <summary>
        /// Only the exact code "N" is non-billable; any other value, including empty or null, reads
        /// as billable.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Billable { get { if (Billability == "N") { return "Non Billable"; } return "Billable"; } }
        [Newtonsoft.Json.JsonIgnore]
        public string SubmittedDt { get { var val = SubDttm; if (DateTime.TryParse(val, out DateTime subdate)) { return subdate.ToString("dd'/'MM'/'yyyy"); } return val?.Substring(0, 10);  } }
        /// <summary>
        /// Parses the already formatted SubmittedDt text again with the current culture, so how its
        /// day and month are read depends on that culture's order.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SubmittedDate { get { var val = SubmittedDt; if (DateTime.TryParse(val, out DateTime subdate)) { return subdate.ToString("dd'/'MM'/'yyyy"); } return val?.Substring(0, 10); } }
        /// <summary>
        /// Any value other than an exactly empty one gets the "Service Order #" prefix, so "123"
        /// gives "Service Order #123"; only "" becomes "--".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SOID { get { if (oblelinSoIDLnDist != "") { return "Service Order #" + oblelinSoIDLnDist; } return "--"; } }
        /// <summary>
        /// An empty AllocStartDate gives "--". Otherwise it is parsed and shown as day/month/year,
        /// and text that does not parse falls back to its first 10 characters.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string AllocationStartDate { get { var val = AllocStartDate; if (val != "") { if (DateTime.TryParse(val, out DateTime allocdate)) { return allocdate.ToString("dd'/'MM'/'yyyy"); } return val?.Substring(0, 10); } return "--"; } }
        /// <summary>
        /// Maps the codes M, D, A and H to Monthly, Daily, Annually and Hourly; any other code is
        /// returned as is.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Billing_Frequency { get { var val = BillingFrequency; if (val == "M") { return "Monthly"; } if (val == "D") { return "Daily"; } if (val == "A") { return "Annually"; } if (val == "H") { return "Hourly"; } return val; } }
        /// <summary>
        /// Joins the amount, currency and frequency label with " - ", so 500, "USD" and "M" give
        /// "500 - USD - Monthly".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string BillRate { get { var val = BillingAmount.ToString() + " - " + BillingCurrencyCode + " - " + Billing_Frequency; if (val != "") { return val; } return "--"; } }
        [Newtonsoft.Json.JsonIgnore]
        public string AllocationEndDate { get { var val = AllocEndDate; if (val != "") { if (DateTime.TryParse(val, out DateTime allocdate)) { return allocdate.ToString("dd'/'MM'/'yyyy"); } return val?.Substring(0, 10); } return "--"; } }
        /// <summary>
        /// AP and SB become readable labels; other status codes pass through unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ApprovalStatus {
            get
            {
                var app = AprovalStatus;
                if (app == "AP")
                {
                    return "Approval Pending";
                } else if (app == "SB")
                {
                    return "Submitted";
                }else
                {
                    return app;
                }
            }
        }

        /// <summary>
        /// Only the exact code "O O" becomes "Open"; other values are returned as is.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SO_Status { get { var app = SOStatus; if (app == "O O") { return "Open"; } return app; } }


	}
}
