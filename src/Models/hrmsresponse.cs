/*
 * Common status reply; success is bound as a string here, not as a boolean.
 */
namespace JalveTo.Models
{
    public class hrmsresponse
    {
        public string statusCode { get; set;}
        public string message { get; set;}
        public string success { get; set;}

    }
}
