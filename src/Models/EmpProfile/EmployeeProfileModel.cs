/*
 * Holds employee profile data in two shapes. EmployeeProfile, Details and the three section
 * classes mirror the profile JSON, with Details grouping ContactInformation, PersonalInformation
 * and JobInformation. MyProfile keeps a flattened copy of the same fields in static properties.
 * Because MyProfile's members are static, there is one copy per app process, and every reader sees
 * the last value written, whoever wrote it. The JsonIgnore properties on the section classes
 * derive display text from the raw JSON fields and take no part in serialization.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace JalveTo.Models.EmpProfile
{
    /// <summary>
    /// Every member except listitem is static, so creating instances gives no separate storage.
    /// Values persist until overwritten and nothing here clears them.
    /// </summary>
    public class MyProfile
    {
        public static string businessPhoneNumber { get; set; }
        public static string personalPhoneNumber { get; set; }
        public static string middleName { get; set; }
        public static string id { get; set; }
        public static string lastName { get; set; }
        public static string email { get; set; }
        public static string gender { get; set; }
        public static string birthDate { get; set; }
        public static string maritalStatus { get; set; }
        public static string panNumber { get; set; }
        public static string firstName { get; set; }
        public static string photo { get; set; }


        public static string accountName { get; set; }
        public static string businessUnit { get; set; }
        public static string accountId { get; set; }
        public static string designation { get; set; }
        public static string projectId { get; set; }
        public static string departmentId { get; set; }
        public static string type { get; set; }
        public static string projectName { get; set; }
        public static string departmentName { get; set; }
        public static string hiredDate { get; set; }
        public static string currentLocation { get; set; }

        /// <summary>
        /// The only instance member, so each MyProfile object has its own value while all other
        /// fields are shared.
        /// </summary>
        public string listitem { get; set; }
        public static string nonOblelinExperience { get; set; }
        public static string oblelinExperience { get; set; }
        public static string supervisorName { get; set; }
        public static string supervisorId { get; set; }

        public static string Supervisor { get; set; }

        /// <summary>
        /// A DateTime, unlike the text birthDate above. The two are separate stores, and setting
        /// one does not update the other.
        /// </summary>
        public static DateTime BirthDate { get; set; }

        public static string seatLocation { get; set; }
        public static string locationCountry { get; set; }

        /// <summary>
        /// Distinct from gender above because C# names are case sensitive, so each keeps its own
        /// value.
        /// </summary>
        public static string Gender { get; set; }

        public static string AssignmentCategory { get; set; }

        public static string personType { get; set; }
        

    }
    
    public class ContactInformation
    {
        public string businessPhoneNumber { get; set; }
        public string personalPhoneNumber { get; set; }
       
    }

    /// <summary>
    /// Personal section of the profile JSON. BirthDate and Gender derive display text from the raw
    /// birthDate and gender values.
    /// </summary>
    public class PersonalInformation
    {
        public string middleName { get; set; }
        public string id { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string gender { get; set; }

        /// <summary>
        /// Read and written through DateObjConverter rather than Newtonsoft's default date
        /// handling.
        /// </summary>
        [JsonConverter(typeof(DateObjConverter))]
        public DateTime birthDate { get; set; }
        public string maritalStatus { get; set; }
        public string panNumber { get; set; }
        public string firstName { get; set; }
        public string photo { get; set; }

        /// <summary>
        /// Formats birthDate as two-digit day, two-digit month and four-digit year with literal
        /// slashes, so the culture's date separator is never used. An unset birthDate gives
        /// DateTime's default value formatted the same way.
        /// </summary>
        [JsonIgnore]
        public string BirthDate
        {
            get
            {
                if (!string.IsNullOrEmpty(birthDate.ToString()))
                {
                    return birthDate.ToString("dd'/'MM'/'yyyy");
                }
                
                return "Not Available";
            }
            set
            {

            }
        }

        /// <summary>
        /// Maps the one-letter code: "M" gives "Male", "F" gives "Female", any other non-empty code
        /// gives "Other", and null or empty gives "Not Available". The comparison is case
        /// sensitive, so "m" gives "Other".
        /// </summary>
        [JsonIgnore]
        public string Gender
        {
            get
            {
                string val = gender;
                if (!string.IsNullOrEmpty(val))
                {
                    if (val == "M")
                    {
                        return "Male";

                    }
                    else if (val == "F")
                    {
                        return "Female";
                    }
                    return "Other";
                }
                return "Not Available";
            }
            set
            {

            }
        }
    }

    /// <summary>
    /// Job section of the profile JSON. All values, including hiredDate and the experience counts,
    /// arrive as text and are shown as received unless a JsonIgnore property reformats them.
    /// </summary>
    public class JobInformation
    {
        public string accountName { get; set; }
        public string businessUnit { get; set; }
        public string accountId { get; set; }
        public string designation { get; set; }
        public string projectId { get; set; }
        public string departmentId { get; set; }
        public string type { get; set; }
        public string projectName { get; set; }
        public string departmentName { get; set; }
        public string hiredDate { get; set; }
        public string currentLocation { get; set; }
        public string nonOblelinExperience { get; set; }
        public string oblelinExperience { get; set; }
        public string supervisorId { get; set; }
        public string supervisorName { get; set; }
        /// <summary>
        /// Joins name and id as "name(id)" with no space, e.g. supervisorName "X" and supervisorId
        /// "7" give "X(7)". A null part becomes empty text, so when both are missing the result is
        /// "()".
        /// </summary>
        [JsonIgnore]
        public string Supervisor
        {
            get
            {
                return supervisorName + "(" + supervisorId + ")";
            }
            
        }

        public string seatLocation { get; set; }
        public string locationCountry { get; set; }

        public string AssignmentCategory { get; set; }
        public string personType { get; set; }

        /// <summary>
        /// Missing or empty text gives " - ". "1" gets the singular " year" and anything else gets
        /// " years", e.g. "4" gives "4 years". The value is compared as text, so "01" gives "01
        /// years".
        /// </summary>
        [JsonIgnore]
        public string NonOblelinExperience
        {
            get
            {
                string exp = nonOblelinExperience?.ToString();
                if (string.IsNullOrEmpty(exp))
                {
                    return " - ";
                }
                else if (exp == "1")
                {
                    return exp + " year";
                }
                else
                {
                    return exp + " years";
                }
            }
           
        }

        /// <summary>
        /// Missing or empty text gives " - ". Otherwise the value is followed by " year" when it is
        /// exactly "0" and by " years" in every other case, e.g. "3" gives "3 years".
        /// </summary>
        [JsonIgnore]
        public string OblelinExperience
        {
            get
            {
                string exp = oblelinExperience?.ToString();
                if(string.IsNullOrEmpty(exp))
                {
                    return " - ";
                }
                else if (exp == "0")
                {
                    return exp + " year";
                }
                else
                {
                    return exp + " years";
                }
            }
          
        }
    }

    /// <summary>
    /// Groups the three profile sections under the JSON key Details. A section absent from the JSON
    /// stays null.
    /// </summary>
    public class Details
    {
        public ContactInformation ContactInformation { get; set; }
        public PersonalInformation PersonalInformation { get; set; }
        public JobInformation JobInformation { get; set; }

    }
    /// <summary>
    /// Root object that the profile JSON is deserialized into.
    /// </summary>
    public class EmployeeProfile
    {
        public Details Details { get; set; }
    }
}
