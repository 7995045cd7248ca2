/*
 * Ticket list payload whose "result" element may arrive as an array or as a single object. The
 * _Result setter turns both into the typed result list. Each Result carries a ticket's number,
 * description, requester, state and assignment fields, plus a creation date label in dd/MM/yyyy.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalveTo.Models
{
    public class Result
    {
        public string number { get; set; }
        public string short_description { get; set; }
        public string request_requested_for_user_name { get; set; }
        public string request_requested_for { get; set; }
        public string sys_created_on { get; set; }
        public string state { get; set; }
        [JsonIgnore]
        public string Created_Date
        {
            get
            {
                string date = this.sys_created_on;
                if (DateTime.TryParse(date, out DateTime result))
                {
                    return result.ToString("dd'/'MM'/'yyyy");
                }
                // A value the parser rejects keeps its first 10 characters and needs at least that
                // many; a null value returns null.
                return date?.Substring(0, 10);

            }
        }
        public string caller_id_user_name { get; set; }
        public string assignment_group { get; set; }
        public string assigned_to { get; set; }
        public string comments { get; set; }
    }

    public class IsolveTicket
    {
        /// <summary>
        /// Ignored in JSON so the "result" element is mapped only through _Result.
        /// </summary>
        [JsonIgnore]
        public List<Result> result { get; set; }

        [JsonProperty("result")]
        public object _Result
        {
            get
            {
                return result;
            }
            set
            {
                // An array becomes the list as is and a single object becomes a one-element list;
                // non-token values and other token types leave result unchanged.
                if (value is JToken token)
                {
                    if (token.Type == JTokenType.Array)
                    {
                        result = token.ToObject<List<Result>>();
                    }
                    else if (token.Type == JTokenType.Object)
                    {
                        result = new List<Result>() { token.ToObject<Result>() };
                    }
                }
            }
        }


    }
}
