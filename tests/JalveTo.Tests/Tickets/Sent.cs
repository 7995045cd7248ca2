using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace JalveTo.Tests.Tickets
{
    static class Sent
    {
        /// <summary>The request a posted body carries. The app's wire format (Tasks/Common.Serialise) is
        /// {"Data": the request's JSON in base64, reversed, then "UTEsI" and the user id, "UserId": ...}.</summary>
        internal static JToken Body(string posted)
        {
            var data = (string)JObject.Parse(posted)["Data"];
            data = new string(data.Substring(0, data.LastIndexOf("UTEsI")).Reverse().ToArray());
            return JToken.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)));
        }
    }
}
