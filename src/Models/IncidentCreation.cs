/*
 * Response shape for incident ticket templates: IncidentCreation wraps a list of IsolveTktDetail
 * entries, each holding business service, assignment group, category, subcategory, short
 * description and map ID.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class IsolveTktDetail
    {
        public string businessService { get; set; }
        public string assignmentGroup { get; set; }
        public string category { get; set; }
        public string shortDescription { get; set; }
        public string subCategory { get; set; }
        public int MapId { get; set; }

        public string Description
        {
            get
            {
                // Expects shortDescription to be set; a 45-character text becomes its first 30
                // characters plus "...", 33 in all.
                if (this.shortDescription.Length > 30)
                {
                    return this.shortDescription.Substring(0, 30) + "...";
                }
                else
                {
                    return this.shortDescription;
                }
            }
        }
    }
    public class IsolveTktDetailsResp
    {
        public List<IsolveTktDetail> IsolveTktDetails { get; set; }
    }
    public class IncidentCreation
    {
        public IsolveTktDetailsResp IsolveTktDetailsResp { get; set; }
    }
}
