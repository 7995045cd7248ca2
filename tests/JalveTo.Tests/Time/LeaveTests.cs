/*
 * Drives the absence screens from the absence module and history pages: applying for leave, the
 * balance, cancelling from the history and editing a saved request. Each test answers the API
 * paths it needs, taps through the pages and reads the request back from the last body posted,
 * through TimeTest.Body. Several tests replace an answer midway and reopen the page, so that the
 * next fetch sees the new answer.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class LeaveTests : TimeTest
    {
        public LeaveTests(Api api) : base(api)
        {
            // The profile is static, and xUnit builds a new instance for each test, so every test
            // starts as an employee in India even after the edit test switches country.
            Models.EmpProfile.MyProfile.locationCountry = "India";
            Models.EmpProfile.MyProfile.type = "Employee";
        }

        [Fact]
        public void Apply_for_leave()
        {
            api.Answer("api/AbsenceType", "[{\"AbsenceType\":\"Earned Leave\"},{\"AbsenceType\":\"Maternity Leave\"}]");
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("ABSENCE REQUEST");
            Screen.WaitFor("Select absence type");
            // A maternity leave is taken back first (NO), then another type is chosen.
            TimeTest.Retry(() => Screen.Pick("abstype", "Maternity Leave"));
            // Maternity Leave brings the actual start and end date pickers typed here; this
            // request is abandoned when NO is tapped.
            Screen.Type("actualStartDatePicker", "2024-05-01");
            Screen.Type("actualEndDatePicker", "2024-08-01");
            Screen.Tap("SUBMIT");
            Screen.WaitFor("Your leave request will be submitted");
            // NO leaves the form open, and the body checked below is the last one posted, the
            // Earned Leave request.
            Screen.Tap("NO");
            Screen.Pick("abstype", "Earned Leave");
            // Changing the type on a filled form asks for confirmation; YES accepts it, and the
            // Earned Leave form then shows its 8 Hours.
            Screen.WaitFor("If you change the absence type");
            Screen.Tap("YES");
            Screen.WaitFor("8 Hours");
            Screen.Type("startDatePicker", "2024-03-04");
            Screen.Type("endDatePicker", "2024-03-05");
            Screen.Type("Your Comments", "family function");
            Screen.Tap("SUBMIT");
            Screen.WaitFor("Your leave request will be submitted");
            Screen.Tap("YES");
            Assert.Contains("Absence entry was submitted.", Screen.WaitFor("Success"));
            // The request sits under CreateAbsence: a submit goes out as SUBMITTED, and the edit
            // test's save goes out as SAVED.
            var body = TimeTest.Body(api.Posted("api/AbsenceApproval"))["CreateAbsence"];
            Assert.Equal("Earned Leave", (string)body["absenceType"]);
            Assert.Equal("2024-03-04", (string)body["startDate"]);
            Assert.Equal("2024-03-05", (string)body["endDate"]);
            Assert.Equal("family function", (string)body["comments"]);
            Assert.Equal("SUBMITTED", (string)body["absenceStatusCd"]);
        }

        [Fact]
        public void Leave_balance()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("ABSENCE BALANCE");
            var screen = Screen.WaitFor("Earned Leave");
            // The first balance shows as days, with its end date in day/month/year form.
            Assert.Contains("12 Day(s)", screen);
            Assert.Contains("31/12/2024", screen);
            // A balance whose end the service gives as short text shows that text.
            api.Answer("api/LeaveBalance", "{\"GetEmployeeLeaveBalanceResponse\":{\"AbsencebalanceView\":[{\"LeaveName\":\"Sick Leave\",\"LeaveBalance\":\"3\",\"to_leavedate\":\"N/A\"}]}}");
            Screen.Back();
            Screen.Tap("ABSENCE BALANCE");
            Assert.Contains("N/A", Screen.WaitFor("Sick Leave"));
        }

        [Fact]
        public void Absence_history()
        {
            // The cancel's reply carries ORA_WITHDRAWN, which the page reports as Leave is
            // Cancelled!; the posted request carries the same status and the entry's id.
            api.Answer("api/AbsenceApproval", "{\"CreateAbsenceStatus\":{\"absenceStatusCd\":\"ORA_WITHDRAWN\"}}");
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("ABSENCE HISTORY");
            var screen = Screen.WaitFor("Earned Leave");
            Assert.Contains("04/03/2024", screen);
            Assert.Contains("AWAITING", screen);
            Screen.Tap("CANCEL");
            Screen.WaitFor("The selected leave will be cancelled");
            Screen.Tap("YES");
            Screen.WaitFor("Leave is Cancelled!");
            var body = TimeTest.Body(api.Posted("api/AbsenceApproval"))["CreateAbsence"];
            Assert.Equal("ORA_WITHDRAWN", (string)body["absenceStatusCd"]);
            Assert.Equal("300100", (string)body["PAbsenceEntryId"]);
            // Dates the service gives as short text show, and are sent back, as given.
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[{\"absenceType\":\"Sick Leave\",\"startDateTime\":\"N/A\"," +
                "\"EndDateTime\":\"N/A\",\"approvalStatusCd\":\"AWAITING\",\"absenceStatusCd\":\"SUBMITTED\",\"PAbsenceEntryId\":\"300300\"}]}}");
            // A fresh AbsenceHistory page fetches the new answer; its N/A dates are shown and
            // posted back unchanged rather than parsed.
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Assert.Contains("N/A", Screen.WaitFor("Sick Leave"));
            Screen.Tap("CANCEL");
            Screen.Tap("YES");
            Screen.WaitFor("Leave is Cancelled!");
            body = TimeTest.Body(api.Posted("api/AbsenceApproval"))["CreateAbsence"];
            Assert.Equal("300300", (string)body["PAbsenceEntryId"]);
            Assert.Equal("N/A", (string)body["startDate"]);
            Assert.Equal("N/A", (string)body["endDate"]);
        }
    
        [Fact]
        public void A_refused_cancel_shows_why_or_that_the_saved_leave_is_gone()
        {
            // The refusal keeps SUBMITTED and wraps its description in CDATA markup; the alert is
            // only checked to contain the inner text.
            api.Answer("api/AbsenceApproval", "{\"CreateAbsenceStatus\":{\"absenceStatusCd\":\"SUBMITTED\",\"error\":{\"errorDescription\":\"><![CDATA[Dates overlap. Contact HR]]>\"}}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Screen.WaitFor("CANCEL");
            Screen.Tap("CANCEL");
            Screen.Tap("YES");
            Assert.Contains("Dates overlap", Screen.WaitFor("Error!"));
            // A SAVED leave that the history, fetched again, no longer holds (no list at all) was cancelled.
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[{\"absenceType\":\"Earned Leave\",\"approvalStatusCd\":\"\",\"absenceStatusCd\":\"SAVED\",\"PAbsenceEntryId\":\"300200\"}]}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Screen.WaitFor("SAVED");
            // Swapped after the SAVED leave is shown and before the cancel, so the cancel's reply
            // is still the refusal above while the refetched history holds no list; the leave then
            // counts as cancelled.
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{}}");
            Screen.Tap("CANCEL");
            Screen.Tap("YES");
            Screen.WaitFor("Leave is Cancelled!");
        }

        [Fact]
        public void A_saved_absence_request_is_edited_from_the_history()
        {
            // A SAVED entry offers EDIT; its start and end carry a time of day that the save
            // drops, so the start goes back as the date part alone.
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[{\"absenceType\":\"Earned Leave\",\"startDateTime\":\"2024-04-01T09:00:00\"," +
                "\"EndDateTime\":\"2024-04-02T17:00:00\",\"approvalStatusCd\":\"\",\"absenceStatusCd\":\"SAVED\",\"PAbsenceEntryId\":\"300200\",\"comments\":\"trip\"}]}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Screen.WaitFor("EDIT");
            Screen.Tap("EDIT");
            Screen.WaitFor("trip");
            // Only the end date changes; the entry id and the SAVED status go back unchanged.
            Screen.Type("endDatePicker", "2024-04-03");
            Screen.Tap("SAVE");
            Screen.WaitFor("Success");
            var body = TimeTest.Body(api.Posted("api/AbsenceApproval"))["CreateAbsence"];
            Assert.Equal("SAVED", (string)body["absenceStatusCd"]);
            Assert.Equal("300200", (string)body["PAbsenceEntryId"]);
            Assert.Equal("2024-04-01", (string)body["startDate"]);
            Assert.Equal("2024-04-03", (string)body["endDate"]);

            // A saved Malaysian maternity leave keeps its planned and actual dates apart.
            Models.EmpProfile.MyProfile.locationCountry = "Malaysia";
            // With both the profile and the AbsenceCountry answer set to Malaysia, the maternity
            // form holds five separate dates, and saving without changes posts each one back as
            // given.
            api.Answer("api/AbsenceCountry", "[\"Malaysia\"]");
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[{\"absenceType\":\"Maternity Leave\",\"approvalStatusCd\":\"\",\"absenceStatusCd\":\"SAVED\"," +
                "\"expectedChildBirthDate\":\"2024-06-10\",\"plannedStartDate\":\"2024-06-01\",\"plannedReturnDate\":\"2024-09-01\",\"actualStartDate\":\"2024-06-05\",\"actualReturnDate\":\"2024-09-05\"}]}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Screen.WaitFor("EDIT");
            Screen.Tap("EDIT");
            Screen.WaitFor("SAVE");
            Screen.Tap("SAVE");
            // This save is read from api/AbsApproval, not from api/AbsenceApproval.
            body = TimeTest.Body(api.Posted("api/AbsApproval"))["CreateAbsence"];
            Assert.Equal("2024-06-10", (string)body["expectedChildBirthDate"]);
            Assert.Equal("2024-06-01", (string)body["plannedStartDate"]);
            Assert.Equal("2024-09-01", (string)body["plannedReturnDate"]);
            Assert.Equal("2024-06-05", (string)body["actualStartDate"]);
            Assert.Equal("2024-09-05", (string)body["actualReturnDate"]);

            // A saved UK maternity leave shows its planned start, not its return, in the planned date.
            Models.EmpProfile.MyProfile.locationCountry = "United Kingdom";
            // For the UK, the planned date picker shows plannedStartDate in day/month/year form
            // rather than plannedReturnDate.
            api.Answer("api/AbsenceCountry", "[\"United Kingdom\"]");
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[{\"absenceType\":\"Ordinary Maternity Leave\",\"approvalStatusCd\":\"\"," +
                "\"absenceStatusCd\":\"SAVED\",\"plannedStartDate\":\"2024-06-01\",\"plannedReturnDate\":\"2024-09-01\"}]}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            Screen.WaitFor("EDIT");
            Screen.Tap("EDIT");
            // The screen text renders a named control as [name: value], which is what is matched
            // here.
            Assert.Contains("[UKPlannedDatePicker: 01/06/2024]", Screen.WaitFor("UKPlannedDatePicker"));
        }
    }
}
