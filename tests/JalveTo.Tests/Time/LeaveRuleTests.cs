/*
 * Checks the absence request form's local rules, the wording of refusals from the absence service,
 * the actual dates of a Philippines miscarriage leave, and the actions the history offers for each
 * status. OpenRequest sets the profile's country, shows LeaveRequest and, when a type is given,
 * picks it through TimeTest.Retry. The constructor marks the profile as an employee before any of
 * this.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class LeaveRuleTests : TimeTest
    {
        public LeaveRuleTests(Api api) : base(api)
        {
            // Every test in the class runs with the profile type Employee.
            Models.EmpProfile.MyProfile.type = "Employee";
        }

        void OpenRequest(string country, string type)
        {
            Models.EmpProfile.MyProfile.locationCountry = country;
            Screen.Show(new NavigationPage(new LeaveRequest()));
            Screen.WaitFor("Select absence type");
            if (type != null)
                TimeTest.Retry(() => Screen.Pick("abstype", type));
        }

        // The dates and comments are shown once an absence type is picked; with no type, only SUBMIT.
        [Theory]
        [InlineData("India", null, null, null, "Please select absence type to continue")]
        [InlineData("India", "Earned Leave", "2024-03-05", "2024-03-04", "End date should be greater than start date")]
        [InlineData("Mexico", "Earned Leave", "2024-03-04", "2024-03-05", "Please enter comments")]
        public void An_absence_request_that_breaks_a_rule_is_not_sent(string country, string type, string start, string end, string message)
        {
            // The rows show that comments are required in Mexico but not in India: the India
            // request with valid dates and no comments reaches the YES confirmation in the refusal
            // test.
            OpenRequest(country, type);
            if (type != null)
            {
                Screen.Type("startDatePicker", start);
                Screen.Type("endDatePicker", end);
            }
            Screen.Tap("SUBMIT");
            Screen.WaitFor(message);
            // No request was sent after any of the three refusals.
            Assert.Empty(api.Received("api/AbsenceApproval"));
        }

        [Theory]
        [InlineData("<![CDATA[The value of the attribute startTime is not valid. Check the shift", "Please enter time details based on your shift.")]
        [InlineData("<![CDATA[Object ABSENCE_TYPE_ROWSET of type View Row Set already exists. Row 2", "Some dates in this absence overlap with another absence.")]
        [InlineData("<![CDATA[Balance is not sufficient. Request fewer days", "Balance is not sufficient.")]
        public void The_absence_service_refusal_is_shown_in_words(string error, string shown)
        {
            // An empty absenceStatusCd is paired with an errorDescription; each data row gives a
            // known opening of that text and the sentence the user is expected to see.
            api.Answer("api/AbsenceApproval", new { CreateAbsenceStatus = new { absenceStatusCd = "", error = new { errorDescription = error } } });
            OpenRequest("India", "Earned Leave");
            Screen.Type("startDatePicker", "2024-03-04");
            Screen.Type("endDatePicker", "2024-03-05");
            Screen.Tap("SUBMIT");
            Screen.Tap("YES");
            // The wording is checked with Contains inside the Error dialog, so surrounding text is
            // allowed.
            Assert.Contains(shown, Screen.WaitFor("Error"));
        }

        [Fact]
        public void A_miscarriage_leave_in_the_Philippines_sends_the_start_picked()
        {
            // Philippines must be in the country list and Miscarriage Leave in the type list for
            // the actual-date pickers to be offered.
            api.Answer("api/AbsenceCountry", "[\"Philippines\"]");
            api.Answer("api/AbsenceType", "[{\"AbsenceType\":\"Miscarriage Leave\"}]");
            OpenRequest("Philippines", "Miscarriage Leave");
            Screen.Type("actualStartDatePicker", "2024-05-06");
            Screen.Type("actualEndDatePicker", "2024-05-20");
            Screen.Tap("SUBMIT");
            Screen.Tap("YES");
            // This request is posted to api/AbsApproval, not api/AbsenceApproval.
            var body = TimeTest.Body(api.Posted("api/AbsApproval"))["CreateAbsence"];
            Assert.Equal("2024-05-06", (string)body["actualStartDate"]);
            // The actual end date is sent as actualReturnDate.
            Assert.Equal("2024-05-20", (string)body["actualReturnDate"]);
        }

        [Fact]
        public void The_absence_history_offers_what_a_request_allows()
        {
            // Two rows: an approved sick leave whose absence status is ORA_WITHDRAWN, and a saved
            // earned leave with no approval status.
            api.Answer("api/LeaveHistory", "{\"EmpAbsenceHistory\":{\"AbsencesApprovedStatus\":[" +
                "{\"absenceType\":\"Sick Leave\",\"startDateTime\":\"2024-02-01T09:00:00\",\"EndDateTime\":\"2024-02-01T17:00:00\",\"approvalStatusCd\":\"APPROVED\",\"absenceStatusCd\":\"ORA_WITHDRAWN\"}," +
                "{\"absenceType\":\"Earned Leave\",\"startDateTime\":\"2024-04-01T09:00:00\",\"EndDateTime\":\"2024-04-02T17:00:00\",\"approvalStatusCd\":\"\",\"absenceStatusCd\":\"SAVED\"}]}}");
            Screen.Show(new NavigationPage(new AbsenceHistory()));
            var screen = Screen.WaitFor("Earned Leave");
            var withdrawn = screen.Substring(screen.IndexOf("Sick Leave"));
            // A newline is appended in case the row is the last line; the row must end right after
            // WITHDRAWN, with no actions.
            Assert.StartsWith("Sick Leave | WITHDRAWN\n", withdrawn.Replace("\r", "") + "\n");
            // A SAVED absence offers both EDIT and CANCEL.
            Assert.Contains("Earned Leave | SAVED | EDIT | CANCEL", screen);
        }
    }
}
