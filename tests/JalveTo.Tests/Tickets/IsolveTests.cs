/*
 * Checks the iSolve ticket screens: the status list and its details, a single ticket answered in
 * place of a list, approving and rejecting a pending request, and a decided request's return once
 * server time moves on. Each test runs as E200 on a fresh app, with a profile email set. The
 * stored submit list is removed first. AnswerPending answers one pending request and sets the
 * server time to now.
 */
using System;
using JalveTo.Host;
using JalveTo.Models;
using Plugin.SecureStorage;
using Xamarin.Forms;
using Xunit;
using MyProfile = JalveTo.Models.EmpProfile.MyProfile;

namespace JalveTo.Tests.Tickets
{
    public class IsolveTests : IClassFixture<Api>
    {
        readonly Api api;

        public IsolveTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "E200";
            MyProfile.email = "meera@company.example";
            HostPlatform.CreateApp();
            // Removed so that no decision stored by an earlier test can hide this test's pending
            // request.
            if (CrossSecureStorage.Current.HasKey("islovesubmitlist"))
                CrossSecureStorage.Current.DeleteKey("islovesubmitlist");
        }

        [Fact]
        public void iSolve_status_lists_the_tickets_and_opens_their_details()
        {
            // Two tickets are in the status list; their created times come in year-month-day form,
            // and the detail must show the creation day in day/month/year form.
            api.Answer("api/IsolveRequest", new
            {
                result = new[]
                {
                    new { number = "INC0101", short_description = "VPN drops", sys_created_on = "2024-03-05 10:15:00", state = "In Progress", assignment_group = "Network", assigned_to = "Arun Rao" },
                    new { number = "RITM0202", short_description = "New headset", sys_created_on = "2024-02-11 09:00:00", state = "Approved", assignment_group = "Desk", assigned_to = "Lata Iyer" },
                }
            });
            Screen.Show(new NavigationPage(new TicketingListPage()));
            Screen.Tap("iSOLVE TICKET STATUS");
            Screen.WaitFor("RITM0202");

            Screen.Tap("INC0101");

            var screen = Screen.WaitFor("#INC0101");
            Assert.Contains("Network", screen);
            Assert.Contains("Arun Rao", screen);
            Assert.Contains("05/03/2024", screen);
            // Going back and opening the second ticket checks that each row opens its own detail.
            Screen.Back();
            Screen.Tap("RITM0202");
            Assert.Contains("New headset", Screen.WaitFor("#RITM0202"));
        }

        [Fact]
        public void iSolve_status_takes_a_single_ticket_as_well_as_a_list()
        {
            // Here result is a single object, not an array, and the list must still show it; the
            // created time is shown only up to its first space.
            api.Answer("api/IsolveRequest", new { result = new { number = "INC0101", short_description = "VPN drops", sys_created_on = "05-03-2024 x", state = "New" } });

            Screen.Show(new NavigationPage(new IsolveStatus()));

            Assert.Contains("INC0101 | 05-03-2024 | VPN drops | New", Screen.WaitFor("VPN drops"));
        }

        [Fact]
        public void iSolve_approval_is_posted_and_the_request_leaves_the_list()
        {
            AnswerPending();
            api.Answer("api/IsolveApproval", new { response = new { Success = true, message = "ok" } });
            api.Answer("api/PendingTicketsNew", new { PendingTickets = new { Isolve = "1" } });
            // ApprovalsPage shows the pending counts the home keeps, so they are fetched first on
            // the main loop, with Isolve answered as 1.
            Api.OnMain(() => Tasks.GetModulesTask.GetTicketCount(true));     // the pending counts, as the home keeps them
            Screen.Show(new NavigationPage(new ApprovalsPage()));
            Screen.WaitFor("iSOLVE REQUEST | 1");
            Screen.Tap("iSOLVE REQUEST");
            Screen.WaitFor("Anil Menon");

            Screen.Tap("Anil Menon");
            Screen.WaitFor("Docking station");
            Screen.Tap("Approve");
            Screen.Tap("OK");

            Screen.WaitFor("Your approval has been registered");
            // The posted request must carry the request number, the state approve, the approver id
            // from u_approver_id in the pending answer, and the email set on MyProfile.
            var request = Sent.Body(api.Posted("api/IsolveApproval"))["isolveprocess"]["request"];
            Assert.Equal("RITM0555", (string)request["sysapproval"]);
            Assert.Equal("approve", (string)request["state"]);
            Assert.Equal("A900", (string)request["approverid"]);
            Assert.Equal("meera@company.example", (string)request["approveremail"]);
            // Done closes the result, and the list, now empty, shows its empty message.
            Screen.Tap("Done");
            Screen.WaitFor("No pending requests for approval");
        }

        [Fact]
        public void iSolve_request_decided_on_comes_back_once_five_minutes_of_server_time_have_passed()
        {
            AnswerPending();
            api.Answer("api/IsolveApproval", new { response = new { Success = true, message = "ok" } });
            Screen.Show(new NavigationPage(new IsolveReportPage()));
            Screen.WaitFor("Anil Menon");
            Screen.Tap("Anil Menon");
            Screen.Tap("Approve");
            Screen.Tap("OK");
            Screen.WaitFor("Your approval has been registered");

            // The server time is moved six minutes on, past the five-minute hold after a decision,
            // so the reopened list must show the request again.
            api.Answer("api/QuaveLor", DateTime.Now.AddMinutes(6));
            Screen.Show(new NavigationPage(new IsolveReportPage()));

            Screen.WaitFor("Anil Menon");
        }

        [Fact]
        public void iSolve_reject_needs_a_comment()
        {
            AnswerPending();
            Screen.Show(new NavigationPage(new IsolveReportPage()));
            Screen.WaitFor("Anil Menon");
            Screen.Tap("Anil Menon");

            // Reject with no comment must raise an alert and post no body to api/IsolveApproval.
            Screen.Tap("Reject");

            Screen.WaitFor("Please leave a comment before you reject");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/IsolveApproval"));
        }

        void AnswerPending()
        {
            // api/QuaveLor answers the server time, here the current time; the pending answer
            // holds one request, whose u_approver_id the approval posts as approverid.
            api.Answer("api/QuaveLor", DateTime.Now);
            api.Answer("api/IsolveServiceNow", new
            {
                result = new[]
                {
                    new
                    {
                        name_display = "Anil Menon", sys_created_by = "anil.menon", document_id_number = "RITM0555", document_id_short_description = "Docking station",
                        document_id_description = "Docking station for the new laptop", state = "Requested", sys_created_on = "2024-03-01 08:00:00", employee_photo = "",
                        employee_email = "anil@company.example", employee_phone = "9811111111", emp_home_project = "Retail", sys_mod_count = 1, u_approver_id = "A900",
                        u_ticket_short_description = "Docking station"
                    }
                }
            });
        }
    }
}
