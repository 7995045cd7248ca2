/*
 * Drives the timesheet pages: adding and submitting a day's entry, saving from the weekly entry
 * page, and the profile flags that deny the timesheet and comp-off tiles. Entries are read back
 * from the last body posted to api/TimeSheet, through TimeTest.Body. The first test also reopens
 * the week with replaced answers, then restores the fuller answers to check a day's tasks.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class TimeSheetTests : TimeTest
    {
        public TimeSheetTests(Api api) : base(api)
        {
        }

        [Fact]
        public void Weekly_timesheet()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("TIME SHEET");
            Screen.WaitFor("Monday");
            Screen.Tap("Monday");
            Screen.WaitFor("Add To Timesheet");
            Screen.Tap("Select Project");
            Screen.Tap("PRJ-100");
            Screen.WaitFor("Add To Timesheet");
            TimeTest.Retry(() => Screen.Pick("Select type", "Regular"));
            Screen.Pick("Select task", "Development");
            // A lone minus is rejected with an alert, which OK dismisses before the real duration
            // is typed.
            Screen.Type("Duration", "-");
            Screen.WaitFor("Duration must be less than start time and end time difference");
            Screen.Tap("OK");
            Screen.Type("Duration", "9");
            Screen.Tap("Add To Timesheet");
            Assert.Contains("9 Hrs", Screen.WaitFor("Total: 9"));
            Screen.Tap("SUBMIT");
            Screen.Tap("Yes");
            Screen.WaitFor("Timesheet submitted successfully");
            Screen.Tap("OK");
            var entry = TimeTest.Body(api.Posted("api/TimeSheet"))["timeEntryDetails"]["timeEntry"][0];
            Assert.Equal("PRJ-100", (string)entry["projectId"]);
            Assert.Equal("Regular", (string)entry["timeEntryType"]);
            Assert.Equal(9.0, (double)entry["totalHours"]);
            // The task picked as Development goes out as the id 11, not as its name.
            Assert.Equal("11", (string)entry["task"]);
            Assert.Equal("Submitted", (string)entry["submissionStatus"]);

            // A day whose project allocations come only after the week opened offers the project's tasks.
            var monday = System.DateTime.Today.AddDays(-(((int)System.DateTime.Today.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
            // monday is this week's Monday: on a Sunday ((0 + 6) % 7 = 6) it is six days back, and
            // on a Wednesday ((3 + 6) % 7 = 2) two days back. The master here offers only the
            // Regular type, and the saved entry sits on that Monday.
            api.Answer("api/TimeSheetMaster", "{\"timeMasterResponse\":{\"timeEntryTypesResponse\":{\"timeEntryTypes\":[{\"typeDescription\":\"Regular\",\"projectType\":\"G\",\"isValid\":1}]}}}");
            api.Answer("api/TimeSheet", "{\"timeEntryDetails\":{\"timeEntry\":[{\"timeEntryDate\":\"" + monday + "\",\"projectId\":\"PRJ-100\",\"timeEntryType\":\"Regular\",\"totalHours\":9,\"timeEntryStatus\":\"Saved\"}]}}");
            Screen.Back();
            Screen.Tap("TIME SHEET");
            Screen.WaitFor("Saved");
            // The full answers are copied back after the week is shown and before Monday is
            // tapped, so the day's page sees allocations that the week's load did not.
            api.AnswerFrom("Time/Data");
            Screen.Tap("Monday");
            Screen.WaitFor("Add To Timesheet");
            Screen.Pick("Select task", "Development");
        }

        [Fact]
        public void Weekly_timesheet_entry_page()
        {
            Screen.Show(new NavigationPage(new TimeSheetPage()));
            Screen.WaitFor("Monday");
            Screen.Tap("WEEKLY ENTRY");
            Screen.WaitFor("WEEKLY TIMESHEET");
            Screen.Tap("Select Project");
            Screen.Tap("PRJ-100");
            TimeTest.Retry(() => Screen.Pick("Select type", "Regular"));
            Screen.Tap("SAVE");
            Screen.WaitFor("Timesheet saved successfully");
            Screen.Tap("OK");
            var entry = TimeTest.Body(api.Posted("api/TimeSheet"))["timeEntryDetails"]["timeEntry"][0];
            Assert.Equal("PRJ-100", (string)entry["projectId"]);
            Assert.Equal("Regular", (string)entry["timeEntryType"]);
            // Saving from the weekly page posts Saved, where the day's submit posted Submitted.
            Assert.Equal("Saved", (string)entry["submissionStatus"]);
        }

        [Theory]
        [InlineData("TIME SHEET", false, true)]
        [InlineData("COMP OFF REGISTRATION", true, false)]
        public void The_timesheet_and_comp_off_pages_need_the_profile_to_enable_them(string tile, bool timesheet, bool compOff)
        {
            // Each case turns off the flag of the tile it taps; the denial alert is dismissed with
            // Ok, and the module page with its COMP OFF REGISTRATION tile is still shown.
            api.Answer("api/EmpBasicInfo", new { employeeBasicInfo = new { empDetails = new[] { new { isTimesheetEnabled = timesheet, isCompOffEnabled = compOff } } } });
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap(tile);
            Screen.WaitFor("Sorry, you are not allowed to access this page.");
            Screen.Tap("Ok");
            Assert.Contains("COMP OFF REGISTRATION", Screen.Text());
        }
    }
}
