using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// Body of a receipt scan: the image as Base64 and the extra fields asked for.
    /// </summary>
    public class OCRRequest : ServiceRequestObject
    {
        public List<object> additionalFields { get; set; }
        public string fileContent { get; set; }

        public override object GetRequestObject()
        {
            return this;
        }
    }
}
