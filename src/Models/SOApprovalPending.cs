/*
 * Maps the nested reply SOApprovalPending, then PendingSOResponse, then PendingSO, whose service
 * order headers arrive under SO_HDR as either an array or a single object.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class PendingSO
    {
        public string OPRID { get; set; }

        /// <summary>
        /// Proxy for the "SO_HDR" key: an array becomes the list, a single object becomes a
        /// one-element list, and any other value leaves SO_HDR unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SO_HDR")]
        public object _SO_HDR
        {
            get
            {
                return SO_HDR;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;
                    if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        SO_HDR = token.ToObject<List<SO_HDR>>();
                    }
                    else if (token.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        SO_HDR = new List<SO_HDR> { token.ToObject<SO_HDR>() }; ;
                    }
                }
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<SO_HDR> SO_HDR { get; set; }
    }
    public class PendingSOResponse
    {
        public PendingSO PendingSO { get; set; }
    }

    public class SOApprovalPending
	{
		public PendingSOResponse PendingSOResponse { get; set; }
	}

}
