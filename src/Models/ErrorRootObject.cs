using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    /// <summary>
    /// errorCode and errorDescription are instance properties, so Json.NET fills them and each instance
    /// holds its own value.
    /// </summary>
    public class error
    {
        public string errorCode { get; set; }
        public string errorDescription { get; set; }

        public VIPISolveTicket VIPISolveTicket { get; set; }
    }
    public class ErrorRootObject
    {
        public error error { get; set; }
    }
}
