/*
 * Models a reply carrying a message, a status code, a success flag and a reportee list;
 * RMChangeRootObject binds it from the rmchnageResponse key.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class rmchnageResponse
    {
        public rmchnageResponse(rmchnageResponse response)
        {
            
        }
       
        public rmchnageResponse()
        {
        }

        public string message { get; set; }
        public string statusCode { get; set; }

        /// <summary>
        /// Tries the token as a list first and, if that conversion throws, as one object wrapped in
        /// a one-element list, so an array and a lone object both end up in reporteeList.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("reporteeList")]
        public object _ReporteeListView
        {
            get { return reporteeList; }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var token = value as Newtonsoft.Json.Linq.JToken;

                    try
                    {
                        reporteeList = token.ToObject<List<reporteeList>>();
                    } catch (Exception)
                    {
                        reporteeList = new List<reporteeList> { token.ToObject<reporteeList>() }; ;
                    }
                }
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<reporteeList> reporteeList { get; set; }
        public bool success { get; set; }
    }

	public class RMChangeRootObject
	{
		[Newtonsoft.Json.JsonProperty("rmchnageResponse")]
		public rmchnageResponse rmchnageResponse { get; set; }
	}
}
