/*
 * Models the approver lookup reply: ApproverIDResponse, through its inherited GetObjectFromJson,
 * parses the JSON into a GetExpenseApproversResp whose Approver list holds ID, name and status
 * strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Models.Generics;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class ApproverIDResponse: ServiceResponseObject<ApproverIDResponse>
    {
        public GetExpenseApproversResp GetExpenseApproversResp { get; set; }
    }

    public class Approver
    {
        public string ApproverID { get; set; }
        public string ApproverName { get; set; }
        public string ApproverStatus { get; set; }
    }

    public class GetExpenseApproversResp
    {
        /// <summary>
        /// The JSON key is Approver, and its value is read into the list through
        /// Helper.SingleOrArrayConverter.
        /// </summary>
        [JsonProperty("Approver")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<Approver>))]
        public List<Approver> Approver { get; set; }
    }
}
