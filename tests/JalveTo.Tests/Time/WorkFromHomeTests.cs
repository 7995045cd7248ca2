/*
 * UI tests drive the work-from-home screens through Screen, which taps and types by visible text
 * or image names and whose WaitFor returns the screen's text, while the Api fixture from TimeTest
 * records posts and serves set answers. One test applies for a day and checks the posted body, one
 * has the server refuse a cancel, and one opens a reportee's requests.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class WorkFromHomeTests : TimeTest
    {
        public WorkFromHomeTests(Api api) : base(api)
        {
        }

        [Fact]
        public void Work_from_home()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("WORK FROM HOME");
            Screen.WaitFor("20/03/2024");
            Screen.Tap("20/03/2024");
            Screen.WaitFor("broadband installation");
            Screen.Back();
            Screen.Tap("more.png");
            Screen.WaitFor("Enter your comments");
            Screen.Tap("CalenderIcon.png");   // opens the hidden date's dialog
            // Retry repeats the typing, since the start-date field belongs to the dialog that the
            // icon tap has only just opened.
            TimeTest.Retry(() => Screen.Type("DP_Start", "2024-03-25"));
            Screen.Type("Enter your comments", "electrician visit");
            Screen.Tap("Submit");
            Screen.Tap("Accept & Submit");
            // The posted body nests the request under empWorkFromHomeRequest, and a new request
            // goes out with status P.
            var request = TimeTest.Body(api.Posted("api/WorkFromHome"))["empWorkFromHomeRequest"];
            Assert.Equal("2024-03-25", (string)request["startDate"]);
            Assert.Equal("electrician visit", (string)request["comments"]);
            Assert.Equal("P", (string)request["requestStatus"]);
        }

        [Fact]
        public void A_work_from_home_cancel_the_server_answers_without_its_result_is_reported()
        {
            api.Answer("api/WorkFromHome", "{\"empWorkFromHomeResponse\":{\"message\":\"Success\",\"workFromHomeDetails\":[{\"requestDate\":\"2024-03-27T00:00:00\"," +
                "\"approvalStatus\":\"Submitted\",\"comments\":\"plumber\"}]},\"LocalDate\":\"2024-03-18T00:00:00\",\"success\":true}");
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("WORK FROM HOME");
            Screen.WaitFor("27/03/2024");
            // The failing answer is set only after the list has loaded, so the list still comes
            // from the first answer and only the cancel gets success false.
            api.Answer("api/WorkFromHome", "{\"success\":false}");
            Screen.Tap("delete.png");
            Screen.WaitFor("will be cancelled");
            Screen.Tap("YES");
            Screen.WaitFor("Unable to cancel the request");
        }

        [Fact]
        public void Work_from_home_of_reportees()
        {
            Screen.Show(new NavigationPage(new WFHHomePage()));
            Screen.Tap("REPORTEE WORK FROM HOME");
            Screen.WaitFor("Neha Das");
            Screen.Tap("Neha Das");
            // WaitFor returns the whole screen text, so the month heading is checked on the same
            // read that found the date.
            Assert.Contains("March 2024", Screen.WaitFor("22/03/2024"));
        }
    }
}
