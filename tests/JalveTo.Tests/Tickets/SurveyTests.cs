/*
 * Checks the retail satisfaction survey: rating every question posts the answers, a partial rating
 * is refused on the phone, and an earlier submission blocks the form. Each test first sets
 * successflag on api/Survey/GetAsync. The tests treat it as whether the employee has already
 * answered: false shows the questions and true shows the already-submitted message.
 */
using System.Linq;
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Tickets
{
    public class SurveyTests : IClassFixture<Api>
    {
        readonly Api api;

        public SurveyTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "E400";
            User.Name = "Nikhil Jain";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Retail_satisfaction_survey_is_rated_and_posted()
        {
            // successflag false: no earlier submission, so the questions are shown.
            api.Answer("api/Survey/GetAsync", new { successflag = false });
            api.Answer("api/Survey/PostAnswers", new { successflag = true });
            // The survey list is reached from the home tile.
            TicketingTests.OpenTile(api, "SURVEY");
            Assert.Contains("SUPERVISOR OVERALL FEEDBACK", Screen.WaitFor("NEW JOINEE WEEKLY STATUS"));

            Screen.Tap("RETAIL");
            Screen.WaitFor("How quickly did the Retail Practice respond");
            // Twenty-five taps on the empty star give five questions five stars each, so every
            // rating below is expected to be "5".
            for (int star = 0; star < 25; star++)
                Screen.Tap("\u2606");              // five stars for each of the five questions
            Screen.Type("Your Comments", "Quick and clear");
            Screen.Tap("Submit");
            // YES confirms the submit dialog; the answers are posted only then.
            Screen.Tap("YES");

            Screen.WaitFor("Your feedback has been submitted");
            var survey = Sent.Body(api.Posted("api/Survey/PostAnswers"));
            Assert.Equal("E400", (string)survey["empId"]);
            Assert.Equal("Nikhil Jain", (string)survey["empName"]);
            // The domain is sent in lower case, even though the button reads RETAIL.
            Assert.Equal("retail", (string)survey["domain"]);
            // QandAList holds the five ratings in question order, followed by the comment as its
            // last entry.
            Assert.Equal(new[] { "5", "5", "5", "5", "5", "Quick and clear" }, survey["QandAList"].Select(q => (string)q["quest_ans"]));
        }

        [Fact]
        public void Retail_satisfaction_survey_needs_every_rating()
        {
            api.Answer("api/Survey/GetAsync", new { successflag = false });
            Screen.Show(new NavigationPage(new SatisfactionSurveyView("E400")));
            Screen.WaitFor("How quickly did the Retail Practice respond");
            // Four taps leave at least one question unrated.
            for (int star = 0; star < 4; star++)
                Screen.Tap("\u2606");

            Screen.Tap("Submit");

            Screen.WaitFor("All the ratings in this survey is mandatory");
            Screen.Tap("OK");
            // Nothing reaches PostAnswers when a rating is missing.
            Assert.Empty(api.Received("api/Survey/PostAnswers"));
        }

        [Fact]
        public void Retail_satisfaction_survey_is_taken_once()
        {
            // successflag true marks the survey as already taken.
            api.Answer("api/Survey/GetAsync", new { successflag = true });

            Screen.Show(new NavigationPage(new SatisfactionSurveyView("E400")));

            // The questions must not appear alongside the refusal.
            Assert.DoesNotContain("How quickly", Screen.WaitFor("You have already submitted this survey"));
        }
    }
}
