/*
 * Serializes a VIPTicket under a VIPTicket key; every field is a string except RequestCategoryID,
 * an int that is written as 0 when unset.
 */
namespace JalveTo.Models
{
    public class VIPTicket
    {
        public string consumer { get; set; }
        public string TicketType { get; set; }
        public string CallerId { get; set; }
        public string PhoneNo { get; set; }
        public string Category { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public int RequestCategoryID { get; set; }
    }
    public class PlatinumSupportRequestRootObject
    {
        public VIPTicket VIPTicket { get; set; }
    }
}
