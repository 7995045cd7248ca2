using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class ApprovalTests : IClassFixture<Api>
    {
        readonly Api api;

        public ApprovalTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Time/Data");
            HostPlatform.CreateApp();
            Models.Config.UserId = Models.User.Id = "1001";
        }

        [Fact]
        public void Leave_approvals()
        {
            Screen.Show(new NavigationPage(new LeaveAppReport()));
            Screen.WaitFor("Asha Rao");
            Screen.Tap("Asha Rao");
            Screen.WaitFor("asha@company.example");
            Screen.Type("Your Comments", "project release that week");
            Screen.Tap("REJECT");
            Screen.WaitFor("Are you sure you want to reject this request?");
            Screen.Tap("OK");
            Screen.WaitFor("Leave request has been rejected");
            var body = TimeTest.Body(api.Posted("api/LeaveApproval"))["absenceprocessrequest"];
            Assert.Equal("DEN", (string)body["status"]);
            Assert.Equal("project release that week", (string)body["comments"]);
            Assert.Equal("77", (string)body["transactionnbr"]);
            Assert.Equal("2002", (string)body["employeeid"]);
        }
    }
}
