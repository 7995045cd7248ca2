using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalveTo.Host;
using Xunit;

namespace JalveTo.Tests.Time
{
    /// <summary>What the Time tests share: each starts the app with the API stand-in answering
    /// from Time/Data, signed in as employee 1001.</summary>
    public abstract class TimeTest : IClassFixture<Api>
    {
        protected readonly Api api;

        protected TimeTest(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Time/Data");
            HostPlatform.CreateApp();
            Models.Config.UserId = Models.User.Id = "1001";
            Models.Config.EmpBasicDetailsItems = null;
        }

        /// <summary>Runs act until it passes (what it needs is still loading), for up to 10 s.</summary>
        internal static void Retry(Action act) => Self.Eventually.Do(act);

        /// <summary>The request a body carries: the app posts {"Data": its JSON in base64, reversed,
        /// then "UTEsI" and the user id} (Tasks/Common.Serialise).</summary>
        internal static JObject Body(string posted)
        {
            var data = JObject.Parse(posted)["Data"].ToString();
            data = new string(data.Substring(0, data.LastIndexOf("UTEsI")).Reverse().ToArray());
            return JObject.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)));
        }
    }
}
