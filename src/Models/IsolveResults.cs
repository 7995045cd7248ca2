/*
 * Result of an approval call: a success flag, a message and a status code as text, nested under
 * IsolveResult.
 */
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class response
    {
        public bool Success { get; set; }
        public string message { get; set; }
        public string statusCode { get; set; }
    }

    public class IsolveResult
    {
        public response response { get; set; }
    }
}
