/*
 * Defines the data sent to file an HR service request and the reply read back. HRTicketingInput
 * nests one hrservicerequest under a key of the same name, and HrTicketingResponse nests
 * isolveResponse, which carries the returned message and requestid.
 */
namespace JalveTo.Models
{
    using Newtonsoft.Json;
    public class HRCategory
    {
        public string Category { get; set; }
        public string HRTileName { get; set; }
    }

    public class Ticketing
    {
        public string listitem { get; set; }
    }

    public class hrservicerequest
    {
        public string assignmentgroup { get; set; }
        public string category { get; set; }
        public string callerid { get; set; }
        public string description { get; set; }
        public string shortdescription { get; set; }
    }

    public class HRTicketingInput
    {
        /// <summary>
        /// Qualified with Models. so the type is named explicitly, because the property has the
        /// same name as its type.
        /// </summary>
        public Models.hrservicerequest hrservicerequest { get; set; }
    }


    public class isolveResponse
    {
        public string message { get; set; }
        public string requestid { get; set; }
    }

    public class HrTicketingResponse
    {
        public isolveResponse isolveResponse { get; set; }
    }

}
