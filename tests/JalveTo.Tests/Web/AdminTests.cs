using JalveTo.Host;
using JalveTo.Models;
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
            HostPlatform.CreateApp();
        }

        static string Sent(object body) => Tasks.Common.Serialise(body).ReadAsStringAsync().Result;

        [Fact]
        public void Admin_message_is_posted_to_all_users()
        {
            api.Answer("api/PushNotiSender", "\"sent\"");
            Screen.Show(new NavigationPage(new MessageAdmin()));

            Screen.Type("Message to all users", "Office closed on Friday");
            Screen.Tap("Send");

            Assert.Equal(Sent(new GenericNotification { Message = "Office closed on Friday", DeviceCategory = "all" }), api.Posted("api/PushNotiSender"));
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
            Assert.Empty(api.Received("api/WorkFromHome"));
        }
    }
}
