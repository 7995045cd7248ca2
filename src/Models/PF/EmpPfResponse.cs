/*
 * Models the employee profile reply. EmployeeProfile reads its Details key as either one object or
 * an array and exposes the result as a List<Details>. Each Details entry holds contact, personal
 * and job sections, and Profile wraps the whole thing under EmployeeProfile. PersonalInformation
 * builds FullName from its name parts. CProfile guards its single CEmployeeprofile so it never
 * becomes null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace JalveTo.Models.PF
{
    public class ContactInformation
    {
        public string businessPhoneNumber { get; set; }
        public string personalPhoneNumber { get; set; }
    }

    public class PersonalInformation
    {
        public string middleName { get; set; }
        public string id { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string gender { get; set; }
        public string birthDate { get; set; }
        public string maritalStatus { get; set; }
        public string panNumber { get; set; }
        public string firstName { get; set; }
        public string photo { get; set; }
        /// <summary>
        /// Middle and last names are each added with one leading space, and only when non-empty, so
        /// first A, empty middle and last B give A B. A null first name leaves a leading space.
        /// Since it has only a getter, it is written when serializing but never read.
        /// </summary>
        public string FullName => $"{firstName}{(string.IsNullOrEmpty(middleName) ? "" : " " + middleName)}{(string.IsNullOrEmpty(lastName) ? "" : " " + lastName)}";
    }

    public class JobInformation
    {
        public string supervisorId { get; set; }
        public string supervisorName { get; set; }
        public string accountName { get; set; }
        public string businessUnit { get; set; }
        public string accountId { get; set; }
        public string designation { get; set; }
        public string projectId { get; set; }
        public string type { get; set; }
        public string projectName { get; set; }
        public string departmentName { get; set; }
        public string hiredDate { get; set; }
        public string currentLocation { get; set; }
        public string seatLocation { get; set; }
    }

    public class Details
    {
        public ContactInformation ContactInformation { get; set; }
        public PersonalInformation PersonalInformation { get; set; }
        public JobInformation JobInformation { get; set; }
    }

    public class EmployeeProfile
    {
        /// <summary>
        /// Typed object so Json.NET passes the raw JToken. An array becomes the list and a single
        /// object becomes a one-item list. Any other token, including null, leaves Details
        /// unchanged.
        /// </summary>
        [JsonProperty("Details")]
        public Object _EmployeeList
        {
            // The getter returns Details, so serializing writes the list back under the Details
            // key.
            get { return Details; }
            set
            {
                if (value is JToken)
                {
                    var data = (JToken)value;
                    if (data.Type == JTokenType.Array)
                    {
                        Details = data.ToObject<List<Details>>();
                    }
                    else if (data.Type == JTokenType.Object)
                    {
                        Details = new List<Details>() { data.ToObject<Details>() };
                    }
                }
            }
        }
        /// <summary>
        /// Ignored by JSON so the list is not written twice; it is filled only through
        /// _EmployeeList or by code.
        /// </summary>
        [JsonIgnore]
        public List<Details> Details { get; set; }
    }

    public class Profile
    {
        public EmployeeProfile EmployeeProfile { get; set; }
    }

    public class CEmployeeprofile
    {
        public string uid { get; set; }
        public string showimg { get; set; }
    }

    public class CProfile
    {
        public CEmployeeprofile employeeprofile
        {
            get
            {
                return _employeeprofile;
            }
            set
            {
                // Null and the same instance are ignored; since the field starts non-null, the
                // getter never returns null.
                if (value != null && value != _employeeprofile)
                {
                    _employeeprofile = value;

                }
            }
        }
        private CEmployeeprofile _employeeprofile = new CEmployeeprofile();
    }
}
