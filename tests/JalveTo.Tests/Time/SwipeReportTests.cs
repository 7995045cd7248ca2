using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class SwipeReportTests : TimeTest
    {
        public SwipeReportTests(Api api) : base(api)
        {
        }

        [Fact]
        public void Swipe_report()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("SWIPE REPORT");
            Screen.WaitFor("2024-03-04");
            Screen.Tap("2024-03-04");
            Assert.Contains("Engineering", Screen.WaitFor("First Swipe IN (IST )"));
            Screen.Back();
            Screen.Tap("REPORTEE SWIPE REPORT");
            Screen.Tap("Neha Das");
            Screen.WaitFor("2024-03-04");
        }
    }
}
