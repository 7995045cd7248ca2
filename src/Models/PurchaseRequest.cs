/*
 * Request bodies: PRApproval wraps one PR, so PR's six string fields serialize nested under a "PR"
 * key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    public class PR
    {
        public string uid { get; set; }
        public string BU { get; set; }
        public string Reqid { get; set; }
        public string comments { get; set; }
        public string Approval_Pb { get; set; }
        public string Deny_Pb { get; set; }
    }
    public class PRApproval
    {
        public PR PR { get; set; }
    }
}
