namespace JalveTo.Models
{
    /// <summary>
    /// What the timeout/cancellation overloads of IHttpService return: whether the call succeeded
    /// (a 2xx status) and the response body as text.
    /// </summary>
    public class ServiceResponse
    {
        public bool IsSuccess { get; set; }
        public string Response { get; set; }
    }
}
