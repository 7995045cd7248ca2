/*
 * Data shapes that Newtonsoft.Json fills from, or writes to, the service's comp-off, employee and
 * visa payloads, together with read-only properties that turn raw fields into display text. Raw
 * server values are mostly strings, and the derived getters reformat dates as dd/MM/yyyy, with a
 * cut-to-ten-characters fallback when parsing fails. Hrmsresponse and CompOffPRDetails bind a JSON
 * key to an object-typed property whose setter turns either an array or a single object into a
 * list. Properties with empty setters discard anything assigned to them, including values read
 * from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo.Models
{
    public class VisaDetail
    {
        public List<VisaDetails> visaDetail { get; set; }
    }
    /// <summary>
    /// Wrapper whose only member maps the JSON key employeedomain onto a list of Domain rows.
    /// </summary>
    public class EmployeeDoamin
    {
        public List<Domain> employeedomain { get; set; }
    }
    public class Domain
    {
        public string Title { get; set; }
        public string MonthsWorked { get; set; }
        public string Employee { get; set; }
        public bool IsNew { get; set; }
        public int ID { get; set; }
        public int LookupID { get; set; }
        public string EmpID { get; set; }
    }
    /// <summary>
    /// Flat employee profile in which every serialized field is a string, dates and experience
    /// figures included. The four [JsonIgnore] properties below derive display text and DateTime
    /// values from the two last-used date strings.
    /// </summary>
    public class Employeedetials
    {
        public string ErrorMessage { get; set; }
        public string Employee_ID { get; set; }
        public string Employee_Name { get; set; }
        public string Account { get; set; }
        public string Program { get; set; }
        public string Project_Name { get; set; }
        public string Band_and_Grade { get; set; }
        public string Designation { get; set; }
        public string ActualRole { get; set; }
        public string RoleDescription { get; set; }
        public string Total_IT_experience { get; set; }
        public string Total_OBLELIN_experience { get; set; }
        public string Duration_with_Account { get; set; }
        public string Location { get; set; }
        public string ReportingManager { get; set; }
        public string Primary_Technology { get; set; }
        public string Proficiency_Primary_Technology { get; set; }
        public string LastUsed_Date_Primary_Technology { get; set; }
        public string SecondaryTechnology { get; set; }
        public string Proficiency_Secondary_Technology { get; set; }
        public string LastUsed_Date_Secondary_Technology { get; set; }
        public string Skills { get; set; }
        public string Domain_Experience { get; set; }
        public string Certifications { get; set; }
        public string preferredTrainingCenter { get; set; }
        public string Preferred_locations { get; set; }
        public string Preferred_Role { get; set; }
        public string Visa_Status { get; set; }
        public string Contact_Number { get; set; }
        public string Months_Worked_Primary_Technology { get; set; }
        public string Months_Worked_Secondary_Technology { get; set; }
        public string ResumeLink { get; set; }
        public string ResumeUpdated { get; set; }
        public string Visavalid_tilldate { get; set; }
        public string Preferred_locations_other { get; set; }
        public string Update_Employee { get; set; }
        public string ID { get; set; }
        public string EmpID { get; set; }
        public string EmailAddress { get; set; }
        public string PersonalEmail { get; set; }
        public string JoiningDate { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Zipcode { get; set; }
        public string Country { get; set; }

        [JsonIgnore]
        public string Last_UsedDate_primary
        {
            get
            {
                // TryParse follows the device's current culture, so the same day-and-month digits
                // can read day-first or month-first on different devices. A parsed value is
                // written with quoted slashes, so the separator stays '/' whatever the culture's
                // own date separator is.
                var k = LastUsed_Date_Primary_Technology;
                DateTime dt;
                if (DateTime.TryParse(k, out dt))
                {
                    return dt.ToString("dd'/'MM'/'yyyy");
                }
                // Fallback when parsing fails: keep the first 10 characters, e.g.
                // "2021-03-15T00:00:00Z" gives "2021-03-15". Null or shorter strings are returned
                // as they are.
                return k == null || k.Length <= 10 ? k : k.Substring(0, 10);
            }
        }
        [JsonIgnore]
        public string Last_UsedDate_secondary
        {
            get
            {
                // Mirrors Last_UsedDate_primary but reads the secondary-technology date string.
                var k = LastUsed_Date_Secondary_Technology;
                DateTime dt;
                if (DateTime.TryParse(k, out dt))
                {
                    return dt.ToString("dd'/'MM'/'yyyy");
                }
                // Same fallback as the primary date: take the first 10 characters, returning
                // shorter strings as they are.
                return k == null || k.Length <= 10 ? k : k.Substring(0, 10);
            }
        }
        [JsonIgnore]
        public DateTime Last_UsedDate_primary1
        {
            get
            {
                // Unlike the string version, this parses with the invariant culture through
                // Convert.ToDateTime, which throws FormatException instead of falling back when
                // the text is not a date. A null or empty string yields the current local time.
                var k = LastUsed_Date_Primary_Technology;
                DateTime dt1;
                if (!string.IsNullOrEmpty(k))
                {
                    dt1 = Convert.ToDateTime(k, System.Globalization.CultureInfo.InvariantCulture);
                    return dt1;
                }
                dt1 = DateTime.Now;
                return dt1;
            }
        }
        [JsonIgnore]
        public DateTime Last_UsedDate_secondary1
        {
            get
            {
                // Same rules as Last_UsedDate_primary1, applied to the secondary date: empty gives
                // DateTime.Now, and text that is not a date throws.
                var k = LastUsed_Date_Secondary_Technology;
                DateTime dt;
                if (!string.IsNullOrEmpty(k))
                {
                    dt = Convert.ToDateTime(k, System.Globalization.CultureInfo.InvariantCulture);
                    return dt;
                }
                dt = DateTime.Now;
                return dt;
            }
        }
    }
    public class AuthToken
    {
        public string content { get; set; }
    }
    public class CompOff
    {
        public string type { get; set; }
    }
    public class CompoffModel
    {
        public Hrmsresponse hrmsresponse { get; set; }
    }
    /// <summary>
    /// Common reply envelope. Which lists get filled depends on the JSON received, and keys that
    /// are absent leave their lists null.
    /// </summary>
    public class Hrmsresponse
    {
        public string message { get; set; }
        public string statusCode { get; set; }
        public bool success { get; set; }
        /// <summary>
        /// The serializer ignores response, and the JSON key "response" is bound to _response
        /// instead so that the token's shape can be checked. The getter hands the same list back,
        /// so writing JSON still emits it under "response".
        /// </summary>
        [JsonIgnore]
        public List<Response> response { get; set; }
        [JsonProperty("response")]
        public object _response
        {
            get { return response; }
            set
            {
                // For an object-typed property, Newtonsoft passes the raw JToken. An array is
                // converted to the list as is, and a single object becomes a one-item list, so
                // {"success":true} yields one Response. Any other value, such as null or a plain
                // string, leaves response as it was.
                if (value is Newtonsoft.Json.Linq.JToken j)
                {
                    if (j.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        response = j.ToObject<List<Response>>();
                    }
                    else if (j.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        response = new List<Response> { j.ToObject<Response>() };
                    }
                }
            }
        }
        public List<Compoffhistory> compoffhistory { get; set; }
        public List<CompoffEligibleDate> compoffEligibleDate { get; set; }
    }
    public class PostCompoffdata
    {
        public hrmsresponse hrmsresponse { get; set; }
    }
    public class Compoffhistory
    {
        public string managername { get; set; }
        public string status { get; set; }
        public string day { get; set; }
        public string expirydate { get; set; }
        public string date { get; set; }
        public string managerid { get; set; }
        public ImageSource UserPhoto { get; set; }

        /// <summary>
        /// Mnglabel is a public field, so Newtonsoft serializes it, and a JSON key with that name
        /// would replace the prefix.
        /// </summary>
        public string Mnglabel = "Manager - ";
        /// <summary>
        /// The result is Mnglabel, a space, and then the name from C_ManagerName. A name longer
        /// than 15 characters keeps its first 15 and gets "..." appended, so a 20-letter name shows
        /// 15 letters followed by "...".
        /// </summary>
        public string ManagerName { get { return $"{Mnglabel} {(string.IsNullOrEmpty(C_ManagerName) ? "" : C_ManagerName.Length > 15 ? C_ManagerName.Substring(0, 15) + "..." : C_ManagerName)}"; } }
        [JsonIgnore]

        public string C_ManagerName
        {
            get
            {
                // Null or empty managername becomes "Not Available", so the manager line never
                // shows a blank name.
                if (!string.IsNullOrEmpty(managername))
                {
                    return managername;
                }
                return "Not Available";
            }
        }

        

        /// <summary>
        /// This has no [JsonIgnore], so the formatted text is also written when the object is
        /// serialized. A parsed value is printed day-first as dd/MM/yyyy.
        /// </summary>
        public string CpDate
        {
            get
            {
                var k = date;
                DateTime dt;
                if (DateTime.TryParse(k, out dt))
                {
                    return dt.ToString("dd'/'MM'/'yyyy");
                }
                // Unparseable dates are cut to their first 10 characters. A value shorter than 10
                // is returned as it is, while null passes through as null.
                return k == null || k.Length <= 10 ? k : k.Substring(0, 10);
            }
        }
        [JsonIgnore]
        public string Day
        {
            get
            {
                // An empty or null day is shown as the placeholder "Nil".
                var k = day;
                if (!string.IsNullOrEmpty(k))
                    return k;
                return "Nil";
            }
        }
        public string CpDateEx
        {
            get
            {
                var k = expirydate;
                DateTime dt;
                if (DateTime.TryParse(k, out dt))
                {
                    return dt.ToString("dd'/'MM'/'yyyy");
                }
                // The same 10-character fallback as CpDate, returning short strings as they are.
                return k == null || k.Length <= 10 ? k : k.Substring(0, 10);
            }
        }
        public string Daycolor
        {
            get
            {
                // Takes the first three letters in upper case, so "Saturday" gives "SAT". A
                // non-empty day needs at least three characters, because Substring(0, 3) throws on
                // shorter text.
                if (!string.IsNullOrEmpty(day))
                    return day.Substring(0, 3).ToUpper();
                return "Nil";
            }
            // The empty setter drops every assignment, including any value Newtonsoft reads for
            // this key.
            set { }
        }
        public string cmpstate
        {
            get
            {
                // Maps the four three-letter status codes to words. Any other code, or null, is
                // returned unchanged, so "CAN" stays "CAN".
                var k = status;
                switch (k)
                {
                    case "APP":
                        k = "Approved";
                        break;
                    case "DEN":
                        k = "Denied";
                        break;
                    case "PEN":
                        k = "Pending";
                        break;
                    case "SUB":
                        k = "Submitted";
                        break;
                }
                return k;
            }
            set { }
        }
    }
    public class CompHistory
    {
        public Hrmsresponse hrmsresponse { get; set; }
    }
    class Compoffbulk
    {

    }
    /// <summary>
    /// Result element that Hrmsresponse._response collects, whether the JSON sent one element or
    /// many.
    /// </summary>
    public class Response
    {
        public string statusCode { get; set; }
        public string message { get; set; }
        public bool success { get; set; }
    }
    public class CompoffResponse
    {
        public Hrmsresponse hrmsresponse { get; set; }
    }
    public class Request
    {
        public string empid { get; set; }
        public string date { get; set; }
        public string description { get; set; }
    }
    public class Compoffdetails
    {
        public string bulksubmission { get; set; }
        public List<Request> request { get; set; }
    }
    /// <summary>
    /// Root object whose compoffdetails key holds the bulksubmission text and the list of Request
    /// lines. bulksubmission is a string, so whatever text is set is serialized as it is.
    /// </summary>
    public class CompoffRequestResults
    {
        public Compoffdetails compoffdetails { get; set; }
    }
    public class CompoffPending
    {
        public CompOffPRDetails CompOffPRDetails { get; set; }
    }
    /// <summary>
    /// One pending request. expirydate and actiondt are read through DateObjConverter, and the
    /// string mirrors below give their dd/MM/yyyy text.
    /// </summary>
    public class CompOffPendingRequest
    {
        [JsonIgnore]
        public string Namedisplay { get
            {
                // namedisplay must not be null here, or the Length check throws
                // NullReferenceException. A name longer than 20 characters is cut to 20 and gets
                // "..." appended.
                if(namedisplay.Length > 20)
                {
                    return namedisplay.Substring(0, 20) + "...";
                }
                return namedisplay;
            } }
        public string namedisplay { get; set; }
        public string employeephoto { get; set; }
        public int effseq { get; set; }
        public DateTime lastmodified { get; set; }
        public int compoffid { get; set; }
        [JsonConverter(typeof(DateObjConverter))]
        public DateTime expirydate { get; set; }
        [JsonConverter(typeof(DateObjConverter))]
        public DateTime actiondt { get; set; }
        /// <summary>
        /// Actiondt, Expirydate and SubmittedDate are derived text, and their empty setters drop
        /// incoming values. SubmittedDate is built from lastmodified, not from a field of its own.
        /// </summary>
        public string Actiondt { get { return actiondt.ToString("dd'/'MM'/'yyyy"); } set { } }
        public string emplid { get; set; }
        public string Expirydate { get { return expirydate.ToString("dd'/'MM'/'yyyy"); } set { } }
        public string managercomments { get; set; }
        public string emphomeprojectid { get; set; }
        public string employeedesignation { get; set; }
        /// <summary>
        /// Typed as object, so it holds whatever Newtonsoft produces for the JSON value: a JToken,
        /// a primitive or null.
        /// </summary>
        public object employeephone { get; set; }
        public string dayworked { get; set; }
        public int emplrcd { get; set; }
        public string employeeemail { get; set; }
        public string empcomments { get; set; }
        public string SubmittedDate { get { return lastmodified.ToString("dd'/'MM'/'yyyy"); } set { } }
    }
    public class CompOffPRDetails
    {
        [JsonIgnore]
        public List<CompOffPendingRequest> PendingRequest { get; set; }
        [JsonProperty("PendingRequest")]
        public object _PendingRequest
        {
            get
            {
                return PendingRequest;
            }
            set
            {
                // Same array-or-object handling as Hrmsresponse._response, so a single pending
                // request still reaches PendingRequest as a one-item list. A null or non-token
                // value leaves the list untouched.
                if (value is Newtonsoft.Json.Linq.JToken j)
                {
                    if (j.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        PendingRequest = j.ToObject<List<CompOffPendingRequest>>();
                    }
                    else if (j.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        PendingRequest = new List<CompOffPendingRequest> {
                                        j.ToObject<CompOffPendingRequest>() };
                    }
                }
            }
        }
    }
    /// <summary>
    /// Every field is a string, including emplrcd and effseq, which CompOffPendingRequest holds as
    /// int. Copying from a pending request therefore needs an explicit conversion such as ToString.
    /// </summary>
    public class Compoffapprovalrequest
    {
        public string supervisorid { get; set; }
        public string employeeid { get; set; }
        public string activitydate { get; set; }
        public string emplrcd { get; set; }
        public string effseq { get; set; }
        public string status { get; set; }
        public string comments { get; set; }
    }
    public class CompoffApproval
    {
        public Compoffapprovalrequest compoffapprovalrequest { get; set; }
    }
    public class CmpAppPostRoot
    {
        public Hrmsresponse hrmsresponse { get; set; }
    }
    /// <summary>
    /// A date on which the employee worked and may register a comp-off; checklistflag "Y" marks
    /// one already registered.
    /// </summary>
    public class CompoffEligibleDate
    {
        public string date { get; set; }
        public string checklistflag { get; set; }
        public string comments { get; set; }

        [JsonIgnore]
        public string DaynDate
        {
            get
            {
                DateTime dt;
                // Prefixes the full weekday name, in the current culture, to the dd/MM/yyyy date.
                // Text that does not parse is returned unchanged, and null stays null.
                if (DateTime.TryParse(date, out dt))
                {
                    return dt.ToString("dddd, dd'/'MM'/'yyyy");
                }
                return date;
            }
        }
    }
    /// <summary>
    /// A row of the comp-off registration list: the eligible date and whether it is picked.
    /// </summary>
    public class CustomCompoffModel
    {
        public bool IsChecked { get; set; }
        public bool AllowTap { get; set; }
        public bool CommBoxvisible { get; set; }
        public string comments { get; set; }
        /// <summary>
        /// Item is the eligible date this row wraps. The row's own comments property is separate
        /// from Item.comments.
        /// </summary>
        public CompoffEligibleDate Item { get; set; }
    }

}
