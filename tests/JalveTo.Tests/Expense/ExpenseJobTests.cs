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
    public class ExpenseJobTests : IClassFixture<Api>
    {
        public ExpenseJobTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Expense/Data");
            HostPlatform.CreateApp();
            Config.UserId = "1001";
            Models.EmpProfile.MyProfile.type = "Employee";
            Models.EmpProfile.MyProfile.hiredDate = null;
        }

        readonly Api api;

        static IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

        static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        }


        // A field of the expense forms, chosen as a person does: from the lookup page the field
        // opens, or from its list.
        static void Choose(string field, string item)
        {
            var grid = Tree(Top).OfType<Views.Controls.PickerFieldValueGrid>().First(g => g.Title.Contains(field));
            if (grid.IsSearchEnabled)
            {
                Tap(grid.Children.OfType<Image>().First());
                for (int i = 0; i < 50 && !(Top is LookupPage); i++)
                    System.Threading.Thread.Sleep(100);
                Screen.Tap(item);
            }
            else
            {
                var picker = Tree(grid).OfType<Picker>().First();
                for (int i = 0; i < 50 && !picker.Items.Any(x => x.Contains(item)); i++)
                    System.Threading.Thread.Sleep(100);
                picker.SelectedItem = picker.Items.First(x => x.Contains(item));
            }
            Screen.WaitFor(Top is FileExpensePage ? "Add Expense" : "Exchange Amount");
        }

        static Page Top => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        [Fact]
        public void MyExpenses()
        {
            Screen.Show(new NavigationPage(new ExpenseListPage()));
            Screen.WaitFor("Team offsite");
            ((IButtonController)Tree(Top).OfType<ImageButton>().ElementAt(2)).SendClicked();   // the filter icon, after back and refresh
            Screen.WaitFor("Approvals in Process");
            Screen.Tap("Paid");
            Screen.Tap("Done");
            var list = Screen.WaitFor("Conference");
            Assert.DoesNotContain("Team offsite", list);
            Screen.Tap("Conference");
            var details = Screen.WaitFor("History Details");
            Assert.Contains("0000102", details);
            Assert.Contains("Bangalore", details);
        }
        [Fact]
        public void FileAnExpense()
        {
            System.Environment.SetEnvironmentVariable("FILE_PICKER_FILE", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Expense/Data/receipt.jpg"));
            Screen.Show(new NavigationPage(new ExpenseListPage()));
            Screen.WaitFor("Team offsite");
            Tap(Tree(Top).OfType<Image>().First(i => i.GestureRecognizers.Count > 0));   // the add icon
            Screen.WaitFor("Add Expense");
            Choose("Business Purpose", "Client Visit");
            Screen.Type("Description", "Pune client trip");
            Choose("Default Location", "Bangalore");
            Choose("Project", "P100");
            Choose("Approver", "Asha Rao");
            Screen.Tap("Add Expense");
            Screen.Tap("Pick From File");
            Screen.WaitFor("City Cabs");   // read from the receipt by the scan service
            Choose("Payment", "Cash");
            Choose("Invoice To Client", "Billable");
            Screen.WaitFor("INR 2040");   // 25.5 USD at 80
            Screen.Tap("Save");
            Screen.WaitFor("Total Amount : INR 2040");
            Screen.Tap("Submit");
            Screen.Tap("OK");   // the notice about the receipts
            Screen.Tap("Agree");
            Screen.WaitFor("submitted successfully");
            Screen.Tap("OK");

            var sheet = JObject.Parse(api.Posted("api/CreateExpense"));
            Assert.Equal(("NEXT", "CLV", "BLR", "P100", "2002"), ((string)sheet["SheetId"], (string)sheet["BusPurpose"], (string)sheet["TxnLoc"], (string)sheet["ProjId"], (string)sheet["AprvrID"]));
            var line = sheet["ExpenseLine"].Single();
            Assert.Equal(("TAXI", "03/05/2024", "25.5", "USD", "CASH", "BIL"), ((string)line["expType"], (string)line["TransDt"], (string)line["TransAmt"], (string)line["CurCd"], (string)line["ExpMthd"], (string)line["Billability"]));
            Assert.Single(sheet["ExFileNames"]);
            Assert.Equal("0000123", (string)JObject.Parse(api.Posted("api/SubmitExpense"))["SubmitReq"]["KEY1"]);
            Screen.WaitFor("Please rate your experience!");
        }
    }
}
