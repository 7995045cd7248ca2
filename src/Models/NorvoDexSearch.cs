/*
 * Employee directory models: one employee record, a collection that accepts either a single record
 * or an array, and a request body holding a uid. The JSON root PeopleFinderResults holds the
 * collection, whose object-typed shim turns the JSON value into a typed list. EmpProfileByUid
 * wraps the uid under employeeprofile and never returns a null profile.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalveTo.Models;

namespace JalveTo.Models
{
    /// <summary>
    /// One employee row. LOAD_TS and UPD_TS bind as DateTime and EMP_DEPARTMENT_CODE binds as int,
    /// so those JSON values must parse as such, while the two phone fields are object and accept
    /// any value.
    /// </summary>
    public class GetEmp_RecordDetailsOutput
    {
        public DateTime LOAD_TS { get; set; }

        public string EMP_PROJECT_ROLE { get; set; }

        public string EMP_PREFERRED_PHONE { get; set; }

        public string EMPLOYEE_EMAIL { get; set; }

        public string EMP_COUNTRY_CODE { get; set; }

        public string PROJECT_MANAGER { get; set; }

        public string EMP_CURRENT_LOC { get; set; }

        public string NAME_DISPLAY { get; set; }

        public string EMP_SEAT_NUMBER { get; set; }

        public string EMP_HOME_PROJECT { get; set; }

        public string EMP_HOME_PROJECT_ID { get; set; }

        public string EMP_PRIMARY_TECH { get; set; }

        public string SUPERVISOR_ID { get; set; }

        public string EMP_HOME_ACCOUNT { get; set; }

        public object EMP_BUSINESS_PHONE { get; set; }

        public string EMPLOYEE_DESIGNATION { get; set; }

        public string EMPLOYEE_PHOTO { get; set; }

        public string SUPERVISOR_NAME { get; set; }

        public string EMP_DEPARTMENT_NAME { get; set; }

        public string EMPLID { get; set; }

        public int EMP_DEPARTMENT_CODE { get; set; }

        public string EMP_TYPE { get; set; }

        public DateTime UPD_TS { get; set; }

        public string EMP_DISPLAY_NAME { get; set; }

        public object EMPLOYEE_PHONE { get; set; }
    }

    public class GetEmp_RecordDetailsOutputCollection
    {
        /// <summary>
        /// Tries the array shape first. If ToObject throws, as it does for a single JSON object,
        /// the same token is read as one record and wrapped in a one-item list. A failure in that
        /// second read is not caught, and a value that is not a JToken leaves the list unchanged.
        /// </summary>
        [JsonProperty("GetEmp_RecordDetailsOutput")]
        public object _EmployeeList
        {
            get
            {
                return this.GetEmp_RecordDetailsOutput;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;

                    try
                    {
                        this.GetEmp_RecordDetailsOutput = token.ToObject<List<GetEmp_RecordDetailsOutput>>();
                    }
                    catch (Exception ex)
                    {
                        this.GetEmp_RecordDetailsOutput = new List<GetEmp_RecordDetailsOutput>() { token.ToObject<GetEmp_RecordDetailsOutput>() };
                    }

                }
            }
        }

        /// <summary>
        /// Hidden from JSON so the shim owns the key; it stays null until a JToken arrives.
        /// </summary>
        [JsonIgnore]
        public List<GetEmp_RecordDetailsOutput> GetEmp_RecordDetailsOutput { get; set; }
    }

    public class EmpSearchByUid
    {
        public string uid { get; set; }
    }

    public class EmpProfileByUid
    {
        private EmpSearchByUid _employeeprofile = new EmpSearchByUid();

        /// <summary>
        /// The setter skips null and the instance it already holds, so reads always return a
        /// profile; a new object starts with an empty EmpSearchByUid whose uid is null.
        /// </summary>
        public EmpSearchByUid employeeprofile
        {
            get
            {
                return _employeeprofile;
            }
            set
            {
                if (value != null && value != _employeeprofile)
                {
                    _employeeprofile = value;
                }
            }
        }
    }

    public class PeopleFinderResults
    {
        [JsonProperty("GetEmp_RecordDetailsOutputCollection")]
        public GetEmp_RecordDetailsOutputCollection GetEmp_RecordDetailsOutputCollection { get; set; }
    }
}
