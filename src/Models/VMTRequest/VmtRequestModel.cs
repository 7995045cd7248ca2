/*
 * Defines the data shapes for the visitor management flow: lookup responses for employees, visitor
 * emails, holidays and master data (ID proof types, facilities, visitors, visitor types); the
 * AddrequestData payload that submits VisitorRequest entries and its AddVisitorResponse reply; the
 * MyRequests list; and one request's detail by id. Each response class nests its payload under a
 * key equal to the property name, such as GetVisitorObj, MasterDetails, VisitorData, Visitor.
 * Lists shown in views are ObservableCollection, which reports adds and removes. Replacing a whole
 * collection property reports nothing, since these classes raise no property-change events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace JalveTo.Models.VMTRequest
{
    /// <summary>
    /// Internal and has only an empty constructor; it holds no data.
    /// </summary>
    class VmtRequestModel
    {
        public VmtRequestModel()
        {

        }
    }

    public class VisitorImage
    {
        public string imageb64 { get; set; }
        public string imagename { get; set; }
    }

    /// <summary>
    /// Employee name and id in this namespace, separate from the static JalveTo.Models.User session
    /// class.
    /// </summary>
    public class User
    {
        public string empName { get; set; }
        public string empId { get; set; }
    }

    /// <summary>
    /// EmpName is serialized under that exact capitalised key. When reading, Newtonsoft's
    /// case-insensitive fallback still fills it from "empName".
    /// </summary>
    public class EscortPeople
    {
        public string EmpName { get; set; }
        public string empId { get; set; }
    }

    public class UserInformation
    {
        /// <summary>
        /// User here resolves to the VMTRequest.User class in this namespace, not to the static
        /// session User one namespace up, which could not be used as a type argument anyway.
        /// </summary>
        public ObservableCollection<User> User { get; set; }
    }

    /// <summary>
    /// Root of the employee lookup: JSON of the form {"UserInformation":{"User":[...]}} maps
    /// through UserInformation to a collection of User.
    /// </summary>
    public class GetEmployeeData
    {
        public UserInformation UserInformation { get; set; }
    }

    /// <summary>
    /// Groups a facility, the person to meet and the escorts. Escorts are User entries, not
    /// EscortPeople.
    /// </summary>
    public class VisitorFacilityData
    {
        public Facility FacilityObj { get; set; }
        public User ToMeetPerson { get; set; }
        public ObservableCollection<User> EscortDetails { get; set; }
    }

    #region To fetch Visitor Email

    public class VisitorEmail
    {
        public int id { get; set; }
        public string email { get; set; }
    }
    public class VisitorEmailDetails
    {
        public ObservableCollection<VisitorEmail> Visitor { get; set; }
    }
    /// <summary>
    /// Root of the visitor email lookup: EmailCollection contains VisitorEmailDetails, which
    /// contains Visitor, a list of id and email pairs.
    /// </summary>
    public class EmailCollection
    {
        public VisitorEmailDetails VisitorEmailDetails { get; set; }
    }
    #endregion
    public class IDProofType
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class IDProofTypes
    {
        public ObservableCollection<IDProofType> IDProofType { get; set; }
    }
    public class Facility
    {
        public int id { get; set; }
        public string description { get; set; }
    }
    public class Facilities
    {
        public ObservableCollection<Facility> Facility { get; set; }
    }
    #region To fetch Visitor Information   
    public class Visitor
    {
        /// <summary>
        /// Stored as a number, so leading zeros in a contact number are not kept. VisitorRequest
        /// holds the same field as a string.
        /// </summary>
        public long contact_number { get; set; }
        public int id { get; set; }
        public string content { get; set; }
        public string first_name { get; set; }
        public string address { get; set; }
        public string email { get; set; }
        public string middle_name { get; set; }
        public string company { get; set; }
        public int exists { get; set; }
        public string last_name { get; set; }
        public string photo { get; set; }
        public int type_id { get; set; }
    }
    public class VisitorData
    {
        public ObservableCollection<Visitor> Visitor { get; set; }
    }
    public class VisitorType
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class VisitorTypes
    {
        public ObservableCollection<VisitorType> VisitorType { get; set; }
    }
    /// <summary>
    /// Bundles four lookups in one response: ID proof types, facilities, visitors and visitor
    /// types.
    /// </summary>
    public class MasterDetails
    {
        public IDProofTypes IDProofTypes { get; set; }
        public Facilities Facilities { get; set; }
        public VisitorData VisitorData { get; set; }
        public VisitorTypes VisitorTypes { get; set; }
    }
    public class GetVisitorObj
    {
        public MasterDetails MasterDetails { get; set; }
    }
    #endregion

    #region Add Visitor

    /// <summary>
    /// Every field, including ids, flags and dates, is a string, so the caller must format numbers
    /// and dates as text before sending. The facility name and the name of the person to meet are
    /// sent alongside their ids.
    /// </summary>
    public class VisitorRequest
    {
        public string first_name { get; set; }

        public string last_name { get; set; }

        public string company { get; set; }

        public string contact_number { get; set; }

        public string email { get; set; }

        public string address { get; set; }

        public string visitor_photo { get; set; }

        public string visitor_type_id { get; set; }
        public string visit_date_from { get; set; }

        public string visit_date_to { get; set; }

        public string visit_facility_id { get; set; }

        public string visit_facility_name { get; set; }

        public string is_ext_device_avl { get; set; }

        public string external_device_details { get; set; }

        public string is_lan_needed { get; set; }

        public string is_guest_wifi_needed { get; set; }

        public string id_proof_id { get; set; }

        public string id_proof_no { get; set; }

        public string id_proof_comments { get; set; }

        public string purpose_of_visit { get; set; }

        public string additional_comments { get; set; }

        public string email_to_visitor { get; set; }

        public string to_meet_person_emp_id { get; set; }

        public string to_meet_person_name { get; set; }

        public string requested_by_email_id { get; set; }

        public string requested_by_emp_id { get; set; }

        public string visitor_id { get; set; }

        public string escorted_by_emp_id1 { get; set; }

        public string escorted_by_emp_id2 { get; set; }

        public string is_ad_hoc { get; set; }
    }

    public class AddrequestData
    {
        /// <summary>
        /// Starts with an empty list so entries can be added straight away. On deserialization,
        /// Newtonsoft's default object handling reuses this list and appends to it.
        /// </summary>
        public AddrequestData()
        {
            visitorRequest = new List<VisitorRequest>();
        }
        public string consumer { get; set; }
        public List<VisitorRequest> visitorRequest { get; set; }
    }
    #endregion

    #region Holidays Details
    public class Holiday
    {

        public string description { get; set; }
        public DateTime date { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string NewDate
        {
            get
            {
                // Formats the month abbreviation and zero-padded day in the invariant culture,
                // then appends the DayOfWeek enum name, which is English in any culture. For
                // example, the 5th of January on a Monday gives "Jan 05, Monday".
                return date.ToString("MMM dd", CultureInfo.InvariantCulture) + ", " + date.DayOfWeek;
            }
        }

    }
    public class HolidayList
    {
        public ObservableCollection<Holiday> holiday { get; set; }
        public int facilityid { get; set; }
    }
    public class GetHolidays
    {
        public HolidayList holidayList { get; set; }
    }
    #endregion

    #region Visitor Request Details

    public class Request
    {
        public string facility_desc { get; set; }
        public DateTime visit_date_to { get; set; }
        /// <summary>
        /// Ignored by Newtonsoft; formats visit_date_to as dd/MM/yyyy with literal slashes for
        /// display.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string visit_date_to_label
        {
            get { return visit_date_to.ToString("dd'/'MM'/'yyyy"); }
        }
        public string visitor_type { get; set; }
        public int visitor_id { get; set; }
        public int request_id { get; set; }
        public string visitor_first_name { get; set; }
        public string request_status { get; set; }
        public string visitor_email { get; set; }
        /// <summary>
        /// Typed as object so any JSON token fits. Newtonsoft stores an integer as a boxed long,
        /// text as a string and a JSON object as a JObject.
        /// </summary>
        public object visitor_contact_number { get; set; }
        public DateTime visit_date_from { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string visit_date_from_label
        {
            get { return visit_date_from.ToString("dd'/'MM'/'yyyy"); }
        }
        public string visitor_company { get; set; }
        public string visitor_last_name { get; set; }
        public string visitor_middle_name { get; set; }
        /// <summary>
        /// Joins the three name parts with single spaces. A null middle name counts as empty, so
        /// first "A", middle null and last "B" give "A  B" with two spaces. It has no setter and no
        /// JsonIgnore, so it is written on serialization.
        /// </summary>
        public string visitor_name
        {
            get {
                return visitor_first_name + " " + visitor_middle_name + " " + visitor_last_name;
                    }
        }
    }

    /// <summary>
    /// Same name as JalveTo.Models.RequestDetails but a different type; the namespace decides which
    /// one is bound.
    /// </summary>
    public class RequestDetails
    {
        public ObservableCollection<Request> Request { get; set; }
    }

    public class MyRequests
    {
        public RequestDetails RequestDetails { get; set; }
    }
    #endregion

    #region Add VisitorResponse
    public class Approver
    {
        public string emp_name { get; set; }
        public string emp_id { get; set; }
        public string email_id { get; set; }
    }

    public class Isms
    {
        public List<Approver> approver { get; set; }
    }

    public class Refm
    {
        /// <summary>
        /// Typed as object, so the approver block is kept in whatever JSON shape arrives, unlike
        /// Isms, which expects a list of Approver.
        /// </summary>
        public object approver { get; set; }
    }

    public class Response
    {
        public int visit_facility_id { get; set; }
        public string visit_facility_name { get; set; }
        public string visitor_id { get; set; }
        public Isms isms { get; set; }
        public string requested_by_email_id { get; set; }
        public Refm refm { get; set; }
        public string purpose_of_visit { get; set; }
        public string message { get; set; }
        public DateTime visit_date_to { get; set; }
        public string request_id { get; set; }
        public string requested_by_emp_id { get; set; }
        public string to_meet_person_emp_id { get; set; }
        public string visitor_name { get; set; }
        public DateTime visit_date_from { get; set; }
        public string to_meet_person_name { get; set; }
        public int is_lan_needed { get; set; }
        /// <summary>
        /// Computed from message. Only an exact, case-sensitive "SUCCESS" is replaced: request_id
        /// "123" gives "The VMT request 123  created successfully", with two spaces before
        /// "created". Any other message, including null, is returned unchanged. The empty setter
        /// discards values, so a ResultMsg in incoming JSON has no effect.
        /// </summary>
        public string ResultMsg { get { var msg = this.message; if (msg == "SUCCESS") return msg = "The VMT request " + request_id + "  created successfully";else return msg; } set { } }
    }

    /// <summary>
    /// Replies arrive as a collection of Response, reached through AddVisitorResponse, then
    /// OSBResponse, then response.
    /// </summary>
    public class OSBResponse
    {
        public ObservableCollection<Response> response { get; set; }
    }

    public class AddVisitorResponse
    {
        public OSBResponse OSBResponse { get; set; }
    }
    #endregion

    #region Visitor Details 
    /// <summary>
    /// Detail of one request read by id. Unlike JalveTo.Models.RequestDetails, several free-text
    /// fields are typed object so any JSON token fits, and visitor_contact_number is a long.
    /// </summary>
    public class RequestDetailsById
    {
        public int visit_facility_id { get; set; }

        public int isms_approval_status { get; set; }

        public string escorted_by_emp_name2 { get; set; }
        public string escorted_by_emp_name1 { get; set; }

        public object id_proof_no { get; set; }

        public string refm_approver_emp_id { get; set; }

        public string refm_approver_comments { get; set; }

        public string purpose_of_visit { get; set; }

        public string id_proof_type { get; set; }

        public object id_proof_comments { get; set; }

        public string visitor_email { get; set; }

        public object additional_comments { get; set; }

        public string facility_desc { get; set; }

        public string isms_approver_emp_id { get; set; }

        public int is_guest_wifi_needed { get; set; }
        public string visitor_photo { get; set; }

        public object external_device_details { get; set; }

        public int email_to_visitor { get; set; }

        public string requested_by_emp_id { get; set; }

        public string visitor_address { get; set; }

        public DateTime visit_date_from { get; set; }

        public string visitor_first_name { get; set; }

        public string account_poc_approver_comments { get; set; }

        public string isms_approver_emp_name { get; set; }

        public string escorted_by_emp_id1 { get; set; }

        public long visitor_contact_number { get; set; }

        public string escorted_by_emp_id2 { get; set; }

        public string account_poc_approver_emp_id { get; set; }

        public int id_proof_id { get; set; }

        public DateTime visit_date_to { get; set; }

        public string isms_approver_comments { get; set; }

        public string visitor_type { get; set; }

        public string account_poc_emp_name2 { get; set; }

        public string account_poc_emp_name1 { get; set; }

        public string account_poc_approver_emp_name { get; set; }

        public int visitor_type_id { get; set; }

        public int refm_approval_status { get; set; }

        public string account_poc_emp_name3 { get; set; }

        public int visitor_id { get; set; }

        public string request_status { get; set; }

        public string qr_code_id { get; set; }

        public string requestor_email { get; set; }

        public string visitor_middle_name { get; set; }

        public int account_poc_approval_status { get; set; }

        public int is_lan_needed { get; set; }

        public int is_ext_device_avl { get; set; }
        public string account_poc_emp_id3 { get; set; }

        public int request_id { get; set; }

        public string refm_approver_emp_name { get; set; }

        public string to_meet_person_emp_id { get; set; }

        public string account_poc_emp_id2 { get; set; }

        public string account_poc_emp_id1 { get; set; }

        public string to_meet_person_emp_name { get; set; }

        public string requested_by_emp_name { get; set; }

        public string visitor_company { get; set; }

        public string visitor_last_name { get; set; }

        /// <summary>
        /// These labels have no JsonIgnore, so they are written when the object is serialized. Both
        /// use dd/MM/yyyy with literal slashes.
        /// </summary>
        public string visit_date_from_label
        {
            get { return visit_date_from.ToString("dd'/'MM'/'yyyy"); }
        }
        public string visit_date_to_label
        {
            get { return visit_date_to.ToString("dd'/'MM'/'yyyy"); }
        }
    }

    /// <summary>
    /// Root for the detail lookup; the payload sits under the lower-case requestDetails key.
    /// </summary>
    public class GetResReqDetailByID
    {
        public RequestDetailsById requestDetails { get; set; }
    }
    #endregion

    /// <summary>
    /// Holds an image as Base64 text with its original and resized height and width.
    /// </summary>
    internal class VmtPhoto
    {
        public string Base64 { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        public int ResizedHeight { get; set; }
        public int ResizedWidth { get; set; }
    }

}
