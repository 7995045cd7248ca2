/*
 * Base of the News At Noon result types: a success flag plus a message.
 */
namespace JalveTo.Models.NewsAtNoon.ResponseDtos
{
    public class BaseResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
