/*
 * UI tests cover the Power BI reports menu. The constructor clears answers, signs in as a
 * non-Google user, pops any modal pages the new app opened, shows the REPORTS menu and waits for
 * its groups, so each test starts from the filled menu. Each test then opens a dashboard or a
 * report in a web page, marks a favourite or sends feedback, and checks the embed call or the
 * posted body.
 */
using System.Linq;
using JalveTo.Host;
using JalveTo.Models.PowerBi;
using JalveTo.Views.PowerBi;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    /// <summary>The REPORT / BASE CAMP tile: reports and dashboards, and feedback on them.</summary>
    public class ReportTests : IClassFixture<Api>
    {
        readonly Api api;

        public ReportTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Web/Data");
            Models.Config.UserId = Models.User.Id = "E300";
            App.isGoogleLogin = false;   // signed in with the company's account, whose token Power BI takes
            var app = HostPlatform.CreateApp();
            // This pops at most five modal pages, waiting up to 5000 ms for each. The ?. ends the
            // loop when there is no MainPage, because a null count is not greater than zero.
            for (int i = 0; i < 5 && app.MainPage?.Navigation.ModalStack.Count > 0; i++)
                app.MainPage.Navigation.PopModalAsync(false).Wait(5000);
            Screen.Show(new NavigationPage(new PowerBiMenuPage("REPORTS")));
            // The list may change while the screen reads it (its groups are filled from the answer).
            ExpenseArea.ExpenseTests.WaitFor("People");
        }

        [Fact]
        public void Reports_open_a_dashboard_with_its_tiles()
        {
            Screen.Tap("Sales");
            Screen.WaitFor("Quarterly review");

            Screen.Tap("Monthly sales");

            var screen = Screen.WaitFor("embedTile(");
            // Carriage returns are removed, so the tile list matches whichever line ending the
            // screen text uses.
            Assert.Contains("- Orders\n- Revenue", screen.Replace("\r", ""));
            Assert.Contains("[Select Report: Orders]", screen);
            // The web view loads index.html from the data folder. The trailing slash makes the Uri
            // a folder, so its AbsoluteUri ends in a slash.
            Assert.Contains("(web) " + new System.Uri(HostPlatform.DataFolder + "/").AbsoluteUri + "index.html", screen);
            // The first argument may be any non-empty text, but the tile and dashboard ids must be
            // t1 and d1.
            Assert.Matches("embedTile\\(\".+\",\"t1\",\"d1\"\\)", screen);
        }

        [Fact]
        public void Reports_open_a_report_in_its_mobile_layout()
        {
            Screen.Tap("People");
            Screen.WaitFor("Head count");

            Screen.Tap("Head count");

            var screen = Screen.WaitFor("embedReport(");
            Assert.Contains("(web) " + new System.Uri(HostPlatform.DataFolder + "/").AbsoluteUri + "index.html", screen);
            Assert.Matches("embedReport\\(\".+\",\"r2\"\\)", screen);
        }

        [Fact]
        public void The_favourite_switch_lists_only_the_groups_that_hold_a_favourite()
        {
            Screen.Tap("REPORTS");
            Screen.Tap("Sales");

            var screen = Screen.WaitFor("Quarterly review");
            // After REPORTS is tapped, the Sales group still lists a report, while the People
            // group and the Monthly sales report are gone from the screen text.
            Assert.DoesNotContain("People", screen);
            Assert.DoesNotContain("Monthly sales", screen);
        }

        [Fact]
        public void A_report_is_marked_favourite()
        {
            api.Answer("api/PowerBiFavoriate", new FavReturnModel { successResponse = new SuccessResponse { message = "Saved" } });
            Screen.Tap("Sales");
            Screen.WaitFor("Monthly sales");
            // The view model behind the menu is read so the report's IsFavorate flag can be
            // watched after the tap.
            var menu = (PowerBiMenuViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;
            var report = menu.PowerBiCollection.SelectMany(g => g).First(r => r.Title == "Monthly sales");

            Screen.Tap("(#616161)");   // its star, in the colour of one not yet a favourite

            // categoryDetailsId 7 and isFavourite Y identify the report and its new state in the
            // expected body.
            var favourite = new PowerBiFavoriateModel { userFavourites = new UserFavourites { empId = Models.User.ADuserId, categoryDetailsId = "7", isFavourite = "Y" } };
            Assert.Equal(Shell.ShellTests.Sent(favourite), api.Posted("api/PowerBiFavoriate"));
            // This polls up to 50 times at 100 ms, about five seconds, because the flag may change
            // after the post is recorded.
            for (int i = 0; i < 50 && !report.IsFavorate; i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(report.IsFavorate);
        }

        [Fact]
        public void Report_feedback_posts_a_suggestion_for_a_new_report()
        {
            api.Answer("api/PowerBiFeedback", new FavReturnModel { successResponse = new SuccessResponse { description = "Thanks for the suggestion" } });
            Screen.Tap("feedback.png");
            Screen.WaitFor("FEEDBACK");

            Screen.Type("Suggest a report", "Attrition by month");
            Screen.Tap("Submit");

            Screen.WaitFor("Thanks for the suggestion");
            // The feedback must carry page type REPS and the user's id.
            var feedback = new FeedbackModel { userComments = new UserComments { empId = "E300", pageType = "REPS", comments = "Attrition by month" } };
            Assert.Equal(Shell.ShellTests.Sent(feedback), api.Posted("api/PowerBiFeedback"));
        }

        [Fact]
        public void Feedback_on_a_report_asks_for_the_report_then_a_rating()
        {
            Screen.Tap("feedback.png");
            Screen.WaitFor("FEEDBACK");
            Screen.Tap("ExistingReport");
            Screen.WaitFor("Head count");

            Screen.Tap("Submit");
            Screen.WaitFor("Please select a report");
            Screen.Tap("Head count");
            Screen.Tap("Submit");

            Screen.WaitFor("Please provide a rating for the Head count");
            // Neither Submit posts anything: the first needs a report to be chosen, and the second
            // needs a rating.
            Assert.Empty(api.Received("api/PowerBiFeedback"));
            Screen.Tap("Close");
        }
    }
}
