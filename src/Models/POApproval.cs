/*
 * Plain string request body: ApprovalRootObject nests a POApproval under a POApproval key, so it
 * serializes as {"POApproval":{...}}.
 */
namespace JalveTo.Models
{
    public class POApproval
    {
        public string consumer { get; set; }
        public string POOprID { get; set; }
        public string BU { get; set; }
        public string POID { get; set; }
        public string ApprovalType { get; set; }
        public string APPRAcition { get; set; }
        public string APPRInstance { get; set; }
        public string TransactionID { get; set; }
        public string OriginatorID { get; set; }
        public string INSTAVAILABLEDTTM { get; set; }
        public string Comments { get; set; }
    }
    public class ApprovalRootObject
    {
        public POApproval POApproval { get; set; }
    }
    public class RootObject
    {
        /// <summary>
        /// Reads a reply carrying one Success flag; a missing key leaves it false.
        /// </summary>
        public bool Success { get; set; }
    }
}
