/*
 * Walks the manager's approval screens (leave, timesheet, comp off and comp-off timesheet) against
 * the Time/Data answers that TimeTest loads, and checks the decision each one posts. Each test
 * opens a page directly, picks a reportee, acts, confirms the dialog and decodes the posted body
 * with TimeTest.Body to check its status code, comments and ids.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Time
{
    public class ApprovalTests : TimeTest
    {
        public ApprovalTests(Api api) : base(api)
        {
        }

        [Fact]
        public void Leave_approvals()
        {
            // The pending-count answer reports one leave request.
            api.Answer("api/PendingTicketsNew", "{\"PendingTickets\":{\"Leave\":\"1\"}}");
            // The counts are loaded on the main thread before the page is shown, so its ABSENCE
            // REQUEST row can show 1.
            Api.OnMain(() => Tasks.GetModulesTask.GetTicketCount(true));   // the pending counts, as the home loads them
            Screen.Show(new NavigationPage(new ApprovalsPage()));
            Screen.WaitFor("- ABSENCE REQUEST | 1");
            Screen.Tap("ABSENCE REQUEST");
            Screen.WaitFor("Asha Rao");
            Screen.Tap("Asha Rao");
            Screen.WaitFor("asha@company.example");
            Screen.Type("Your Comments", "project release that week");
            // Rejecting asks for confirmation first; DEN is the status it posts.
            Screen.Tap("REJECT");
            Screen.WaitFor("Are you sure you want to reject this request?");
            Screen.Tap("OK");
            Screen.WaitFor("Leave request has been rejected");
            var body = TimeTest.Body(api.Posted("api/LeaveApproval"))["absenceprocessrequest"];
            Assert.Equal("DEN", (string)body["status"]);
            Assert.Equal("project release that week", (string)body["comments"]);
            // The transaction number and employee id come from the leave request that was opened.
            Assert.Equal("77", (string)body["transactionnbr"]);
            Assert.Equal("2002", (string)body["employeeid"]);
        }

        [Fact]
        public void Timesheet_approvals()
        {
            Screen.Show(new NavigationPage(new AbsenceModulePage()));
            Screen.Tap("TIME SHEET APPROVAL");
            Screen.WaitFor("Ravi Kumar");
            Screen.Tap("Ravi Kumar");
            Screen.WaitFor("8 Hrs");
            // The first APPROVE opens the comment entry; the second sends it, and YES confirms.
            Screen.Tap("APPROVE");
            Screen.Type("Your Comments", "fine");
            Screen.Tap("APPROVE");
            Screen.Tap("YES");
            Screen.WaitFor("Time Sheet Approved Successfully");
            // The approval is the first entry of approvalEntries, with action APR and the week's
            // start date.
            var entry = TimeTest.Body(api.Posted("api/TimeApproval"))["manageTimeSheetRequest"]["approvalEntries"][0];
            Assert.Equal("APR", (string)entry["action"]);
            Assert.Equal("2002", (string)entry["reporteeId"]);
            Assert.Equal("2024-03-04", (string)entry["startDate"]);
            Assert.Equal("fine", (string)entry["comments"]);
        }

        [Fact]
        public void Timesheet_approval_history()
        {
            Screen.Show(new NavigationPage(new TimeManagerReportees()));
            Screen.Tap("HISTORY");
            Screen.WaitFor("Meena Iyer");
            Screen.Tap("Meena Iyer");
            // The history shows the reportee's regular hours, 7.5.
            Assert.Contains("7.5", Screen.WaitFor("Regular"));
        }

        [Fact]
        public void Comp_off_approvals()
        {
            Screen.Show(new NavigationPage(new CompoffPending()));
            Screen.WaitFor("Ravi Kumar");
            Screen.Tap("Ravi Kumar");
            Screen.WaitFor("ravi@company.example");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");
            Screen.WaitFor("Ravi Kumar's Compoff for 2024-03-09 is approved");
            var request = TimeTest.Body(api.Posted("api/CompOffApproval"))["compoffapprovalrequest"];
            Assert.Equal("APR", (string)request["status"]);
            Assert.Equal("2002", (string)request["employeeid"]);
            Assert.Equal("2024-03-09", (string)request["activitydate"]);
        }

        [Fact]
        public void Comp_off_approval_list()
        {
            // An empty approverCompoffHistoryResp is expected to show "No data available".
            api.Answer("api/CompOffTimeSheetApproval", "{\"approverCompoffHistoryResp\":{}}");
            Screen.Show(new NavigationPage(new Views.TimeSheetCompOff.CompOffApprovalPage()));
            Screen.WaitFor("No data available");
            // Reloading the Time/Data answers replaces the empty one, so the page shown next lists
            // requests.
            api.AnswerFrom("Time/Data");
            Screen.Show(new NavigationPage(new Views.TimeSheetCompOff.CompOffApprovalPage()));
            Screen.WaitFor("Neha Das");
            Screen.Tap("Neha Das");
            Screen.WaitFor("go-live support");
            Screen.Tap("APPROVE");
            Screen.Tap("YES");
            Screen.WaitFor("Comp off approved");
            var request = TimeTest.Body(api.Posted("api/CompOffTimeSheetApproval"))["compOffApprovalReq"];
            Assert.Equal("CO-9", (string)request["compOffReqId"]);
            // This endpoint takes the status as the word Approved, where the other approvals send
            // APR.
            Assert.Equal("Approved", (string)request["aprStatus"]);
        }
    }
}
