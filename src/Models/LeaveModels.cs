/*
 * Leave data models: employee leave balances, pending absence requests with supervisor ids, and
 * the payload and reply for an approval status. Replies are read as JSON through Newtonsoft. Where
 * the server may send either one object or an array, an object-typed shim property turns both into
 * a typed list. Read-only label properties turn raw date strings or DateTime values into
 * day/month/year display text, with fallbacks for empty or unparsable input. The ToService
 * properties give year-month-day text instead.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalveTo.Models
{
    /// <summary>
    /// One balance row for a leave type; every field stays the string sent in JSON, and the
    /// JsonIgnore properties below build display text from it.
    /// </summary>
    public class AbsencebalanceView
    {
        public string LeaveBalance { get; set; }
        public string LeaveName { get; set; }
        public string Pin_Number { get; set; }
        public string to_leavedate { get; set; }
        public string from_leavedate { get; set; }
        public string planUnitOfMeasure { get; set; }

        /// <summary>
        /// Joins the balance and the unit: LeaveBalance "4" with planUnitOfMeasure "D" gives "4
        /// Day(s)".
        /// </summary>
        [JsonIgnore]
        public string LeaveBalanceWithUnit
        {
            get
            {
                return LeaveBalance + " " + unit;
            }
        }

        /// <summary>
        /// Only the exact value "D" means days; any other code, null included, is shown as "Hours".
        /// </summary>
        [JsonIgnore]
        public string unit
        {
            get
            {
                if (planUnitOfMeasure == "D")
                    return "Day(s)";
                else
                    return "Hours";
            }
        }

        /// <summary>
        /// Singular only for the exact text "1", which gives "1 day"; "1.0" gives "1.0 days" and
        /// "0" gives "0 days".
        /// </summary>
        [JsonIgnore]
        public string AVAI_BAL
        {
            get
            {
                string i_remark = this.LeaveBalance.ToString();
                if (i_remark == "1")
                {
                    return i_remark + " day";
                }
                else
                {
                    return i_remark + " days";
                }
            }
        }

        /// <summary>
        /// Empty text shows "--"; a null to_leavedate passes the empty check, fails to parse and
        /// comes back null through the null-conditional call.
        /// </summary>
        [JsonIgnore]
        public string ThroughDate //display
        {
            get
            {
                var dtstr = to_leavedate;
                if (dtstr != "")
                {
                    DateTime dtime;
                    if (DateTime.TryParse(dtstr, out dtime))
                    {
                        return dtime.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        // Unparsable text is cut to its first 10 characters.
                        return dtstr?.Substring(0, Math.Min(10, dtstr.Length));
                    }
                }
                else
                    return "--";
            }
        }

        /// <summary>
        /// Unlike ThroughDate there is no empty check: "" fails to parse and comes back as "" from
        /// the Substring branch, and null comes back null.
        /// </summary>
        [JsonIgnore]
        public string FromDate
        {
            get
            {
                var dtstr = from_leavedate;
                DateTime dtime;

                if (DateTime.TryParse(dtstr, out dtime))
                {
                    return dtime.ToString("dd'/'MM'/'yyyy");
                }
                else
                {
                    return dtstr?.Substring(0, Math.Min(10, dtstr.Length));
                }
            }
        }
    }

    /// <summary>
    /// Balance reply for one employee; the leave rows are reached through the AbsencebalanceView
    /// list that the shim below fills.
    /// </summary>
    public class GetEmployeeLeaveBalanceResponse
    {
        public string CountryName { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Shim bound to the JSON key AbsencebalanceView: an array becomes the list, a single
        /// object becomes a one-item list, and any other value, null or a scalar, leaves the list
        /// untouched. Reading it returns the typed list, so serialization writes the same key.
        /// </summary>
        [JsonProperty("AbsencebalanceView")]
        public object _AbsencebalanceView
        {
            get
            {
                return this.AbsencebalanceView;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        this.AbsencebalanceView = token.ToObject<List<AbsencebalanceView>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        this.AbsencebalanceView = new List<AbsencebalanceView>() { token.ToObject<AbsencebalanceView>() };
                    }
                }
            }
        }

        /// <summary>
        /// Hidden from JSON so that only the shim above reads and writes the key; it stays null if
        /// the reply lacks that key.
        /// </summary>
        [JsonIgnore]
        public List<AbsencebalanceView> AbsencebalanceView { get; set; }

        public int PinTakeNum { get; set; }
        public int absenceTypeOption { get; set; }
        public string titleMain { get; set; }
        public string endDate { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Has no JsonIgnore, so this label is also written when the object is serialized; an empty
        /// endDate shows "Not Available".
        /// </summary>
        public string END_DT_label
        {
            get
            {
                var dtstr = endDate;
                if (dtstr != "")
                {
                    DateTime dtime;

                    if (DateTime.TryParse(dtstr, out dtime))
                    {
                        return dtime.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return dtstr?.Substring(0, 10);
                    }
                }
                else
                {
                    return "Not Available";
                }
            }
        }
    }

    /// <summary>
    /// Top-level envelope: the JSON root holds one GetEmployeeLeaveBalanceResponse object.
    /// </summary>
    public class LeaveBalance
    {
        public GetEmployeeLeaveBalanceResponse GetEmployeeLeaveBalanceResponse { get; set; }
    }

    /// <summary>
    /// One pending absence request; bgndt and enddt are read through DateObjConverter rather than
    /// Newtonsoft's default date handling.
    /// </summary>
    public class LeavePendingRequest
    {
        public int abseventid { get; set; }

        public string employeephoto { get; set; }

        public string emplid { get; set; }

        public DateTime actiondt { get; set; }

        public string emphomeprojectid { get; set; }

        public string employeedesignation { get; set; }

        public object employeephone { get; set; }

        public int transactionnbr { get; set; }

        [JsonConverter(typeof(DateObjConverter))]
        public DateTime bgndt { get; set; }

        public string employeeemail { get; set; }

        public int emplrcd { get; set; }

        public int pintakenum { get; set; }

        public string supervisorid { get; set; }

        [JsonConverter(typeof(DateObjConverter))]
        public DateTime enddt { get; set; }

        public string unittype { get; set; }

        public string pintakenumdescr { get; set; }

        public int durationabs { get; set; }

        public string empcomments { get; set; }

        public string wfstatus { get; set; }

        public string namedisplay { get; set; }

        /// <summary>
        /// durationabs as plain text with no unit attached, so 3 gives "3".
        /// </summary>
        [JsonIgnore]
        public string Duration
        {
            get
            {
                return durationabs.ToString();
            }
        }

        /// <summary>
        /// FROM_DATE_label and BEGIN_DATE_label give the same text from bgndt; FromDate_label adds
        /// the prefix "from: ".
        /// </summary>
        public string FROM_DATE_label
        {
            get
            {
                return bgndt.ToString("dd'/'MM'/'yyyy");
            }
        }

        public string FromDate_label
        {
            get
            {
                var dtstr = FROM_DATE_label;

                return "from: " + dtstr;
            }
        }

        public string BEGIN_DATE_label
        {
            get
            {
                return bgndt.ToString("dd'/'MM'/'yyyy");
            }
        }

        public string END_DATE_label
        {
            get
            {
                return enddt.ToString("dd'/'MM'/'yyyy");
            }
        }

        /// <summary>
        /// Year-month-day with zero padding, so month 3 day 5 comes out as -03-05 after the
        /// four-digit year, unlike the day/month/year labels above.
        /// </summary>
        public string BEGIN_DATE_ToService
        {
            get
            {
                return bgndt.ToString("yyyy-MM-dd");
            }
        }

        public string END_DATE_ToService
        {
            get
            {
                return enddt.ToString("yyyy-MM-dd");
            }
        }

        public string ACTION_DATE_label
        {
            get
            {
                return actiondt.ToString("dd'/'MM'/'yyyy");
            }
        }
    }

    /// <summary>
    /// This class and LeaveApproval form the nesting LeaveApproval, then AbsencePRDetails, then the
    /// PendingRequest list, matching the JSON reply.
    /// </summary>
    public class AbsencePRDetails
    {
        public List<LeavePendingRequest> PendingRequest { get; set; }
    }

    public class LeaveApproval
    {
        public AbsencePRDetails AbsencePRDetails { get; set; }
    }

    public class LeaveResult
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Approval payload in which every field is a string, so numeric values such as emplrcd,
    /// pintakenum and transactionnbr must be turned into text before sending, and dates go in as
    /// preformatted strings.
    /// </summary>
    public class Absenceprocessrequest
    {
        public string supervisorid { get; set; }

        public string employeeid { get; set; }

        public string begindate { get; set; }

        public string enddate { get; set; }

        public string emplrcd { get; set; }

        public string pintakenum { get; set; }

        public string transactionnbr { get; set; }

        public string comments { get; set; }

        public string status { get; set; }

        public string consumer { get; set; }
    }

    /// <summary>
    /// Wraps the payload under the JSON key absenceprocessrequest.
    /// </summary>
    public class LeaveApprovalObject
    {
        public Absenceprocessrequest absenceprocessrequest { get; set; }
    }

    public class Hrmsresponseleave
    {
        public string statusCode { get; set; }

        public string message { get; set; }

        public bool success { get; set; }
    }

    /// <summary>
    /// Reply envelope: the success flag, status code and message arrive under the key hrmsresponse.
    /// </summary>
    public class LeaveResponse
    {
        public Hrmsresponseleave hrmsresponse { get; set; }
    }
}
