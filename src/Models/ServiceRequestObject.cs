using Newtonsoft.Json;

namespace JalveTo.Models
{
    /// <summary>
    /// Base of the request bodies posted through IHttpService.PostAsync(string, string, ...): each
    /// request says which object is sent, and GetRequestString gives it as JSON.
    /// </summary>
    public abstract class ServiceRequestObject
    {
        public abstract object GetRequestObject();

        public string GetRequestString()
        {
            return JsonConvert.SerializeObject(GetRequestObject());
        }
    }
}
