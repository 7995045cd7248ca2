/*
 * Models for project allocations and reportees. Each ResourceAllocation keeps the raw strings from
 * JSON and offers JsonIgnore display properties that turn empty values into "--", reformat dates
 * as day/month/year and add the suffix FTE. The shim in ResourceProjAllocation turns either one
 * JSON object or an array into the list, and MyAllocationDetails is the JSON root.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace JalveTo.Models
{
    public class ResourceAllocation
    {
        public bool isActive { get; set; }

        public string fte { get; set; }

        public string allocStartDate { get; set; }

        public string allocEndDate { get; set; }

        public string projectId { get; set; }

        /// <summary>
        /// Only the empty string becomes "--"; a null projectId is returned as null.
        /// </summary>
        [JsonIgnore]
        public string ProjectID
        {
            get
            {
                var dtstr = projectId;
                if (dtstr != "")
                {
                    return dtstr;
                }
                else
                    return "--";
            }
        }

        /// <summary>
        /// Empty text gives "--", a parsable date gives day/month/year with literal slashes, and
        /// null fails the parse and comes back null.
        /// </summary>
        [JsonIgnore]
        public string AllocationStartDate
        {
            get
            {
                var dtstr = allocStartDate;
                if (dtstr != "")
                {
                    DateTime dtime;

                    if (DateTime.TryParse(dtstr, out dtime))
                    {
                        return dtime.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        // Strings that fail to parse are shown as their first 10 characters at most.
                        return dtstr?.Substring(0, Math.Min(10, dtstr.Length));
                    }
                }
                else
                    return "--";
            }
        }

        /// <summary>
        /// Follows the same rules as AllocationStartDate but reads allocEndDate, so "" gives "--".
        /// </summary>
        [JsonIgnore]
        public string AllocationEndDate
        {
            get
            {
                var dtstr = allocEndDate;
                if (dtstr != "")
                {
                    DateTime dtime;

                    if (DateTime.TryParse(dtstr, out dtime))
                    {
                        return dtime.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return dtstr?.Substring(0, Math.Min(10, dtstr.Length));
                    }
                }
                else
                    return "--";
            }
        }

        /// <summary>
        /// Unlike the date labels, null also maps to "--"; "0.5" becomes "0.5 FTE", and the text is
        /// not checked as a number.
        /// </summary>
        [JsonIgnore]
        public string FTEValue
        {
            get
            {
                var dtstr = fte;
                if (dtstr != null)
                {
                    if (dtstr != "")
                    {
                        return dtstr + " FTE";
                    }
                }
                return "--";
            }
        }
    }
    public class ResourceProjAllocation
    {
        [JsonIgnore]
        public List<ResourceAllocation> ResourceAllocation { get; set; }

        /// <summary>
        /// Same shim as the leave balance view: an array becomes the list, a single object becomes
        /// a one-item list, and any other value leaves the list as it was.
        /// </summary>
        [JsonProperty("ResourceAllocation")]
        public object _ResourceAllocation
        {
            get
            {
                return this.ResourceAllocation;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        this.ResourceAllocation = token.ToObject<List<ResourceAllocation>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        this.ResourceAllocation = new List<ResourceAllocation>() { token.ToObject<ResourceAllocation>() };
                    }
                }
            }
        }
    }

    public class MyAllocationDetails
    {
        public ResourceProjAllocation ResourceProjAllocation { get; set; }
    }

    /// <summary>
    /// Flat reportee record; DOJ stays raw text with no date formatting.
    /// </summary>
    public class MyReportees
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Photo { get; set; }
        public string id { get; set; }
        public string DOJ { get; set; }
    }
}
