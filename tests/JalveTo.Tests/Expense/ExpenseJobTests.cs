/*
 * Runs whole expense tasks through the real pages: listing and filtering one's reports, filing and
 * submitting a report with a receipt from a file, and approving expense reports, cash advances and
 * invoices. Each test shows a page inside a NavigationPage, drives it with Screen taps and typing,
 * and waits for text to appear. It then checks what the Api fixture recorded as posted. Approval
 * bodies are decoded through Sent, while the created sheet is read as plain JSON. The base class
 * resets the fixture and the signed-in user before every test.
 */
using System.Collections.Generic;
using System.Linq;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.ExpenseArea
{
    /// <summary>
    /// The jobs of the expense area, each driven through its pages as the app joins them, with the
    /// API stand-in answering from Expense/Data.
    /// </summary>
    public class ExpenseJobTests : ExpenseTests
    {
        public ExpenseJobTests(Api api) : base(api)
        {
        }

        [Fact]
        public void MyExpenses()
        {
            Show(new NavigationPage(new ExpenseListPage()));
            WaitFor("Team offsite");
            // The filter keeps only paid reports, which drops Team offsite and leaves Conference
            // to open.
            Screen.Tap("filter_icon.png");
            WaitFor("Approvals in Process");
            Screen.Tap("Paid");
            Screen.Tap("Done");
            var list = WaitFor("Conference");
            Assert.DoesNotContain("Team offsite", list);
            Screen.Tap("Conference");
            var details = WaitFor("History Details");
            Assert.Contains("0000102", details);
            Assert.Contains("Bangalore", details);
        }
        [Fact]
        public void FileAnExpense()
        {
            // Points the file picker used by Pick From File at the receipt image copied with the
            // test output.
            System.Environment.SetEnvironmentVariable("FILE_PICKER_FILE", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Expense/Data/receipt.jpg"));
            Show(new NavigationPage(new ExpenseListPage()));
            WaitFor("Team offsite");
            Screen.Tap("more_icon.png");   // the add icon
            WaitFor("Add Expense");
            Choose("Business Purpose", "Client Visit");
            Screen.Type("Description", "Pune client trip");
            Choose("Default Location", "Bangalore");
            Choose("Project", "P100");
            Choose("Approver", "Asha Rao");
            Screen.Tap("Add Expense");
            Screen.Tap("Pick From File");
            WaitFor("City Cabs");   // read from the receipt by the scan service
            Choose("Payment", "Cash");
            Choose("Invoice To Client", "Billable");
            WaitFor("INR 2040");   // 25.5 USD at 80
            Screen.Tap("Save");
            WaitFor("Total Amount : INR 2040");
            Screen.Tap("Submit");
            Screen.Tap("OK");   // the notice about the receipts
            Screen.Tap("Agree");
            WaitFor("submitted successfully");
            Screen.Tap("OK");

            // The sheet carries the codes of the choices made on screen (purpose, location,
            // project and approver), not their display names.
            var sheet = JObject.Parse(api.Posted("api/CreateExpense"));
            Assert.Equal(("NEXT", "CLV", "BLR", "P100", "2002"), ((string)sheet["SheetId"], (string)sheet["BusPurpose"], (string)sheet["TxnLoc"], (string)sheet["ProjId"], (string)sheet["AprvrID"]));
            var line = sheet["ExpenseLine"].Single();
            // The line keeps the amount and currency from the receipt, while the screen showed the
            // converted INR total.
            Assert.Equal(("TAXI", "03/05/2024", "25.5", "USD", "CASH", "BIL"), ((string)line["expType"], (string)line["TransDt"], (string)line["TransAmt"], (string)line["CurCd"], (string)line["ExpMthd"], (string)line["Billability"]));
            Assert.Single(sheet["ExFileNames"]);
            // The submit names the sheet in SubmitReq.KEY1; the same id is sent again with the
            // rating below.
            Assert.Equal("0000123", (string)JObject.Parse(api.Posted("api/SubmitExpense"))["SubmitReq"]["KEY1"]);
            WaitFor("Please rate your experience!");

            Screen.Tap("liked_icon.png");   // like
            Screen.Tap("OK");
            WaitFor("Rating submitted successfully");
            var rating = Sent(api.Posted("api/ExpenseFeedback"));
            Assert.Equal(("0000123", "YES"), ((string)rating["ExpenseID"], (string)rating["Liked"]));
            Screen.Tap("OK");
            // Saving the report as a template makes it appear under the add icon, and picking it
            // fills the form with the saved business purpose.
            WaitFor("Do you want to save it as a template?");
            Screen.Tap("Yes");
            WaitFor("Name your template");
            Screen.Type("Name can not be empty", "Pune trips");
            Screen.Tap("Done");
            Screen.Tap("more_icon.png");
            WaitFor("Select a template");
            Screen.Tap("Pune trips");   // the row, not its delete button
            WaitFor("[*Business Purpose: Client Visit]");
        }
        [Fact]
        public void ExpenseApprovals()
        {
            Show(new NavigationPage(new ExpenseReportsPage()));
            Assert.Contains("0000555", WaitFor("Ravi Kumar"));
            Screen.Tap("Ravi Kumar");
            Assert.DoesNotContain("(check_image.png)", WaitFor("Hotel"));   // no line shows ticked yet
            Screen.Tap("Taxi");        // checks the line; the hotel line stays unchecked
            Assert.Contains("(un_check_image.png) | P100\nHotel", WaitFor("(check_image.png) | P100\nTaxi"));
            Screen.Tap("Approve");
            Screen.Tap("OK");
            WaitFor("Ravi Kumar's Claim for 2500 is approved");

            // The header carries REV and Review as its action, while each line's own code decides
            // what happens to that line.
            var ea = Sent(api.Posted("api/APPROVE"))["EA"];
            Assert.Equal(("0000555", "1001", "REV", "Review"), ((string)ea["SheetId"], (string)ea["ApprId"], (string)ea["actionname"], (string)ea["appclassmethod"]));
            Assert.Equal(new[] { "1:APR", "2:DNY" }, ea["Lines"]["LineItem"].Select(l => $"{l["Line_NBR"]}:{l["actionnamea"]}"));
        }

        [Fact]
        public void CashAdvanceApprovals()
        {
            Show(new NavigationPage(new CashAdvanceReportPage()));
            Assert.Contains("CA0042", WaitFor("Meera Nair"));
            Screen.Tap("Meera Nair");
            var details = WaitFor("tickets.pdf");
            Assert.Contains("P300", details);
            Screen.Type("your comments", "Approved for the Pune visit");
            Screen.Tap("Approve");
            Screen.Tap("OK");
            WaitFor("Meera Nair's Claim for 15000 is approved");

            // The comment typed before approving travels in the posted CA body.
            var ca = Sent(api.Posted("api/CashAdvance"))["CA"];
            Assert.Equal(("CA0042", "REV", "APR", "Review", "Approved for the Pune visit"), ((string)ca["advid"], (string)ca["actionname"], (string)ca["actionnamea"], (string)ca["appclassmethod"], (string)ca["comments"]));
        }

        [Fact]
        public void ESettlementApprovals()
        {
            Show(new NavigationPage(new ESettlementReportPage()));
            Assert.Contains("V0077", WaitFor("Acme Supplies"));
            Screen.Tap("Acme Supplies");
            WaitFor("Printer paper");
            api.Answer("api/attachment", new { Attachment = new { FileType = "pdf" } });   // the file comes without its data
            Screen.Tap("view");   // bill.pdf
            // The error alert must appear with no busy indicator left on screen.
            Assert.DoesNotContain("(busy)", WaitFor("ALERT Error: Unable to open the file"));
            Screen.Tap("Ok");
            Screen.Tap("Distribution Details...");
            var line = WaitFor("Distribution Items");
            // The distribution page shows the line's position, 1 of 2, and its amount in INR.
            Assert.Contains("1/2", line);
            Assert.Contains("INR 480", line);
            Assert.DoesNotContain("Network Unavailable", line);   // online
            Screen.Back();
            Screen.Tap("APPROVE");
            Screen.Tap("OK");
            WaitFor("Acme Supplies's Claim for 1180INR is approved");

            var approval = Sent(api.Posted("api/ESettlement"))["eSIApprOrRej"];
            // ApproveType A marks the approval; the rejection in ExpenseRuleTests expects R.
            Assert.Equal(("V0077", "IND01", "A", "1001"), ((string)approval["VoucherId"], (string)approval["BusinessUnit"], (string)approval["ApproveType"], (string)approval["OPREmpId"]));
        }
    }
}
