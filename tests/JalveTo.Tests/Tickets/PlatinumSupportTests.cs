/*
 * Drives the Platinum Support screens through the UI and checks both what they show and what they
 * post. The constructor resets the shared Api fixture, signs in as E300 with a seat location and
 * no business phone, then creates the app. Answer registers one response for api/PlatinumSupport
 * that carries the history, the categories and the number of a raised ticket. Tests either open
 * the tile through TicketingTests.OpenTile or show a page directly, and they decode posted bodies
 * with Sent.Body.
 */
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;
using MyProfile = JalveTo.Models.EmpProfile.MyProfile;

namespace JalveTo.Tests.Tickets
{
    public class PlatinumSupportTests : IClassFixture<Api>
    {
        readonly Api api;

        public PlatinumSupportTests(Api api)
        {
            this.api = api;
            // xUnit gives every test in the class the same Api instance (IClassFixture), so the
            // fixture is cleared before each test sets its own answers.
            api.Clear();
            Config.UserId = User.Id = "E300";
            User.Name = "Kavya Shah";
            MyProfile.businessPhoneNumber = null;
            // The seat location reaches the raised ticket: the expected Description holds the
            // category, then T1-204, each followed by a newline.
            MyProfile.seatLocation = "T1-204";
            MyProfile.currentLocation = null;
            // CreateApp runs last, once the user and profile statics hold this test's values.
            HostPlatform.CreateApp();
        }

        // The history (GET with the employee id), the categories (GET) and a raised ticket (POST) all
        // come from /api/PlatinumSupport; each reads its own part.
        void Answer(bool isVIP = true) => api.Answer("api/PlatinumSupport", new
        {
            SNTicketDetaiels = new
            {
                isVIP,
                OpenTickets = new[]
                {
                    new
                    {
                        // The two open tickets are dated 1 and 4 March, so the later one, Printer
                        // jam, is expected to be listed first.
                        IncidentOpenTicketsResult = new[]
                        {
                            new { number = "INC2001", short_description = "Laptop slow", sys_created_on = "2024-03-01 09:00:00", state = "Open" },
                            new { number = "INC2002", short_description = "Printer jam", sys_created_on = "2024-03-04 09:00:00", state = "Open" },
                        }
                    }
                },
                CloseTickets = new[]
                {
                    new { RequestCloseTicketsResult = new { request = "REQ3001", number = "RITM3001", short_description = "New mouse", sys_created_on = "2024-02-20 12:00:00", state = "Closed" } }
                }
            },
            CategoryGroupInfoResp = new { CategoryGroupInfo = new[] { new { REQUEST_CATEGORY_ID = 4, CATEGORY_DESCRIPTION = "Hardware", IS_REQ_INC = "INC", GROUP_ICON = "" } } },
            VIPISolveTicket = new { VIPISolveTicketNo = "VIP0077" }
        });

        [Fact]
        public void Platinum_support_history_shows_open_tickets_newest_first_and_closed_ones_on_the_switch()
        {
            Answer();
            TicketingTests.OpenTile(api, "PLATINUM SUPPORT");

            // WaitFor returns the screen's text once the given string appears; the assertions
            // below read that text.
            var screen = Screen.WaitFor("Laptop slow");
            // A row reads type | description | number | date | state, and sys_created_on
            // 2024-03-04 09:00:00 is expected as 04/03/2024.
            Assert.Contains("- INC | Printer jam | INC2002 | 04/03/2024 | Open", screen);
            // Newest first: Printer jam (4 March) must come before Laptop slow (1 March).
            Assert.True(screen.IndexOf("Printer jam") < screen.IndexOf("Laptop slow"));
            // Closed tickets stay hidden until the switch is toggled.
            Assert.DoesNotContain("New mouse", screen);
            Screen.Tap("Toggle");
            // The closed row is expected with REQ as its type and RITM3001 as its number, and with
            // 2024-02-20 shown as 20/02/2024.
            Assert.Contains("- REQ | New mouse | RITM3001 | 20/02/2024 | Closed", Screen.WaitFor("New mouse"));

            // Tapping a row opens that ticket, and the ticket's number is expected on the new
            // screen.
            Screen.Tap("New mouse");
            Screen.WaitFor("RITM3001");
        }

        [Fact]
        public void Platinum_support_is_for_VIP_employees_only()
        {
            // With isVIP false, the history answer still carries tickets, so their absence below
            // shows the page refuses the employee rather than finding nothing.
            Answer(isVIP: false);

            // The page is shown directly, without going through the home tile.
            Screen.Show(new NavigationPage(new PlatSupportHistoryPage()));

            Assert.DoesNotContain("Laptop slow", Screen.WaitFor("Not authorized to view this page"));
        }

        [Fact]
        public void Platinum_support_request_is_raised_in_the_category_picked()
        {
            Answer();
            Screen.Show(new NavigationPage(new PlatSupportHistoryPage()));
            Screen.WaitFor("Laptop slow");
            // The add icon on the history page leads to the category list.
            Screen.Tap("addmore_icon.png");
            Screen.WaitFor("Hardware");
            Screen.Tap("Hardware");
            Assert.Contains("(check_image.png)", Screen.WaitFor("RAISE REQUEST"));   // the consent box starts ticked
            // Ten digits, the length the failing theory below does not give.
            Screen.Type("Phone Number", "9876543210");

            Screen.Tap("SUBMIT");
            // OK confirms the submit dialog; only after that is the ticket posted.
            Screen.Tap("OK");

            // The message combines the picked category's description with VIPISolveTicketNo from
            // the answer.
            Screen.WaitFor("Ticket has been raised under Hardware Category. Ticket ID is VIP0077");
            // The POST body wraps the request; Sent.Body unwraps it, and the ticket sits under
            // VIPTicket.
            var ticket = Sent.Body(api.Posted("api/PlatinumSupport"))["VIPTicket"];
            Assert.Equal("E300", (string)ticket["CallerId"]);
            Assert.Equal("9876543210", (string)ticket["PhoneNo"]);
            // TicketType is taken from the category's IS_REQ_INC, and RequestCategoryID from its
            // REQUEST_CATEGORY_ID, 4.
            Assert.Equal("INC", (string)ticket["TicketType"]);
            Assert.Equal(4, (int)ticket["RequestCategoryID"]);
            Assert.Equal("From JalveTo: Hardware\nT1-204\n", (string)ticket["Description"]);
            // Done leads back to the history, which lists the open tickets again.
            Screen.Tap("Done");
            Screen.WaitFor("Laptop slow");
        }

        [Theory]
        [InlineData("98765")]
        [InlineData("98765abcde")]
        public void Platinum_support_request_needs_a_mobile_number(string number)
        {
            Answer();
            // The raise page is built with only a category description, which is enough to reach
            // the phone check.
            Screen.Show(new NavigationPage(new PlatSupportRaiseRequest(new CategoryGroupInfo { CATEGORY_DESCRIPTION = "Hardware" })));
            // Both data rows fail: five digits is too short, and ten characters that include
            // letters is not a number.
            Screen.Type("Phone Number", number);

            Screen.Tap("SUBMIT");

            Screen.WaitFor("Please enter valid mobile number");
            Screen.Tap("OK");
            // An answer is registered, so an empty Received list shows that validation stopped the
            // request before any call.
            Assert.Empty(api.Received("api/PlatinumSupport"));
        }
    }
}
