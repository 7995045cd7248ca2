/*
 * Exercises the ticketing hub and the flows it opens: the entry list, helpdesk contacts, HR
 * requests and iSolve incidents. The constructor resets the shared Api fixture, signs in as E200
 * with no seat location, creates the app and shows TicketingListPage, so most tests begin by
 * tapping an entry. Each endpoint's answer is registered before the tap that calls it. The HR test
 * registers a second answer for api/HRService after picking a category, which SUBMIT then
 * receives. OpenTile and Eventually are internal so the other ticket tests can use them.
 */
using System.Collections.Generic;
using System.Threading;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views.Home;
using Xamarin.Forms;
using Xunit;
using MyProfile = JalveTo.Models.EmpProfile.MyProfile;

namespace JalveTo.Tests.Tickets
{
    public class TicketingTests : IClassFixture<Api>
    {
        readonly Api api;

        public TicketingTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "E200";
            User.Name = "Meera Nair";
            MyProfile.seatLocation = null;
            HostPlatform.CreateApp();
            // Tests that open the hub through OpenTile show another page over this one.
            Screen.Show(new NavigationPage(new TicketingListPage()));
        }

        [Fact]
        public void Ticketing_home_lists_the_ticketing_entries()
        {
            OpenTile(api, "TICKETING");

            var screen = Screen.WaitFor("HELPDESK");

            // Carriage returns are removed so the expected order of the four entries does not
            // depend on line endings.
            Assert.Contains("- CREATE iSOLVE TICKET\n- iSOLVE TICKET STATUS\n- HR REQUEST\n- HELPDESK", screen.Replace("\r", ""));
        }

        [Fact]
        public void Ticketing_home_leaves_out_entries_that_the_server_menu_places_under_its_tile()
        {
            // The menu names differ in case from the entries (Helpdesk and HELPDESK), yet those
            // entries must still disappear, so the test also checks that the match ignores case.
            App.GetMenuItems = new List<ExternalMenus> { new ExternalMenus { ParentTile = "TICKETING", MenuName = "Helpdesk" }, new ExternalMenus { ParentTile = "TICKETING", MenuName = "iSolve Ticket Status" } };
            try
            {
                // The page is shown again because the constructor built the first one before the
                // menu was set.
                Screen.Show(new NavigationPage(new TicketingListPage()));

                var screen = Screen.WaitFor("HR REQUEST");
                Assert.DoesNotContain("HELPDESK", screen);
                Assert.DoesNotContain("iSOLVE TICKET STATUS", screen);
            }
            finally
            {
                // GetMenuItems is static, so it is reset even when an assertion fails, leaving
                // other tests with no server menu.
                App.GetMenuItems = null;
            }
        }

        [Fact]
        public void Contact_helpdesk_shows_the_helpdesk_contacts()
        {
            // Three offices: only the first has a PSTN number, and the third has a one-letter
            // location.
            api.Answer("api/HelpDesk", new
            {
                HelpDeskInfoResult = new[]
                {
                    new { Email = "help@company.example", ChatId = "helpdesk-chat", Voip = "7000", Mobile = "9800000001", PSTN = "0801234567", DigitalVOIP = "7001", Location = "Bangalore" },
                    new { Email = "help@company.example", ChatId = "helpdesk-chat", Voip = "7000", Mobile = "9800000002", PSTN = "", DigitalVOIP = "7002", Location = "Chennai" },
                    new { Email = "help@company.example", ChatId = "helpdesk-chat", Voip = "7000", Mobile = "9800000003", PSTN = "", DigitalVOIP = "7003", Location = "X" },
                }
            });

            Screen.Tap("HELPDESK");

            var screen = Screen.WaitFor("help@company.example");
            // The Bangalore row is expected to show BAN.
            Assert.Contains("BAN", screen);
            Assert.Contains("0801234567", screen);
            Assert.Contains("9800000002", screen);
            Assert.Contains("helpdesk-chat", screen);
            // The contacts of the office whose location is a single letter must still be listed.
            Assert.Contains("9800000003", screen);
        }

        [Fact]
        public void HR_request_is_posted_with_the_picked_category()
        {
            // The category list comes back as HRCategory items: Category is the group, and
            // HRTileName is what the picker shows.
            api.Answer("api/HRService", new[] { new HRCategory { Category = "Payroll", HRTileName = "Salary query" } });
            Screen.Tap("HR REQUEST");
            // The picker's items load after the page appears, so picking is retried until they are
            // there.
            Eventually(() => Screen.Pick("Select Category", "Salary query"));
            Screen.Type("Your Comments", "March payslip missing");
            // Registered after the categories have loaded; this answer is the reply to SUBMIT.
            api.Answer("api/HRService", new { isolveResponse = new { message = "Request created", requestid = "HRS0042" } });

            Screen.Tap("SUBMIT");
            Screen.Tap("OK");

            // The message combines the reply's message with its requestid.
            Screen.WaitFor("Request created and your request id is HRS0042");
            var request = Sent.Body(api.Posted("api/HRService"))["hrservicerequest"];
            Assert.Equal("Payroll", (string)request["category"]);
            // The picked item's HRTileName is sent as the short description, and its Category as
            // the category.
            Assert.Equal("Salary query", (string)request["shortdescription"]);
            Assert.Equal("March payslip missing", (string)request["description"]);
            Assert.Equal("E200", (string)request["callerid"]);
        }

