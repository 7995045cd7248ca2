/*
 * Shapes for employee and project-allocation data, serialized with Newtonsoft.Json.
 * EmployeeDetails groups separate sections for personal, job, contact, location, seat, photo, home
 * project, experience and timesheet data, and NewEmployeeDetails wraps it in one more object.
 * ProjectAllocationDetails wraps ProjectDetails, which holds a list of ProjectDetail.
 * ProjectDetail adds display strings derived from its numeric and date fields; JsonIgnore keeps
 * them out of the JSON, so only the raw fields are read and written.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models.ITOnboarding
{
    public class PersonalProfile
    {
        public string empId { get; set; }
        public string salutation { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public string displayName { get; set; }
        public string gender { get; set; }
        public string maritalStatus { get; set; }
        public string dateOfBirth { get; set; }
       
    }

    public class JobProfile
    {
        public string supervisorId { get; set; }
        public string supervisorName { get; set; }
        public string workerType { get; set; }
        public string personType { get; set; }
        public string jobCode { get; set; }
        public string jobName { get; set; }
        public string grade { get; set; }
        public string regularOrTemporary { get; set; }
        public string fullOrPartTime { get; set; }
        public string assignmentCategory { get; set; }
        public string latestEnterpriseHireDate { get; set; }
        public string hrDepartment { get; set; }
        public string financeDepartment { get; set; }
        public string account { get; set; }
        public string obu { get; set; }
        public string businessUnit { get; set; }
        public string legalEntityName { get; set; }
 
    }

    public class ContactInformation
    {
        public string workEmail { get; set; }
        public string workMobile { get; set; }
        public string workPhone { get; set; }
        public string homePhone { get; set; }

    }

    public class WorkLocation
    {
        public string code { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string countryCode { get; set; }
        public string country { get; set; }

    }

    public class SeatInformation
    {
        public string seatName { get; set; }
        public string allocatedDate { get; set; }

    }

    public class Photo
    {
        public string imageBase64 { get; set; }

    }

    public class HomeProject
    {
        public string projectId { get; set; }
        public string projectName { get; set; }
        public string accountName { get; set; }
        public string deptName { get; set; }
        public string offshoreAMId { get; set; }
        public string offshoreAMName { get; set; }
        public string onshoreAMId { get; set; }
        public string onshoreAMName { get; set; }
        public string offshorePMId { get; set; }
        public string offshorePMName { get; set; }
        public string onshorePMId { get; set; }
        public string onshorePMName { get; set; }

    }

    public class WorkExperience
    {
        public string priorExperience { get; set; }
        public string totalExperience { get; set; }

    }

    public class GlobalTimesheetAttributes
    {
        public string isTimesheetEnabled { get; set; }
        public string isCompoffEnabled { get; set; }
        public string defaultProject { get; set; }
        public string defaultTask { get; set; }
        public string defaultCategory { get; set; }

    }

    /// <summary>
    /// Each section is a separate nested object, so any section absent from the received JSON stays
    /// null and callers must check before reading its fields.
    /// </summary>
    public class EmployeeDetails
    {
        public PersonalProfile personalProfile { get; set; }
        public JobProfile jobProfile { get; set; }
        public ContactInformation contactInformation { get; set; }
        public WorkLocation workLocation { get; set; }
        public SeatInformation seatInformation { get; set; }
        public Photo photo { get; set; }
        public HomeProject homeProject { get; set; }
        public WorkExperience workExperience { get; set; }
        public GlobalTimesheetAttributes globalTimesheetAttributes { get; set; }
    }

    public class NewEmployeeDetails
    {
        public EmployeeDetails employeeDetails { get; set; }
    }

    public class MyDetails
    {
        public string listitem { get; set; }
    }
    public class ProjectDetail
    {
        public string projectID { get; set; }
        public string projectName { get; set; }
        public string verticalName { get; set; }
        public string accountName { get; set; }
        public string empDepartment { get; set; }
        public string empDepartmentId { get; set; }
        /// <summary>
        /// Allocation share as a fraction of one, which AllocationPercentage scales for display.
        /// </summary>
        public double fte { get; set; }
        /// <summary>
        /// Not serialized, so the display text never replaces fte on the wire.
        /// </summary>
        [JsonIgnore]
        public string AllocationPercentage {

            get {
                // Multiplies by 100 and appends " %", formatted with the current culture; fte 0.5
                // gives "50 %" and fte 1 gives "100 %".
                return string.IsNullOrEmpty(fte.ToString()) ? "" : (fte*100).ToString() +" %";
            }

            // The setter ignores assigned values, so the text always comes from fte.
            set { }
        }
        public DateTime allocStartDate { get; set; }
        [JsonIgnore]
        public string StartDate {

            get {
                // The quoted slashes give literal '/' whatever the culture's date separator, with
                // day and month zero-padded. If allocStartDate was missing from the JSON it keeps
                // DateTime's default and shows as 01/01/0001.
                return string.IsNullOrEmpty(allocStartDate.ToString()) ? "" : allocStartDate.ToString("dd'/'MM'/'yyyy");
            }

            // Assignments are dropped, so StartDate changes only when allocStartDate changes.
            set { }
        }
        public string projectOffAmName { get; set; }
        public string projectOffPmName { get; set; }
        public string projectOnAmName { get; set; }
        public string projectOnPmName { get; set; }
        public string projectPocOff { get; set; }
        public string projectPocOn { get; set; }
        public DateTime allocEndDate { get; set; }
        [JsonIgnore]
        public string EndDate {

            get {
                // Same day/month/year format as StartDate, applied to allocEndDate.
                return string.IsNullOrEmpty(allocEndDate.ToString()) ? "" : allocEndDate.ToString("dd'/'MM'/'yyyy");
            }

            set { }
        }
        public string flag { get; set; }
    }

    public class ProjectDetails
    {
        public List<ProjectDetail> projectDetail { get; set; }
    }

    public class ProjectAllocationDetails
    {
        public ProjectDetails projectDetails { get; set; }

    }
}
