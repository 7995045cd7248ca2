using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class LeaveTests : IClassFixture<Api>
    {
        readonly Api api;
        public LeaveTests(Api api) { this.api = api; api.Clear(); api.AnswerFrom("Time/Data"); }

        [Fact]
        public void Leave_balance()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("ABSENCE BALANCE");
            var screen = Screen.WaitFor("Earned Leave");
            Assert.Contains("12 Day(s)", screen);
            Assert.Contains("31/12/2024", screen);
        }
    }
}
