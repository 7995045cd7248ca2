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
    /// What the expense tests share: the API stand-in answering from Expense/Data for the signed-in
    /// employee 1001, no saved templates, and the ways a person goes through the expense pages.
    /// </summary>
    public abstract class ExpenseTests : IClassFixture<Api>
    {
        protected ExpenseTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Expense/Data");
            HostPlatform.CreateApp();
            Config.UserId = "1001";
            Models.EmpProfile.MyProfile.type = "Employee";
            Models.EmpProfile.MyProfile.hiredDate = null;
            new Repository.ExpenseProfileRepo().SaveExpenseProfiles(new List<ExpenseProfile>());
        }

        protected readonly Api api;

        // A field of the expense forms, chosen as a person does: from the lookup page the field
        // opens when it is focused, or from its list.
        protected static void Choose(string field, string item)
        {
            Screen.Type(field, "");
            Self.Eventually.Do(() => { if (Top is LookupPage) Screen.Tap(item); else Screen.Pick(field, item); });
            WaitFor(Top is FileExpensePage ? "Add Expense" : "Exchange Amount");
        }

        // A body as the app posts it through Tasks.Common.Serialise, the form the API reads:
        // {"Data": the JSON in base64, reversed, followed by "UTEsI" and the user id}.
        protected static JObject Sent(string body)
        {
            var data = (string)JObject.Parse(body)["Data"];
            data = new string(data.Substring(0, data.LastIndexOf("UTEsI")).Reverse().ToArray());
            return JObject.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(data)));
        }

        protected static Page Top => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        // The pages load on the API's thread, as there is no main thread in a test; a list that
        // changes while the screen is drawn is drawn again.
        protected static void Show(Page page)
        {
            try { Screen.Show(page); }
            catch (System.ArgumentOutOfRangeException) { }
        }

        protected internal static string WaitFor(string text)
        {
            for (int i = 0; ; i++)
                try { return Screen.WaitFor(text); }
                catch (System.ArgumentOutOfRangeException) when (i < 20) { System.Threading.Thread.Sleep(100); }
        }
    }
}
