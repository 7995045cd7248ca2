/*
 * Checks the rules beneath the expense tasks, some through pages and some by calling view models,
 * request builders and the lookup repository directly. The rules cover required fields, reopening
 * and resaving a pending sheet, line numbers and date order in a create request, an error text in
 * a submit answer, which lookups are offered, and the action codes approvals send. Page tests
 * share the Api fixture reset by the base class, and the direct tests build their input objects in
 * place.
 */
using System.Collections.Generic;
using System.Linq;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Repository;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.ExpenseArea
{
    /// <summary>
    /// The rules the expense jobs rest on: required fields, dates and line numbers of a report,
    /// the lookups offered, and the action codes of the approvals.
    /// </summary>
    public class ExpenseRuleTests : ExpenseTests
    {
        public ExpenseRuleTests(Api api) : base(api)
        {
        }

        [Fact]
        public void AnExpenseLineNeedsTheReportsRequiredFields()
        {
            // Tapping Add Expense on an empty report first runs the required-field check.
            Show(new NavigationPage(new FileExpensePage(null)));
            Screen.Tap("Add Expense");
            WaitFor("ALERT Required Validation Failed: Please fill all required fields");
            Screen.Tap("Ok");
            var fields = Screen.Text();
            // Split gives one more piece than there are markers, so a length of 6 means five
            // required fields. Reference shows as optional and no Scan control appears.
            Assert.Equal(5, fields.Split("[Can not be empty: ]").Length - 1);   // every required field
            Assert.Contains("[Reference: ]", fields);
            Assert.DoesNotContain("Scan", fields);
        }

        [Fact]
        public void APendingReportOpensForEditingAndIsSavedUnderItsSheet()
        {
            Show(new NavigationPage(new ExpenseListPage()));
            WaitFor("Team offsite");
            var lookups = LookupsRepo.GetLookupRepo();
            // Waits until the lookups have loaded at least once and no load is running, so the
            // sheet opens with its lookups in place.
            while (!lookups.IsOnceInitialized || lookups.IsInitializingLookups)
                System.Threading.Thread.Sleep(100);
            Screen.Tap("Client visit");
            WaitFor("Total Amount : INR 1200");
            api.Answer("api/attachment", new { Attachment = new { FileType = "pdf" } });   // the file comes without its data
            // The attachment answer has no data, so opening the line's file ends in the error
            // alert; backing out leaves the sheet ready to save.
            Screen.Tap("01/03/2024");
            Screen.Tap("view");   // the sheet's cab.pdf
            Assert.DoesNotContain("(busy)", WaitFor("ALERT Error: Unable to open the file"));
            Screen.Tap("Ok");
            Screen.Back();
            Screen.Tap("Save");
            WaitFor("Expense Saved Successfully");
            Screen.Tap("OK");

            var sheet = JObject.Parse(api.Posted("api/CreateExpense"));
            var line = sheet["ExpenseLine"].Single();
            // Sheet and line both carry the approver code 2002, the part of the approver text
            // before the comma.
            Assert.Equal(("0000101", "CLV", "2002"), ((string)sheet["SheetId"], (string)sheet["BusPurpose"], (string)sheet["AprvrID"]));
            Assert.Equal(("1", "TAXI", "03/01/2024", "2002"), ((string)line["lineNo"], (string)line["expType"], (string)line["TransDt"], (string)line["AprvrID"]));
        }

        [Fact]
        public void ANewLineIsNumberedAfterTheSavedOnesAndItsDateSentMonthFirst()
        {
            // Lines numbered 7, unnumbered and 3 come out as 3, 7, 8: sorted by number, with the
            // unnumbered line taking 8 from App.Line. Each date has its day and month swapped.
            App.Line = 8;
            var expense = new ExpenseTicket { GeneralInfo = new GeneralExpenseInfo { ApproverID = "2002, Asha Rao" } };
            expense.ExpenseDetails.Add(new ExpenseDetails { Date = "25/12/2023", Explinenumber = 7, ExpenseApproverID = "2002, Asha Rao" });
            expense.ExpenseDetails.Add(new ExpenseDetails { Date = "01/02/2024", ExpenseApproverID = "2002, Asha Rao" });
            expense.ExpenseDetails.Add(new ExpenseDetails { Date = "02/02/2024", Explinenumber = 3, ExpenseApproverID = "2002, Asha Rao" });

            var lines = new CreateExpenseRequestFromExpense(expense).ExpenseLine.Select(l => l.lineNo + " " + l.TransDt);

            Assert.Equal(new[] { "3 02/02/2024", "7 12/25/2023", "8 02/01/2024" }, lines);
        }

        [Fact]
        public void ASubmissionTheServerAnswersWithAnErrorFails()
        {
            // The answer's SubmitExpense text starts with "Error:", so the submit returns false
            // even though the request is still posted.
            api.Answer("api/SubmitExpense", "{\"response\":{\"SubmitExpense\":\"Error: the approver is inactive\"}}");
            var expense = new ExpenseTicket { GeneralInfo = new GeneralExpenseInfo { ApproverID = "2002, Asha Rao" } };

            Assert.False(new Services.ExpenseService().SubmitExpenseAsync(expense).Result);
            Assert.Equal("0000123", (string)JObject.Parse(api.Posted("api/SubmitExpense"))["SubmitReq"]["KEY1"]);
        }

        [Fact]
        public void TheLookupsLeaveOutUnsupportedTypesAndInactiveApprovers()
        {
            var lookups = LookupsRepo.GetLookupRepo();
            while (lookups.IsInitializingLookups)   // one fetch may have begun before this test's data
                System.Threading.Thread.Sleep(100);
            // A fresh fetch after any earlier one makes the lists reflect this test's data.
            lookups.FetchLookupData().Wait();
            lookups.GetApproverIDs("P100").Wait();

            // Only the supported expense type and the active approver remain; the project keeps
            // its status inside its text.
            Assert.Equal(new[] { "Taxi" }, lookups.ExpenseTypes);
            Assert.Equal(new[] { "2002, Asha Rao" }, lookups.ApproverIDs);
            Assert.Equal(new[] { "P100, Payments, Active" }, lookups.Projects);
        }

        [Theory]
        [InlineData("DNY", "DNY", "Deny")]
        [InlineData("SBR", "SBR", "SendBackForRevisionAll")]
        public void ARejectedOrPushedBackClaimActsOnEveryLineOfTheApprover(string action, string actionName, string method)
        {
            var claim = new ExpenseReportDetailViewModel
            {
                Action = action,
                Expense = new PSExpenseSheetHdrData
                {
                    ExpenseLines = new ExpenseLines
                    {
                        PSExpenseLines = new List<PSExpenseLines>
                        {
                            new PSExpenseLines { LINE_NBR = 1, APPROVER_ID = "1001", IsChecked = true },
                            new PSExpenseLines { LINE_NBR = 2, APPROVER_ID = "1001" },
                            new PSExpenseLines { LINE_NBR = 3, APPROVER_ID = "9999" }
                        }
                    }
                }
            }.GetExpenseApproval().EA;

            Assert.Equal((actionName, method), (claim.actionname, claim.appclassmethod));
            Assert.Equal(new[] { "1 " + action, "2 " + action }, claim.Lines.LineItem.Select(l => l.Line_NBR + " " + l.actionnamea));
        }

        [Fact]
        public void AnInvoiceIsRejectedOnlyWithAComment()
        {
            Show(new NavigationPage(new ESettlementDetailPage(new PendingInvoices { VOUCHER_ID = "V0077", BUSINESS_UNIT = "IND01" })));
            WaitFor("Printer paper");
            Screen.Tap("REJECT");
            WaitFor("ALERT Error: Please leave a comment before you reject");
            Screen.Tap("OK");
            // Skip(1) passes over the request that loaded the invoice, so any further request
            // would have been a rejection sent without a comment.
            Assert.Empty(api.Received("api/ESettlement").Skip(1));   // only the load of the invoice

            Screen.Type("Your Comments", "Wrong cost centre");
            Screen.Tap("REJECT");
            Screen.Tap("OK");
            WaitFor("Acme Supplies's Claim for 1180INR is rejected");
            var rejection = Sent(api.Posted("api/ESettlement"))["eSIApprOrRej"];
            Assert.Equal(("R", "Wrong cost centre"), ((string)rejection["ApproveType"], (string)rejection["Comments"]));
        }

        [Theory]
        [InlineData("SUB", "APR", "REV", "Review")]
        [InlineData("PAR", "APR", "APR", "Approve")]
        [InlineData("PAR", "SBR", "SBR", "SendBackForRevisionAll")]
        public void ACashAdvanceActionDependsOnTheAdvancesStatus(string status, string action, string actionName, string method)
        {
            var ca = new CashAdvanceDetailViewModel { Action = action, CashAdvance = new CashAdvance_SelectOutput { ADVANCE_STATUS = status } }
                .GetCashAdvanceApproval().CA;

            // With status SUB an APR action is sent as REV and Review. With PAR the action code
            // itself becomes actionname, with Approve or SendBackForRevisionAll as the method.
            Assert.Equal((actionName, action, method), (ca.actionname, ca.actionnamea, ca.appclassmethod));
        }
    }
}
