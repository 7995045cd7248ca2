/*
 * SOApprovalInput wraps one SOApproval under the SOApproval key. SOApproval carries its fields as
 * strings plus the affected line details, and SOResponse reads back only a success flag.
 */
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class SOApproval
    {
        public string consumer { get; set; }

        public string soOPREmpId { get; set; }

        public string SOId { get; set; }

        public string AproverLevl { get; set; }

        public string ApproveType { get; set; }

        /// <summary>
        /// Both timestamps are plain strings, so their format is set by whoever fills them.
        /// </summary>
        public string ActionDTTM { get; set; }

        public string ApprovalDTTM { get; set; }

        public string Comments { get; set; }

        public SO_LINE_DETAILS SO_LINE_DETAILS { get; set; }
    }

    public class SOApprovalInput
    {
        public SOApproval SOApproval { get; set; }
    }
    public class SOResponse
    {
        public bool Success { get; set; }
    }
}
