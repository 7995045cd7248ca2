using System;
using System.Linq;
using System.Threading;
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Approvals
{
    /// <summary>
    /// One test a job of the approvals area, each from the page the app opens it from, with the API
    /// stand-in answering from Approvals/Data.
    /// </summary>
    public class ApprovalJobTests : IClassFixture<Api>
    {
        /// <summary>
        /// The class fixture that every test of the class shares; tests keep it so they can read
        /// posts and set extra answers.
        /// </summary>
        readonly Api api;

        /// <summary>
        /// xUnit builds a new instance for each test but hands every instance the same Api fixture.
        /// The constructor therefore resets it with Clear before loading the canned answers and
        /// creating the app.
        /// </summary>
        public ApprovalJobTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Approvals/Data");
            HostPlatform.CreateApp();
        }

        /// <summary>
        /// Repeats a step until it no longer throws (a list still loading), for up to 10 s.
        /// </summary>
        static void Until(Action step) => Self.Eventually.Do(step);

        /// <summary>
        /// The last body posted to path, as the app wrote it before its transport encoding
        /// (Common.Serialise: base64 reversed, with the user id appended, in {"Data":...}).
        /// </summary>
        string Sent(string path)
        {
            api.Posted(path);
            // Only the last body received for the path is read; its Data string holds the encoded
            // payload.
            var data = Newtonsoft.Json.Linq.JObject.Parse(api.Received(path).Last())["Data"].ToString();
            // Everything from the last occurrence of the marker onward is cut off, and the rest is
            // reversed to get the base64 text back. If the marker is missing, LastIndexOf gives -1
            // and Substring throws, which fails the test.
            var encoded = new string(data.Substring(0, data.LastIndexOf("UTEsI")).Reverse().ToArray());
            // The bytes are decoded as UTF-8, giving the JSON text that the assertions search with
            // Contains.
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
        }

        [Fact]
        public void Approvals_home_lists_the_approval_types_with_their_pending_counts()
        {
            // The pending counts that the home loads with its tiles (AppListViewModel), which the
            // APPROVALS tile then opens with.
            Api.OnMain(() => Tasks.GetModulesTask.GetAvaillableModulesWithCount(true));
            Screen.Show(new NavigationPage(new ApprovalsPage()));

            // Each tile is shown as "- TYPE | count". Waiting for the PO row first makes sure the
            // counts have arrived before the other rows are checked.
            var screen = Screen.WaitFor("- PO APPROVAL | 3");
            Assert.Contains("- RM REQUEST | 2", screen);
            // A type with nothing pending is still listed, with a count of 0, and this row repeats
            // its name.
            Assert.Contains("- PURCHASE REQUEST | PURCHASE REQUEST | 0", screen);
        }

        [Fact]
        public void Purchase_order_approval_shows_the_order_and_posts_the_decision()
        {
            Api.OnMain(() => Tasks.GetModulesTask.GetAvaillableModulesWithCount(true));
            Screen.Show(new NavigationPage(new ApprovalsPage()));
            Screen.WaitFor("- PO APPROVAL | 3");
            // The purchase orders are reached the way a user reaches them: the tile is tapped only
            // after the home shows its counts.
            Screen.Tap("PO APPROVAL");
            Assert.Contains("2024-03-01", Screen.WaitFor("Acme Supplies"));   // the order's date
            Screen.Tap("Acme Supplies");
            Screen.WaitFor("PO #PO1");
            Screen.Type("CommentBox", "Within budget");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            // Waiting for the confirmation before calling Sent makes sure the decision has been
            // posted.
            Screen.WaitFor("PO #PO1 is approved");
            var body = Sent("api/PurchaseOrder");
            // Key names are matched exactly as written, including the spelling APPRAcition. A is
            // the value expected for APPROVE, and the typed comment must arrive unchanged.
            Assert.Contains("\"POApproval\":{", body);
            Assert.Contains("\"APPRAcition\":\"A\"", body);
            Assert.Contains("\"Comments\":\"Within budget\"", body);
        }

        [Fact]
        public void Purchase_request_approval_shows_the_request_and_posts_the_decision()
        {
            Screen.Show(new NavigationPage(new PurchaseRequestReportsPage()));
            // Until retries the tap while the list is still loading.
            Until(() => Screen.Tap("Ann Lee"));
            Screen.WaitFor("Claim #PR7");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            Screen.WaitFor("is approved");
            var body = Sent("api/PurchaseRequest");
            Assert.Contains("\"Reqid\":\"PR7\"", body);
            // An approval is expected as a lowercase y in Approval_Pb.
            Assert.Contains("\"Approval_Pb\":\"y\"", body);
        }

        [Fact]
        public void Sales_order_approval_shows_the_order_its_job_description_and_posts_the_decision()
        {
            Screen.Show(new NavigationPage(new SOApprovalReportPage()));
            Until(() => Screen.Tap("SO-11"));
            Screen.WaitFor("Service Order #SO-11");
            // View More opens the job description on a page of its own; Back returns to the order
            // before the decision is made.
            Screen.Tap("View More");
            Screen.WaitFor("Builds the billing services");
            Screen.Back();
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            Screen.WaitFor("Service Order SO-11 is approved");
            var body = Sent("api/SOApproval");
            Assert.Contains("\"SOId\":\"SO-11\"", body);
            Assert.Contains("\"ApproveType\":\"A\"", body);
        }

        [Fact]
        public void Sales_order_finance_approval_shows_the_order_a_line_and_posts_the_decision()
        {
            Screen.Show(new NavigationPage(new SOFinReportPage()));
            // This order is checked straight off the list with WaitFor. The next tap needs Until
            // because it may run before the list can take it.
            Assert.Contains("- -- | Service Order #SO-23", Screen.WaitFor("Service Order #SO-23"));   // no submitter name
            Until(() => Screen.Tap("Service Order #SO-22"));   // submitted and updated on an empty date, by a name with no comma
            // Empty dates show as --, and the status as Open.
            var order = Screen.WaitFor("Submitted on: --");
            Assert.Contains("| Open | -- |", order);
            // The name with no comma is expected as the line Madonna, directly after a line
            // holding M.
            Assert.Contains("\nM\nMadonna\n", order);
            Screen.Tap("ViewMore...");   // a line with no job description
            Screen.WaitFor("Educational Qualification");
            Screen.Back();
            // The two Backs leave the qualification page and then the order, returning to the
            // list.
            Screen.Back();
            // The process-wide default culture is switched to month-first. The old value is put
            // back in finally so that later tests keep their culture.
            var culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");   // month first
            try
            {
                Screen.Tap("Service Order #SO-21");   // submitted on 5 March, updated on 7 March
                // Under en-US, 5 March would print as 03/05/2024. Expecting 05/03/2024, and
                // 07/03/2024 for 7 March, checks that the order's dates are shown day-first
                // whatever the culture.
                Assert.Contains("| 07/03/2024 |", Screen.WaitFor("Submitted on: 05/03/2024"));
            }
            finally
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            }
            Screen.WaitFor("Globex");
            // This order's line has a qualification (B.Tech) and a job description; each Back
            // undoes one page.
            Screen.Tap("ViewMore...");
            Screen.WaitFor("B.Tech");
            Screen.Tap("View More");
            Screen.WaitFor("Runs the ledger team");
            Screen.Back();
            Screen.Back();
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            Screen.WaitFor("Service Order SO-21 is approved");
            var body = Sent("api/SOApproval");
            // LINE_DETAILS holds one entry per line, with its numbers written as strings.
            Assert.Contains("\"LINE_DETAILS\":[{\"LineNBR\":\"1\",\"DistNumber\":\"1\",\"SEQ_NO\":\"3\"}]", body);
        }

        [Fact]
        public void RM_approval_shows_the_request_and_posts_the_decision()
        {
            Screen.Show(new NavigationPage(new RMApprovalReportPage()));
            Until(() => Screen.Tap("Lena Cho"));
            Screen.WaitFor("RM REQUEST");
            Screen.Type("CommentBox", "Agreed");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            var body = Sent("api/RMApp");
            // APV is the status expected for an approval.
            Assert.Contains("\"status\":\"APV\"", body);

            // Built with the list's view model, the page appears too.
            Screen.Show(new NavigationPage(new RMApprovalDetailsPage(new RMApprovalReportViewModel())));
            Screen.WaitFor("RM REQUEST");
        }

        [Fact]
        public void Change_of_reporting_manager_posts_the_new_supervisor_from_the_date_picked()
        {
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            Screen.Tap("REPORTING MANAGER CHANGE");
            Until(() => Screen.Tap("Lena Cho"));
            Screen.WaitFor("REPORTING CHANGE DETAILS");
            // The date picker is set through its name to three days ahead, in the same yyyy-MM-dd
            // form that the post is later checked against.
            Screen.Type("fromDatePicker", DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"));
            // Tapping the --Select-- placeholder opens the supervisor search.
            Screen.Tap("--Select--");
            Screen.Type("Employee First Name", "Omar");
            Screen.Tap("Search");
            Until(() => Screen.Tap("Omar Haddad"));
            // The picked name must then show on the details page.
            Screen.WaitFor("Omar Haddad");
            Screen.Tap("SUBMIT");

            Screen.WaitFor("Reporting manager changed");
            var body = Sent("api/RMNew");
            // The employee opened from the list and the supervisor picked in the search are both
            // posted by id.
            Assert.Contains("\"employeeId\":\"E300\"", body);
            Assert.Contains("\"supervisorId\":\"E900\"", body);
            Assert.Contains("\"effectiveDate\":\"" + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") + "\"", body);
        }

        [Fact]
        public void Reportees_lists_the_new_joinees_of_the_supervisor()
        {
            Screen.Show(new NavigationPage(new MyReporteesPage(1)));

            // The row is checked as a whole: the name, the DOJ label, the joining date and the
            // employee id, in that order.
            Assert.Contains("Mia Wong | DOJ : | 01/02/2024 | E401", Screen.WaitFor("Mia Wong"));
        }

        [Fact]
        public void Reportee_details_of_the_profile_list_the_supervisor_reportees()
        {
            // The NavigationPage is kept so that its CurrentPage shows whether a tap has opened
            // ReporteePage.
            var profile = new NavigationPage(new ITOnboardingListPage());
            Screen.Show(profile);
            // A tap opens nothing until the profile is loaded.
            Until(() => { if (!(profile.CurrentPage is ReporteePage)) { Screen.Tap("Reportee Details"); throw new InvalidOperationException("the profile is loading"); } });

            Screen.WaitFor("Tom Reed");
        }

        [Fact]
        public void Visitor_request_history_shows_a_request_with_its_details()
        {
            Screen.Show(new NavigationPage(new VMTInstructions()));
            Screen.Tap("VIEW HISTORY");
            // The history list loads asynchronously, so the tap on a request title is retried.
            Until(() => Screen.Tap("Moss Audit"));

            // The request's details must include the visitor's name.
            Assert.Contains("Kai Moss", Screen.WaitFor("Request #55"));
        }

        [Fact]
        public void Visitor_request_looks_up_the_visitor_and_posts_the_request_for_a_facility()
        {
            // This answer replaces the canned one for api/VmtRequest for this test only, since the
            // constructor resets the fixture. The employee search then finds Ravi Nair with the id
            // E77.
            api.Answer("api/VmtRequest", new { UserInformation = new { User = new[] { new { empName = "Ravi Nair", empId = "E77" } } } });
            Screen.Show(new NavigationPage(new VMTInstructions()));
            Screen.Tap("Create Request");
            Screen.Type("Enter Visitor Email Id", "");   // focused, it opens the visitor search
            Screen.Type("Enter visitor email", "sam@visitor.com");
            Until(() => Screen.Tap("Continue"));   // a new visitor
            Screen.Tap("Submit");
            Screen.WaitFor("sam@visitor.com");
            // Pickers fill from loaded lists, so each pick is retried until the option exists.
            Until(() => Screen.Pick("ID Proof", "Passport"));
            Screen.Type("Purpose of Visit", "Audit");
            Until(() => Screen.Pick("Facility", "Tower A"));
            Screen.Type("To Meet", "");   // focused, it opens the employee search
            Screen.Type("Enter Employee Name", "Ravi");
            Until(() => Screen.Tap("Ravi Nair"));
            Screen.Tap("ADD FACILITY");
            Screen.Tap("SUBMIT");

            // The expected text, including the two spaces before "created", is matched exactly.
            Screen.WaitFor("The VMT request 77  created successfully");
            var body = Sent("api/VmtRequest/AddRequest");
            // The facility id is expected as 3 for the picked Tower A, and the visitor's first
            // name in uppercase.
            Assert.Contains("\"visit_facility_id\":\"3\"", body);
            Assert.Contains("\"first_name\":\"SAM\"", body);
        }

        [Fact]
        public void Visitor_approval_shows_the_request_and_posts_the_decision()
        {
            Screen.Show(new NavigationPage(new VMTApprovalReport()));
            // The approval list loads asynchronously, so the tap on the visitor is retried.
            Until(() => Screen.Tap("Kai"));
            Screen.WaitFor("Request #55");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            var body = Sent("api/VMTApproval");
            // The request is identified by its id as a string.
            Assert.Contains("\"requestId\":\"55\"", body);
        }

        [Fact]
        public void Travel_approval_shows_the_request_and_posts_the_decision_with_the_token()
        {
            Screen.Show(new NavigationPage(new LeapOverApprovalListPage()));
            Until(() => Screen.Tap("Noor Ali"));
            Screen.WaitFor("Dubai");
            Screen.Tap("APPROVE");
            Screen.Tap("OK");

            Screen.WaitFor("Request approved");
            // The result alert needs its own OK before the body is read.
            Screen.Tap("OK");
            var body = Sent("api/LeapOver");
            // The two keys must appear next to each other and in this order, with Id as a number
            // rather than a string.
            Assert.Contains("\"Type\":\"Approve\",\"Id\":12", body);
            Assert.Contains("\"Token\":\"T-1\"", body);
        }

        [Fact]
        public void Office_access_request_posts_the_request_and_cancels_one_of_the_history()
        {
            Screen.Show(new NavigationPage(new Views.OAR.OAR()));
            // Each picker waits for its options to load, so every pick is retried.
            Until(() => Screen.Pick("Project", "Atlas"));
            Until(() => Screen.Pick("Location", "Chennai One"));
            Until(() => Screen.Pick("Select Reason", "Client visit"));
            Screen.Type("Phone Number", "9876543210");
            // The project's approvers may load again (the projects reload when the network comes
            // back), which clears the pick: pick until it stays.
            Until(() =>
            {
                Screen.Pick("Manager", "Kim Park");
                // The pause gives a reload time to clear the pick before it is checked; throwing
                // makes Until pick again.
                Thread.Sleep(300);
                if (!Screen.Text().Contains("[Manager: Kim Park]")) throw new InvalidOperationException("the project's approvers loaded again");
            });
            Screen.Tap("SUBMIT");
            Screen.Tap("I agree");
            Screen.Tap("CONFIRM");

            Screen.WaitFor("Request saved");
            var body = Sent("api/OfficeAccessRequest");
            // The ids behind the picked names are posted after the phone number, in this order.
            Assert.Contains("\"PhoneNumber\":\"9876543210\",\"Location\":\"F1\",\"ManagerId\":\"M1\",\"ProjectId\":\"P7\"", body);
            Screen.Tap("OK");
            // Once saved, the request appears in the history as Approved, and tapping it leads to
            // the cancel action.
            Until(() => Screen.Tap("Approved"));
            Screen.Tap("CANCEL REQUEST");
            Screen.Tap("YES");
            // The cancellation is a separate post, in which ReqId is a number.
            Assert.Contains("\"ReqId\":4", Sent("api/OARMyRequest"));
        }
    }
}
