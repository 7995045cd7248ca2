/*
 * Holds a deserialized time-entry payload whose approvalEntry may arrive as either a JSON array or
 * a single object; both are normalized into a list.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo
{
    public class TimeEntryInfo
    {
        public List<TimeEntry> TimeEntry { get; set; }
        [JsonIgnore]
        public List<ApprovalEntry> approvalEntry { get; set; }

        /// <summary>
        /// Json.NET reads and writes the list through this object-typed property. An array is
        /// converted as is, and a lone object is wrapped in a one-item list. Null, other token
        /// types and non-JToken values leave approvalEntry unchanged.
        /// </summary>
        [JsonProperty("approvalEntry")]
        public object _approvalEntry
        {
            get
            {
                return approvalEntry;
            }
            set
            {
                if (value is JToken)
                {
                    var tmp = value as JToken;
                    if (tmp.Type == JTokenType.Array)
                    {
                        approvalEntry = tmp.ToObject<List<ApprovalEntry>>();
                    }
                    else if (tmp.Type == JTokenType.Object)
                    {
                        approvalEntry = new List<ApprovalEntry>() { tmp.ToObject<ApprovalEntry>() };
                    }
                }
            }
        }

    }
}
