/*
 * Deserialization target for approval report results: IsolveReportRootObject holds a list of
 * Results, each one approval record with ticket, requester, document and linked domain and
 * approval references. Several string fields have computed companions for display: fixed-length
 * shortening with "...", a dd/MM/yyyy creation date, a photo fallback and a priority word derived
 * from sys_mod_count. Labels marked JsonIgnore are skipped when serializing, the others are
 * written out too, and the shortening getters expect their source string to be set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class SysDomain
    {
        public string display_value { get; set; }
        public string link { get; set; }

    }

    public class Sysapproval
    {
        public string display_value { get; set; }
        public string link { get; set; }
    }

    public class Results
    {
        public string approver_user_name { get; set; }
        public string u_ticket_short_description { get; set; }
        public string ticket_short_desc_label_report
        {
            get
            {
                // Texts over 30 characters keep the first 30 plus "...", so 40 characters become
                // 33.
                if (this.u_ticket_short_description.Length > 30)
                {
                    return this.u_ticket_short_description.Substring(0, 30) + "...";
                }
                else
                {
                    return this.u_ticket_short_description;
                }
            }
        }
        public string name_display { get; set; }
        public string NAME_DISPLAY_LABEL
        {
            get
            {
                // Same rule with a 15-character limit: a 20-character name becomes 15 characters
                // plus "...".
                if (this.name_display.Length > 15)
                {
                    return this.name_display.Substring(0, 15) + "...";
                }
                else
                {
                    return this.name_display;
                }
            }
        }

        public string state { get; set; }
        public string sys_updated_on { get; set; }
        public string sys_created_on { get; set; }
        [JsonIgnore]
        public string sys_created_on_Label
        {
            get
            {
                // An empty value gives "--" and a parseable one gives dd/MM/yyyy. Any other text
                // keeps its first 10 characters and needs at least that many. A null value skips
                // the empty check, fails the parse and comes back as null through the ?. operator.
                string date = this.sys_created_on;
                if (date != "")
                {
                    if (System.DateTime.TryParse(date, out var result))
                    {
                        return result.ToString("dd'/'MM'/'yyyy");
                    }
                    return date?.Substring(0, 10);
                }
                return "--";
            }
        }
        public string employee_photo { get; set; }
        [JsonIgnore]
        public string NoEmpphoto
        {
            get
            {
                // Only an empty string falls back to the anonymous image; null is returned as is.
                if (employee_photo != "")
                {
                    return employee_photo;
                }
                else
                {
                    return CommonSettings.anonymousImage;
                }
            }
        }
        public string employee_phone { get; set; }
        public string employee_designation { get; set; }
        public string sys_created_by { get; set; }
        public string emp_home_project { get; set; }
        [JsonIgnore]
        public string emp_home_project_label
        {
            get
            {
                // Project names over 20 characters keep the first 20 plus "...".
                if (this.emp_home_project.Length > 20)
                {
                    return this.emp_home_project.Substring(0, 20) + "...";
                }
                else
                {
                    return this.emp_home_project;
                }
            }
        }

        public SysDomain sys_domain { get; set; }
        public string u_approver_id { get; set; }
        public int sys_mod_count { get; set; }
        [JsonIgnore]
        public string sys_mod_count_value
        {
            get
            {
                // sys_mod_count is already an int, so the conversion leaves it unchanged: 0 maps
                // to "High", 1 to "Medium", and any other value, including 3 or a negative, to
                // "Low".
                int modvalue = System.Convert.ToInt32(this.sys_mod_count);
                if (modvalue == 0)
                {
                    return "High";
                }
                else if (modvalue == 1)
                {
                    return "Medium";
                }
                else
                {
                    return "Low";
                }
            }
        }
        public string employee_email { get; set; }
        public string u_ticket_description { get; set; }
        public Sysapproval sysapproval { get; set; }
        public string document_id_number { get; set; }
        public string document_id { get; set; }
        public string document_id_description { get; set; }
        public string contract_ticket_desc
        {
            get
            {
                // Long descriptions keep the first 200 characters plus "..."; this label has no
                // JsonIgnore, so it is also serialized.
                if (this.document_id_description.Length > 200)
                {
                    return this.document_id_description.Substring(0, 200) + "...";
                }
                else
                {
                    return this.document_id_description;
                }
            }
        }
        public string document_id_short_description { get; set; }
        public string contract_ticket_short_desc
        {
            get
            {
                // Short descriptions over 30 characters keep the first 30 plus "...".
                if (this.document_id_short_description.Length > 30)
                {
                    return this.document_id_short_description.Substring(0, 30) + "...";
                }
                else
                {
                    return this.document_id_short_description;
                }
            }
        }
    }

    public class IsolveReportRootObject
    {
        public List<Results> result { get; set; }
    }


}
