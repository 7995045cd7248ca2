/*
 * Covers the employee's side of comp off against the Time/Data answers: raising a comp-off
 * timesheet request against a project, seeing its history, and registering a worked weekend day.
 * The first test also makes a submit fail, checks that the error is shown, then restores the
 * answers and retries.
 */
using JalveTo.Host;
using JalveTo.Views.TimeSheetCompOff;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class CompOffTests : TimeTest
    {
        public CompOffTests(Api api) : base(api)
        {
        }

        [Fact]
        public void Comp_off_request_and_history()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("COMP OFF REGISTRATION");
            Screen.WaitFor("Approved");
            Screen.Tap("addmore_icon.png");
            Screen.WaitFor("Enter your comments");
            Screen.Tap("Select Project");
            // USTC-GLBL-ITEMS is expected to be missing from the project list at first, after
            // searching for "u", and after clearing the search.
            Assert.DoesNotContain("USTC-GLBL-ITEMS", Screen.WaitFor("PRJ-100"));
            Screen.Type("Search", "u");
            // The text is read at once, without waiting, just after the search is typed.
            Assert.DoesNotContain("USTC-GLBL-ITEMS", Screen.Text());
            Screen.Type("Search", "");
            Assert.DoesNotContain("USTC-GLBL-ITEMS", Screen.WaitFor("PRJ-100"));
            Screen.Tap("PRJ-100");
            Screen.Type("Enter your comments", "worked on the release");
            // Deleting the answer file for CompoffTimeSheet makes the next submit get 404 Not
            // Found.
            System.IO.File.Delete(System.IO.Path.Combine(api.DataFolder, "api", "CompoffTimeSheet.json"));
            Screen.Tap("Submit");
            Screen.WaitFor("404 Not Found");
            Screen.Tap("Close");
            // Reloading Time/Data brings the answer back, so the second Submit succeeds.
            api.AnswerFrom("Time/Data");
            Screen.Tap("Submit");
            Screen.WaitFor("Comp off request submitted");
            var request = TimeTest.Body(api.Posted("api/CompoffTimeSheet"))["empCompOffRequest"];
            Assert.Equal("PRJ-100", (string)request["projectId"]);
            Assert.Equal("worked on the release", (string)request["comments"]);
            Screen.Tap("Close");
            // The history row for PRJ-100 opens the request's details.
            Screen.Tap("PRJ-100");
            Assert.Contains("Kiran Shah", Screen.WaitFor("weekend release"));
        }

        [Fact]
        public void Comp_off_registration()
        {
            Screen.Show(new NavigationPage(new CompOffHistoryList()));
            Screen.WaitFor("Kiran Shah");
            Screen.Tap("more.png");
            Screen.WaitFor("Saturday, 09/03/2024");
            // Ticking the unchecked box selects the listed weekend day.
            Screen.Tap("un_check_image.png");
            Screen.Type("Requestor Comments", "weekend release");
            Screen.Tap("SUBMIT");
            Screen.Tap("OK");
            Screen.WaitFor("Compoff registered for 09/03/2024");
            var request = TimeTest.Body(api.Posted("api/CompOff"))["compoffdetails"]["request"][0];
            // The day shown as 09/03/2024 is sent as 2024-03-09.
            Assert.Equal("2024-03-09", (string)request["date"]);
            Assert.Equal("weekend release", (string)request["description"]);
            Screen.Tap("Done");
            Screen.Tap("Kiran Shah");
            Assert.Contains("17/05/2024", Screen.WaitFor("3003"));
            // Back to the list, to open a second reportee's registrations.
            Screen.Back();
            Screen.Tap("Anil Mehta");
            Screen.WaitFor("3004");
        }
    }
}
