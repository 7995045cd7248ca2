/*
 * Two small result shapes: a success flag with a message, and a failure flag with an error
 * message.
 */
namespace JalveTo.Models
{
    public class ResponseData
    {
        public bool successflag { get; set; }
        public string message { get; set; }
    }

    public class ErrorMessage
    {
        public bool failureflag { get; set; }
        public string error_message { get; set; }
    }
}
