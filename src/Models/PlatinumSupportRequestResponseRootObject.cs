/*
 * Reads a reply whose VIPISolveTicket object carries one VIPISolveTicketNo string; the error class
 * also embeds this type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    public class VIPISolveTicket
    {
        public string VIPISolveTicketNo { get; set; }
    }
    public class PlatinumSupportRequestResponseRootObject
    {
        public VIPISolveTicket VIPISolveTicket { get; set; }
    }
}
