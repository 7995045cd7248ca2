/*
 * InputRootObject wraps a POPrintable with consumer, POOprID, BU and POID; AttachmentRootObject
 * reads back a POPrintableVersionResp holding one BU_POID string.
 */
namespace JalveTo.Models
{
    public class POPrintableVersionResp
    {
        public string BU_POID { get; set; }
    }
    public class AttachmentRootObject
    {
        public POPrintableVersionResp POPrintableVersionResp { get; set; }
    }
    public class POPrintable
    {
        public string consumer { get; set; }
        public string POOprID { get; set; }
        public string BU { get; set; }
        public string POID { get; set; }
    }
    public class InputRootObject
    {
        public POPrintable POPrintable { get; set; }
    }
}
