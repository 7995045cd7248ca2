/*
 * Models the JSON for service order finance approval. A pending-list reply deserializes through
 * SOFinApproval, PendingFinanceSOResp and PendingFinanceSO into SO_HDR headers. Each header holds
 * SO_LINE_DETAILS lines, which in turn hold SO_DISTRIB_DETAILS distributions and CompetencyDetails
 * skills. Each nested list is read through an object-typed twin property that accepts either a
 * JSON array or a single JSON object and stores a List, so one-element replies need no special
 * handling. JsonIgnore properties turn codes and date strings into display text, and an approval
 * decision is sent as SOFinApprovalInput wrapping SOApproval, with its reply read into
 * SOFinResponse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace JalveTo.Models.SOFin
{
    /// <summary>
    /// One distribution row of a service order line. Raw values are kept as received, and the
    /// JsonIgnore members below only derive display text from them.
    /// </summary>
    public class SO_DISTRIB_DETAILS
    {
        public string EmployeeType { get; set; }
        public string ReasonCode { get; set; }
        public int ReqCount { get; set; }
        public string LastUpdateId { get; set; }
        public int FTE { get; set; }
        public string Country2 { get; set; }
        public string AllocEndDate { get; set; }
        public string SOIDLnDisView { get; set; }
        public string BillingFrequency { get; set; }
        public string Billability { get; set; }
        public string Country1 { get; set; }
        public string AllocStartDate { get; set; }
        public string SOStatus { get; set; }
        public string Location { get; set; }
        public int BillingAmount { get; set; }
        public string Country { get; set; }
        public string BillingCurrencyCode { get; set; }
        public string LastUpdDttm { get; set; }
        public int SeqNo { get; set; }
        public string EditReason { get; set; }
        public int DistNumber { get; set; }
        public string RMGPoc { get; set; }
        public string Location2 { get; set; }
        public int Count2 { get; set; }
        public int Count1 { get; set; }

        /// <summary>
        /// Builds "Distribution Item " plus the number, e.g. DistNumber 3 gives "Distribution Item
        /// 3".
        /// </summary>
        [JsonIgnore]
        public string DistItem{
            get
            {
                string discd= DistNumber.ToString();
                if (discd != "")
                {
                    return "Distribution Item " + discd;
                }
                return discd;
            }
        }

        /// <summary>
        /// Keeps only the part of SOIDLnDisView before the first '/', e.g. "A/B/C" gives "Service
        /// Order #A". Text without '/' is used whole, and an empty value gives "--".
        /// </summary>
        [JsonIgnore]
        public string SO_ID
        {
            get
            {
                string soid = SOIDLnDisView;
                if (soid!= "")
                {
                    var val = soid.Split('/');
                    string soid1 = val[0];
                    return "Service Order #" + soid1;
                }
                return "--";
            }
        }
        /// <summary>
        /// Parses AllocStartDate with the current culture's rules and rewrites it as day/month/year
        /// with literal slashes. Text that fails to parse falls back to its first 10 characters and
        /// an empty string gives "--". Null comes back as null, because TryParse fails and the
        /// null-conditional skips Substring.
        /// </summary>
        [JsonIgnore]
        public string AllocationStartDate
        {
            get
            {
                string inputDate = AllocStartDate;
                if (inputDate != "")
                {
                    DateTime dValue;
                    if (DateTime.TryParse(inputDate, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        // Substring(0, 10) needs at least 10 characters, so shorter unparsable
                        // text throws ArgumentOutOfRangeException.
                        return inputDate?.Substring(0, 10);
                    }
                }
                return "--";
            }
        }

        /// <summary>
        /// Expands the billing frequency code: "M" to Monthly, "D" to Daily, "A" to Annually and
        /// "H" to Hourly. Any other code, and null, is returned unchanged.
        /// </summary>
        [JsonIgnore]
        public string Billing_Frequency
        {
            get
            {
                string val = BillingFrequency;
                if (val == "M")
                {
                    return "Monthly";
                }
                else if (val == "D")
                {
                    return "Daily";
                }
                else if(val== "A")
                {
                    return "Annually";
                }
                else if (val == "H")
                {
                    return "Hourly";
                }

                return val;
               
            }
            
        }

        /// <summary>
        /// Joins amount, currency and the expanded frequency with " - ", e.g. BillingAmount 500,
        /// BillingCurrencyCode "USD" and BillingFrequency "M" give "500 - USD - Monthly". A null
        /// currency leaves an empty slot between the separators.
        /// </summary>
        [JsonIgnore]
        public string BillRate
        {
            get
            {
                string bRate = BillingAmount.ToString() + " - "+ BillingCurrencyCode+ " - "+Billing_Frequency;
                if(bRate != "")
                {
                    return bRate;
                }
                return "--";
            }

        }
        /// <summary>
        /// Same parsing and fallbacks as AllocationStartDate, applied to AllocEndDate.
        /// </summary>
        [JsonIgnore]
        public string AllocationEndDate
        {
            get
            {
                string inputDate = AllocEndDate;
                if (inputDate != "")
                {
                    DateTime dValue;
                    if (DateTime.TryParse(inputDate, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return inputDate?.Substring(0, 10);
                    }
                }
                return "--";
            }
        }
    }

    /// <summary>
    /// One required skill of a service order line, with its codes expanded for display by the two
    /// JsonIgnore properties.
    /// </summary>
    public class CompetencyDetails
    {
        public string LastUpdatedBy { get; set; }
        public int Experience { get; set; }
        public string Competency { get; set; }
        public string PrimaryFlag { get; set; }
        public string LastUpdatedDttm { get; set; }
        public int LineNbr { get; set; }
        public string Proficiency { get; set; }
        public string Importance { get; set; }
        /// <summary>
        /// "EIM" becomes "Desired" and "REQ" becomes "Required". Any other code, including null, is
        /// shown as received.
        /// </summary>
        [JsonIgnore]
        public string ImportanceValue
        {
            get
            {
                string imp = Importance;
                if (imp == "EIM")
                {
                    return "Desired";
                }
                else if (imp == "REQ")
                {
                    return "Required";
                }
                return imp;
            }
           
        }

        /// <summary>
        /// Compares Experience as text: 0 gives "&lt; 1 years", 1 gives "1 year" and 11 gives "&gt;
        /// 10 years". Every other value gives its number plus " years", e.g. 5 gives "5 years" and
        /// 12 gives "12 years".
        /// </summary>
        [JsonIgnore]
        public string ReqExperience
        {
            get
            {
                string exp = Experience.ToString();
                if (exp == "1")
                {
                    return exp + " year";
                }
                else if (exp == "0")
                {
                    return "< 1 years";
                }
                else if ( exp =="11")
                {
                    return "> 10 years";
                }
                return exp + " years";
            }

        }
    
    }

    /// <summary>
    /// One line of a service order, holding role and job text plus its distributions and
    /// competencies. LastUpdDate, LastUpdatedDate, JobDescription, SO_Status and LineItem derive
    /// display text from it.
    /// </summary>
    public class SO_LINE_DETAILS
    {
        public string JobCodeDescr { get; set; }
        public string ProjRole { get; set; }
        public string LastUpdOprid { get; set; }
        public string JobDescr { get; set; }

        public string SOStatus { get; set; }
        public string KeyWords { get; set; }

        public string RoleDescr { get; set; }
        public string JobCode { get; set; }
        public string LastUpdDttm { get; set; }
        public string WorkLocation { get; set; }
        public string EduQualification { get; set; }

        /// <summary>
        /// Parses LastUpdDttm with the current culture and writes day/month/year with literal
        /// slashes. Unparsable text falls back to its first 10 characters, empty text gives "--",
        /// and null stays null.
        /// </summary>
        [JsonIgnore]
        public string LastUpdDate
        {
            get
            {
                string inputDate = LastUpdDttm;
                if (inputDate != "")
                {
                    DateTime dValue;
                    if (DateTime.TryParse(inputDate, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return inputDate?.Substring(0, 10);
                    }
                }
                return "--";
            }
        }
        [JsonIgnore]
        public string LastUpdatedDate
        {
            get
            {
                // Reads LastUpdDate back in the dd/MM/yyyy form and culture it was written in, so day
                // and month keep their places; its 10-character fallback or "--" is returned as it
                // is.
                string inputDate = LastUpdDate;
                if (inputDate != "")
                {
                    DateTime dValue;
                    if (DateTime.TryParseExact(inputDate, "dd'/'MM'/'yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return inputDate;
                    }
                }
                return "--";
            }
        }

        /// <summary>
        /// Not marked JsonIgnore, so it is serialized too. Cut to 100 characters plus "..."; a null
        /// JobDescr stays null.
        /// </summary>
        public string JobDescription
        {
            get
            {
                if (JobDescr?.Length > 100)
                {
                    return (JobDescr.Substring(0, 100) + "...");
                }
                return JobDescr;
            }
        }
        /// <summary>
        /// "O" is shown as "Open". Any other status code, including null, passes through unchanged.
        /// </summary>
        [JsonIgnore]
        public string SO_Status
        {
            get
            {
                string stvalue = SOStatus;
                if (stvalue == "O")
                {
                    return "Open";
                }
                return stvalue;
            }
        }
        /// <summary>
        /// Filled only by the _SO_DISTRIB_DETAILS setter during deserialization. JsonIgnore keeps
        /// Newtonsoft from binding the JSON key to this property directly.
        /// </summary>
        [JsonIgnore]
        public List<SO_DISTRIB_DETAILS> SO_DISTRIB_DETAILS { get; set; }

        /// <summary>
        /// Bound to the JSON key SO_DISTRIB_DETAILS. Because the property is typed object,
        /// Newtonsoft hands the setter the raw JToken: an array becomes the list as is, and a
        /// single object becomes a one-element list, so readers get a List in both cases. Any other
        /// token, such as JSON null or a string, leaves the list as it was. On serialization the
        /// getter returns the list under the same key.
        /// </summary>
        [JsonProperty("SO_DISTRIB_DETAILS")]
        public object _SO_DISTRIB_DETAILS
        {
            get
            {
                return SO_DISTRIB_DETAILS;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var val = value as Newtonsoft.Json.Linq.JToken;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        SO_DISTRIB_DETAILS = (val).ToObject<List<SO_DISTRIB_DETAILS>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        SO_DISTRIB_DETAILS = new List<SO_DISTRIB_DETAILS> { val.ToObject<SO_DISTRIB_DETAILS>() };
                    }
                }
            }
        }
        /// <summary>
        /// Line number of the service order line; LineItem prefixes it with "Line Item ", e.g. 2
        /// gives "Line Item 2".
        /// </summary>
        public int LineNbr { get; set; }

        [JsonIgnore]
        public string LineItem
        {
            get
            {
                string linenum = LineNbr.ToString();
                if (linenum != "")
                {
                    return "Line Item " + linenum;
                }
                return linenum;
            }
        }

        public string BillingRole { get; set; }
        /// <summary>
        /// Filled by the _CompetencyDetails setter; JsonIgnore keeps this property off the JSON
        /// key.
        /// </summary>
        [JsonIgnore]
        public List<CompetencyDetails> CompetencyDetails { get; set; }

        /// <summary>
        /// Same array-or-single-object handling as _SO_DISTRIB_DETAILS: an array is read as the
        /// list, one object becomes a one-element list, and any other token changes nothing.
        /// </summary>
        [JsonProperty("CompetencyDetails")]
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
                    var val = value as Newtonsoft.Json.Linq.JToken;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        CompetencyDetails = (val).ToObject<List<CompetencyDetails>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        CompetencyDetails = new List<CompetencyDetails> { val.ToObject<CompetencyDetails>() };
                    }
                }
            }
        }
    }

    /// <summary>
    /// Header of one pending service order: who submitted it, the approver level and status, and
    /// its lines. The JsonIgnore members parse SubName and format codes and dates.
    /// </summary>
    public class SO_HDR
    {
        public string Comments { get; set; }
        public string AprovalStatus { get; set; }
        public string AprvrName { get; set; }
        public string Function { get; set; }
        public string SO_ID { get; set; }
        public string SOStatus { get; set; }
        public string SubOprid { get; set; }
        public string ProjectDescr { get; set; }
        public int CustID { get; set; }
        public string AproverLevl { get; set; }
        public string CustName { get; set; }
        public string SubName { get; set; }
        /// <summary>
        /// Set by the _SO_LINE_DETAILS setter when the header is deserialized.
        /// </summary>
        [JsonIgnore]
        public List<SO_LINE_DETAILS> SO_LINE_DETAILS { get; set; }

        /// <summary>
        /// Accepts the SO_LINE_DETAILS key as either an array or a single object and stores a List
        /// either way. Other tokens leave the current list untouched, and serialization writes the
        /// list back under the same key.
        /// </summary>
        [JsonProperty("SO_LINE_DETAILS")]
        public object _SO_LINE_DETAILS
        {
            get
            {
                return SO_LINE_DETAILS;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var val = value as Newtonsoft.Json.Linq.JToken;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        SO_LINE_DETAILS = (val).ToObject<List<SO_LINE_DETAILS>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        SO_LINE_DETAILS = new List<SO_LINE_DETAILS> { val.ToObject<SO_LINE_DETAILS>() };
                    }
                }
            }
        }
        public string HrngMngrName { get; set; }
        public string AprvrId { get; set; }
        public string SubDttm { get; set; }
        public string Billability { get; set; }
        public string HireReason { get; set; }
        public string HrngMngr { get; set; }
        public string ProjectID { get; set; }
        /// <summary>
        /// Prefixes SO_ID with "Service Order #", using the whole id, unlike
        /// SO_DISTRIB_DETAILS.SO_ID, which cuts at the first '/'. An empty id gives "--".
        /// </summary>
        [JsonIgnore]
        public string SOID
        {
            get
            {
                string soid = SO_ID;
                if (soid != "")
                {
                    return "Service Order #" + soid;
                }
                return "--";
            }
        }
        [JsonIgnore]
        public string SubmittedBy
        {
            get
            {
                string subname = SubName;
                if (!string.IsNullOrEmpty(subname))
                {
                    // SubName is read as "Last,First"; val[1] is the first name. A name without a
                    // comma is shown as it is, and null gives "--".
                    var val = subname.Split(',');
                    string sfname = val.Length > 1 ? val[1] + " " : "";
                    string slname = val[0];
                    return sfname + slname;
                }
                return "--";
            }
        }
        /// <summary>
        /// Returns the second comma-separated segment of SubName, e.g. "Last,First" gives "First".
        /// No comma gives empty text, further segments are dropped, and a null or empty SubName
        /// gives "--".
        /// </summary>
        [JsonIgnore]
        public string Firstname
        {
            get
            {
                string subname = SubName;
                if (!string.IsNullOrEmpty(subname))
                {
                    var val = subname.Split(',');
                    string sfname = val.Length > 1 ? val[1] : "";
                    string slname = val[0];
                    return sfname;
                }
                return "--";
            }
        }
        /// <summary>
        /// Returns the first comma-separated segment of SubName, e.g. "Last,First" gives "Last".
        /// Text without a comma is returned whole, and a null or empty SubName gives "--".
        /// </summary>
        [JsonIgnore]
        public string Lastname
        {
            get
            {
                string subname = SubName;
                if (!string.IsNullOrEmpty(subname))
                {
                    var val = subname.Split(',');
                    string sfname = val.Length > 1 ? val[1] : "";
                    string slname = val[0];
                    return slname;
                }
                return "--";
            }
        }

        /// <summary>
        /// Takes the first character of Firstname and of Lastname, e.g. "Last,First" gives "FL". A
        /// null or empty SubName makes both "--", so the result is "--".
        /// </summary>
        [JsonIgnore]
        public string C_FLName
        {
            get
            {
                // A name with no first name (no comma, or "Doe,") gives the last name's initial
                // alone; an empty last name (",Ann") throws.
                return ((Firstname.Length > 0 ? Firstname[0].ToString() : "") + Lastname[0].ToString());
            }
            set
            {

            }
        }

        /// <summary>
        /// Not JsonIgnore, so it is also written when the header is serialized. A SubmittedBy
        /// longer than 17 characters is cut to 17 and "..." is added, giving at most 20 characters.
        /// </summary>
        public string NAME_DISPLAY_LABEL
        {
            get
            {
                if (SubmittedBy.Length > 17)
                {
                    return (SubmittedBy.Substring(0, 17) + "...");
                }
                return SubmittedBy;
            }
        }
        /// <summary>
        /// Only "N" is shown as "Non Billable"; every other value, including null and empty, gives
        /// "Billable".
        /// </summary>
        [JsonIgnore]
        public string Billable
        {
            get
            {
                string billab = Billability;
                if (billab == "N")
                {
                    return "Non Billable";
                }
                return "Billable";
            }
        }
        /// <summary>
        /// Parses SubDttm with the current culture into day/month/year with literal slashes.
        /// Unparsable text falls back to its first 10 characters, empty text gives "--", and null
        /// stays null. SubmittedDate reads this result.
        /// </summary>
        [JsonIgnore]
        public string SubmittedDt
        {
            get
            {
                string inputDate = SubDttm;
                if (inputDate != "")
                {
                    DateTime dValue;
                    if (DateTime.TryParse(inputDate, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return inputDate?.Substring(0, 10);
                    }
                }
                return "--";
            }
        }
            [JsonIgnore]
            public string SubmittedDate
            {
                get
                {
                    // Parses SubmittedDt again in the dd/MM/yyyy form and culture it was written in;
                    // its "--" or 10-character fallback is returned as it is.
                    string inputDate = SubmittedDt;
                    DateTime dValue;
                    if (DateTime.TryParseExact(inputDate, "dd'/'MM'/'yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out dValue))
                    {
                        return dValue.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return inputDate;
                    }
                }
            }
        /// <summary>
        /// "AP" becomes "Approval Pending" and "SB" becomes "Submitted". Other codes are returned
        /// as received.
        /// </summary>
        [JsonIgnore]
        public string ApprovalStatus
        {
            get
            {
                string apprstatus = AprovalStatus;
                if (apprstatus=="AP")
                {
                    return "Approval Pending";
                
                }
                else if (apprstatus == "SB")
                {
                    return "Submitted";
                }
                return apprstatus;
            }
        }
    }

    /// <summary>
    /// Pending list for one operator id, with the SO_HDR list filled through _SO_HDR.
    /// </summary>
    public class PendingFinanceSO
    {
        public string OPRID { get; set; }
        [JsonIgnore]
        public List<SO_HDR> SO_HDR { get; set; }

        /// <summary>
        /// Normalizes the SO_HDR key the same way: an array is read as the list and a single object
        /// becomes a one-element list. Any other token leaves SO_HDR unchanged, so an absent key
        /// keeps it null.
        /// </summary>
        [JsonProperty("SO_HDR")]
        public object _SO_HDR
        {
            get
            {
                return SO_HDR;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var val = value as Newtonsoft.Json.Linq.JToken;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        SO_HDR = (val).ToObject<List<SO_HDR>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        SO_HDR = new List<SO_HDR> { val.ToObject<SO_HDR>() };
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wrapper matching the reply's nesting: SOFinApproval holds PendingFinanceSOResp, which holds
    /// PendingFinanceSO.
    /// </summary>
    public class PendingFinanceSOResp
    {
        public PendingFinanceSO PendingFinanceSO { get; set; }
    }
    public class SOFinApproval
    {
        public PendingFinanceSOResp PendingFinanceSOResp { get; set; }
    }

    /// <summary>
    /// Identifies one line distribution in an approval request. LineNBR, DistNumber and SEQ_NO are
    /// strings here, whereas the LineNbr, DistNumber and SeqNo read in the reply models are ints.
    /// </summary>
    public class LINE_DETAILS
    {
        public string LineNBR { get; set; }
        public string DistNumber { get; set; }
        public string SEQ_NO { get; set; }
    }

    public class SO_LINE_DETAIL
    {
        public List<LINE_DETAILS> LINE_DETAILS { get; set; }
    }

    /// <summary>
    /// Body of one approval action on a service order. SO_LINE_DETAILS lists the line distributions
    /// it covers through LINE_DETAILS entries, and the action and timestamps are sent as text.
    /// </summary>
    public class SOApproval
    {
        public string consumer { get; set; }
        public string soOPREmpId { get; set; }
        public string SOId { get; set; }
        public string AproverLevl { get; set; }
        public string ApproveType { get; set; }
        public string ActionDTTM { get; set; }
        public string ApprovalDTTM { get; set; }
        public string Comments { get; set; }

        public SO_LINE_DETAIL SO_LINE_DETAILS { get; set; }
    }

    /// <summary>
    /// Outer object the approval request is serialized from, placing SOApproval under its own key.
    /// </summary>
    public class SOFinApprovalInput
    {
        public SOApproval SOApproval { get; set; }
    }

    /// <summary>
    /// Reply to an approval request. Only a Success flag is read, and it stays false when the key
    /// is missing.
    /// </summary>
    public class SOFinResponse
    {
        public bool Success { get; set; }
    }
}