        [Fact]
        public void HR_request_asks_for_a_category_then_a_description()
        {
            api.Answer("api/HRService", new[] { new HRCategory { Category = "Payroll", HRTileName = "Salary query" } });
            Screen.Tap("HR REQUEST");

            // Validation checks the category first; the description is checked only once a
            // category is picked.
            Screen.Tap("SUBMIT");
            Screen.WaitFor("Please select category");
            Screen.Tap("OK");
            Eventually(() => Screen.Pick("Select Category", "Salary query"));
            Screen.Tap("SUBMIT");

            Screen.WaitFor("Please enter description");
            Screen.Tap("OK");
            // Neither refusal sent a request.
            Assert.Empty(api.Received("api/HRService"));
        }

        [Fact]
        public void Incident_is_created_from_the_ticket_type_picked()
        {
            api.Answer("api/IncidentCreation", new
            {
                IsolveTktDetailsResp = new
                {
                    IsolveTktDetails = new[] { new { businessService = "Email", category = "Outlook", subCategory = "Sync", assignmentGroup = "Messaging", shortDescription = "Mail does not sync on the phone or laptop", MapId = 12 } }
                },
                ISolveIncident = new { ISolveIncidentValue = "INC0012" }
            });
            // The create screen lists ticket types by their short description.
            Screen.Tap("CREATE iSOLVE TICKET");
            Screen.WaitFor("Mail does not sync");
            Screen.Tap("Mail does not sync");
            var screen = Screen.WaitFor("Outlook");
            // The description is cut to its first 30 characters, "Mail does not sync on the phon",
            // followed by "...".
            Assert.Contains("Mail does not sync on the phon...", screen);
            // The seat field is addressed as seatloc; the profile's seat location is null, so the
            // field starts empty.
            Screen.Type("seatloc", "B2-114");
            Screen.Type("Enter Asset ID", "LT-7731");
            Screen.Type("Enter Description", "No mail since Monday");

            Screen.Tap("SUBMIT");
            Screen.Tap("OK");

            Screen.WaitFor("Your incident INC0012 has been created");
            var incident = Sent.Body(api.Posted("api/IncidentCreation"))["IS"];
            // MapId is the number 12 in the answer and is expected as the string "12" in the
            // request.
            Assert.Equal("12", (string)incident["MapId"]);
            Assert.Equal("E200", (string)incident["CallerId"]);
            Assert.Equal("B2-114", (string)incident["SeatNumber"]);
            Assert.Equal("LT-7731", (string)incident["MachineId"]);
            Assert.Equal("No mail since Monday", (string)incident["Description"]);
        }

        [Fact]
        public void Incident_needs_a_description()
        {
            // This answer has no ISolveIncident part, which the second half of the test relies on.
            api.Answer("api/IncidentCreation", new
            {
                IsolveTktDetailsResp = new { IsolveTktDetails = new[] { new { businessService = "Email", category = "Outlook", subCategory = "Sync", assignmentGroup = "Messaging", shortDescription = "Mail", MapId = 12 } } }
            });
            Screen.Tap("CREATE iSOLVE TICKET");
            Screen.WaitFor("Mail");
            Screen.Tap("Mail");

            Screen.Tap("SUBMIT");

            // The description check runs before any call, so the endpoint has not been hit yet.
            Screen.WaitFor("Please enter Description");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/IncidentCreation"));

            // With one, an answer that names no incident asks the user to try again.
            Screen.Type("Enter Description", "No mail since Monday");
            Screen.Tap("SUBMIT");
            Screen.Tap("OK");
            // The answer names no incident, so the app is expected to ask the user to try again.
            Screen.WaitFor("Please try again later");
        }

        /// <summary>Opens a tile of the home page, as the user does after sign-in: the server's module
        /// list names only that tile.</summary>
        internal static void OpenTile(Api api, string tile)
        {
            // The module list holds one application whose two name fields are both the tile text.
            api.Answer("api/apps", new { MstApplicationCollection = new { MstApplication = new[] { new { applicationName = tile, appName = tile } } } });
            // HomePageVM is static; it is nulled so that the new HomeShellPage does not pick up a
            // view model from an earlier test.
            App.HomePageVM = null;
            Screen.Show(new HomeShellPage());
            Screen.WaitFor(tile);
            Screen.Tap(tile);
        }

        /// <summary>Retries a step that needs data the page is still loading (a picker's items).</summary>
        internal static void Eventually(System.Action step)
        {
            // Up to 101 tries: for i from 0 to 99, an InvalidOperationException is swallowed and
            // the loop sleeps 100 ms, about 10 s in all. At i = 100 the filter is false and the
            // exception propagates. Any other exception propagates at once.
            for (int i = 0; ; i++)
            {
                try { step(); return; }
                catch (System.InvalidOperationException) when (i < 100) { Thread.Sleep(100); }
            }
        }
    }
}
