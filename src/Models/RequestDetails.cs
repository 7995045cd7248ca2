/*
 * Holds the full record of one visitor request as JSON delivers it: the visitor's identity and
 * contact details, the visit window and facility, ID proof, equipment and network flags, the
 * people to meet and escort, and the status and comments of each approver group. Most members are
 * plain settable properties filled by deserialization. IsAsset, Visit_Date_From and Visit_Date_To
 * are read-only views computed from the stored fields on every read, so they always match those
 * fields.
 */
using System;

namespace JalveTo.Models
{
    public class RequestDetails
    {
        public int visit_facility_id { get; set; }
        public int isms_approval_status { get; set; }
        public string escorted_by_emp_name2 { get; set; }
        public string escorted_by_emp_name1 { get; set; }
        public string id_proof_no { get; set; }
        public string refm_approver_emp_id { get; set; }
        public string refm_approver_comments { get; set; }
        public string purpose_of_visit { get; set; }
        public string id_proof_type { get; set; }
        public string id_proof_comments { get; set; }
        public string visitor_email { get; set; }
        public string additional_comments { get; set; }
        public string facility_desc { get; set; }
        public string isms_approver_emp_id { get; set; }
        public int is_guest_wifi_needed { get; set; }
        public string visitor_photo { get; set; }
        public string external_device_details { get; set; }
        public int email_to_visitor { get; set; }
        public string requested_by_emp_id { get; set; }
        public string visitor_address { get; set; }
        public DateTime visit_date_from { get; set; }
        public string visitor_first_name { get; set; }
        public string account_poc_approver_comments { get; set; }
        public string isms_approver_emp_name { get; set; }
        public string escorted_by_emp_id1 { get; set; }
        public string visitor_contact_number { get; set; }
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

        public int is_refm { get; set; }
        public int is_isms { get; set; }
        /// <summary>
        /// Turns the is_ext_device_avl flag into text: only 0 gives "No", and any other value, such
        /// as 1 or -1, gives "Yes". It has no setter and no JsonIgnore, so Newtonsoft writes it
        /// when serializing but has nothing to assign it through when reading.
        /// </summary>
        public string IsAsset
        {
            get
            {
                if (this.is_ext_device_avl == 0)
                {
                    return "No";
                }
                else
                {
                    return "Yes";
                }
            }
        }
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
        public string city_name { get; set; }
        public string country_name { get; set; }
        public string postal_code { get; set; }
        public string phone { get; set; }
        public string fax { get; set; }
        public string location_map { get; set; }

        /// <summary>
        /// Excluded from JSON, so only the DateTime goes over the wire. The quoted slashes are
        /// literal, so the separator stays '/' whatever the current culture uses. Day and month are
        /// zero-padded: day 5 of month 3 reads "05/03/" followed by the four-digit year.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Visit_Date_From
        {
            get { return visit_date_from.ToString("dd'/'MM'/'yyyy"); }
        }

        /// <summary>
        /// Uses the same format as Visit_Date_From, applied to visit_date_to; the time of day is
        /// dropped.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Visit_Date_To
        {
            get { return visit_date_to.ToString("dd'/'MM'/'yyyy"); }
        }

    }

}
