using JalveTo.Host;
using JalveTo.Messages;
using Xunit;

namespace JalveTo.Tests.Host
{
    public class HostTests : IClassFixture<Api>
    {
        public HostTests(Api api) => api.Clear();

        [Fact]
        public async System.Threading.Tasks.Task An_alert_reaches_the_host_and_a_tap_answers_it()
        {
            Screen.Show(new JalveTo.Views.Test());
            var answer = new ViewMessages().ShowAlert("Delete", "Delete this line?");

            Assert.Contains("ALERT Delete: Delete this line? [Ok][Cancel]", Screen.WaitFor("ALERT"));
            Screen.Tap("Ok");
            Assert.True(await answer);
            Assert.DoesNotContain("ALERT", Screen.Text());
        }
    }
}
