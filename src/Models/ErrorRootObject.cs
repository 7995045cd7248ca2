using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    /// <summary>
    /// errorCode and errorDescription are static, so Json.NET does not fill them and every instance
    /// shares one value.
    /// </summary>
    public class error
    {
        public static string errorCode { get; set; }
        public static string errorDescription { get; set; }

        public VIPISolveTicket VIPISolveTicket { get; set; }
    }
    public class ErrorRootObject
    {
        public error error { get; set; }
    }
}
