/*
 * Two flat ticket records, one for requests and one for incidents, bound from JSON with every
 * field as a string, so created-on times and states stay raw text. The property names match the
 * JSON keys, and both records share short_description, description, state, number and
 * request_type.
 */
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class RequestCloseTicketsResult
    {
        public string cat_item { get; set; }

        public string short_description { get; set; }

        public string description { get; set; }

        public string request { get; set; }

        public string company { get; set; }

        public string state { get; set; }

        public string number { get; set; }

        public string sys_created_on { get; set; }

        public string request_requested_for { get; set; }

        public string stage { get; set; }

        public string assignment_group { get; set; }

        public string sys_created_by { get; set; }

        public string request_type { get; set; }
    }

    /// <summary>
    /// Differs from the request record by adding the assigned_to, category, incident_state and
    /// caller_id fields, and lacks cat_item, request, stage and request_requested_for.
    /// </summary>
    public class IncidentCloseTicketsResult
    {
        public string assigned_to { get; set; }

        public string category { get; set; }

        public string incident_state { get; set; }

        public string caller_id { get; set; }

        public string short_description { get; set; }

        public string description { get; set; }

        public string company { get; set; }

        public string state { get; set; }

        public string number { get; set; }

        public string sys_created_on { get; set; }

        public string assignment_group { get; set; }

        public string sys_created_by { get; set; }

        public string request_type { get; set; }
    }
}
