/*
 * UI tests for admin pages each build a fresh app with a cleared Api fixture and a set user, show
 * a page, act on it, and then check what was posted or that nothing was. The configuration test
 * compares an encoded body, so it rebuilds the expected JSON and trims it before encoding it.
 */
using System;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    /// <summary>The ADMIN menu's page, and the work-from-home form that Feature builds.</summary>
    public class AdminTests : IClassFixture<Api>
    {
        readonly Api api;

        public AdminTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "U00002";
            // The user ids are set before CreateApp, so the app starts with them in place.
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Admin_message_is_posted_to_all_users()
        {
            api.Answer("api/PushNotiSender", "\"sent\"");
            Screen.Show(new NavigationPage(new MessageAdmin()));

            Screen.Type("Message to all users", "Office closed on Friday");
            Screen.Tap("Send");

            // Sent encodes the expected notification, with DeviceCategory all, and the recorded
            // post must match it exactly.
            Assert.Equal(Shell.ShellTests.Sent(new GenericNotification { Message = "Office closed on Friday", DeviceCategory = "all" }), api.Posted("api/PushNotiSender"));
        }

        [Fact]
        public void Admin_configuration_starts_from_the_servers_and_saves_what_is_typed()
        {
            api.Answer("api/FdbkConfiguration", "{\"jalveto_forms_configuration\":[{\"id\":4,\"effective_date\":\"2024-04-01T00:00:00\",\"date_range_in_months\":2,\"supervisor_enable_months\":3,\"enable_onboard_days\":7,\"expire_onboard_months\":5}]}");
            Screen.Show(new HomeShellPage());
            Screen.Tap("ADMIN");
            Screen.Tap("CONFIGURATION");
            // The entry shows 7, the server's enable_onboard_days, which proves the form was
            // filled from the answer before anything is typed.
            Screen.WaitFor("[entryOnboarding: 7]");

            Screen.Type("Date range in months", "6");
            Screen.Tap("Save");

            // A save stamps created_date and modified_date with its own time: the request is compared
            // up to them (in whole groups of three characters, as the app's base64 takes them), as
            // the app encodes it (Tasks/Common.Serialise).
            var saved = JsonConvert.SerializeObject(new jalveto_forms_configuration { id = 4, effective_date = new DateTime(2024, 4, 1), date_range_in_months = 6, supervisor_enable_months = 3, enable_onboard_days = 7, expire_onboard_months = 5 });
            // (i + 2) / 3 * 3 rounds the key's index up to a multiple of three: an index of 100
            // keeps 102 characters, and an index of 99 keeps 99.
            saved = saved.Substring(0, (saved.IndexOf("\"created_date\"") + 2) / 3 * 3);
            Assert.EndsWith(Tasks.Common.GetActualContent(saved), (string)JObject.Parse(api.Posted("api/FdbkConfiguration"))["Data"]);
        }

        [Fact]
        public void Work_from_home_asks_for_comments_then_a_date()
        {
            Screen.Show(new NavigationPage(new ApplyWorkFromHome()));

            Screen.Tap("Submit");
            Screen.WaitFor("Please enter comments");
            Screen.Tap("OK");
            Screen.Type("Et_Comments2", "Plumber visit");
            Screen.Tap("Submit");

            Screen.WaitFor("Please select date");
            Screen.Tap("OK");
            // Both Submit taps stop at a message, so no work-from-home request may be recorded.
            Assert.Empty(api.Received("api/WorkFromHome"));
        }
    }
}
