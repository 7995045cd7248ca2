namespace JalveTo.Models
{
    /// <summary>
    /// Body that Tasks.Common.Serialise posts: the request's content and the user it is for.
    /// </summary>
    public class OblelinData
    {
        public string Data { get; set; }
        public string UserId { get; set; }
    }
}
