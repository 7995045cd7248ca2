/*
 * Checks the swipe report screens against the Time/Data answers: one test runs under a German
 * culture, and one walks from the employee's own report to a reportee's.
 */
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

        // The service sends "9.25" hours; a phone whose culture writes 9,25 reads and shows it as that.
        [Fact]
        public void A_swipe_duration_is_read_alike_in_every_culture()
        {
            var culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            // Setting the default culture for new threads to de-DE affects threads that do not set
            // their own culture.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Screen.Show(new NavigationPage(new SwipeReport()));
                // Waits for the row before reading the German-formatted date.
                Screen.WaitFor("| 2024-03-04 |");
                // März in the screen text shows the date was formatted with the German culture.
                var screen = Screen.WaitFor("März 04");
                Assert.Contains("- Mon | 2024-03-04 | 9,25 hrs |", screen);
                // The duration is expected both in the row and on its own line as 9,25, with a
                // decimal comma.
                Assert.Contains("\n9,25 hrs\n", screen.Replace("\r", ""));
            }
            finally
            {
                // The previous culture is restored even if an assertion fails, so later tests keep
                // their culture.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        [Fact]
        public void Swipe_report()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("SWIPE REPORT");
            Screen.WaitFor("2024-03-04");
            Screen.Tap("2024-03-04");
            // The day's detail page includes the department, Engineering.
            Assert.Contains("Engineering", Screen.WaitFor("First Swipe IN (IST )"));
            Screen.Back();
            // The reportee report lists reportees; picking one shows their days.
            Screen.Tap("REPORTEE SWIPE REPORT");
            Screen.Tap("Neha Das");
            Screen.WaitFor("2024-03-04");
        }
    }
}
