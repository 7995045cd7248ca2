/*
 * Models an approval reply: a message, a flag and a status code, plus transaction details that may
 * arrive as an array or a single object and are put into one list.
 */
using System;
using System.Collections.Generic;
namespace JalveTo.Models
{
    public class rmapprovalresponse
    {
        public string message { get; set; }
        /// <summary>
        /// Binds only to a JSON key spelled sucess; Newtonsoft.Json matches names without regard to
        /// case but not to spelling.
        /// </summary>
        public bool sucess { get; set; }
        public string statuscode { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public List<GetProcessTransactionDetails> GetProcessTransactionDetails { get; set; }

        /// <summary>
        /// An array fills the list, a single object becomes a one-element list, and any other value
        /// leaves the list unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("GetProcessTransactionDetails")]
        public object _GetProcessTransactionDetails
        {
            get
            {
                return GetProcessTransactionDetails;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        GetProcessTransactionDetails = token.ToObject<List<GetProcessTransactionDetails>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        GetProcessTransactionDetails = new List<GetProcessTransactionDetails> { token.ToObject<GetProcessTransactionDetails>() }; ;
                    }
                }
            }
        }
    }
}
