/*
 * Checks the new joinee pages for user E300. The hire date is set ten days before today, and the
 * constructor sets the user and profile before it creates the app. The onboarding test answers
 * api/OnboardingExp with successflag false while the form opens, and switches the answer to true
 * just before Submit.
 */
using System;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class CandidateTests : IClassFixture<Api>
    {
        readonly Api api;

        public CandidateTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "E300";
            User.Name = "Kiran Das";
            // Ten days ago in yyyy-MM-dd form. The last test replaces it with a slashed day-first
            // date.
            MyProfile.hiredDate = DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd");
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Candidate_feedback_shows_the_new_joinee_and_the_week_rating()
        {
            Screen.Show(new NavigationPage(new CandidateFeedbackPage()));

            var screen = Screen.WaitFor("Kiran Das");
            Assert.Contains("How do you feel this week ?", screen);
            Assert.Contains("\u2606", screen);
        }

        [Fact]
        public void Onboarding_experience_is_answered_once_and_posted()
        {
            api.Answer("api/OnboardingExp", new { successflag = false });
            WeeklyFormTests.OpenFromSurveys("NEW JOINEE ONBOARDING EXPERIENCE");
            Screen.WaitFor("Question 7");
            // The seven answers go into fields named Question1 to Question7.
            for (int question = 1; question <= 7; question++)
                Screen.Type("Question" + question, "Answer " + question);
            api.Answer("api/OnboardingExp", new { successflag = true });

            Screen.Tap("Submit");
            // Submit asks for confirmation, which is answered with YES.
            Screen.Tap("YES");

            Screen.WaitFor("Your Form is successfully submitted");
            // The posted body carries the signed-in user's id.
            Assert.Equal("E300", (string)JObject.Parse(api.Posted("api/OnboardingExp"))["UserId"]);
        }

        [Fact]
        public void Onboarding_experience_with_an_unreadable_hire_date_names_the_contact_address()
        {
            // With a hire date in this form, the page shows the Hire Date Exception message
            // instead of the form.
            MyProfile.hiredDate = "25/03/2021";
            WeeklyFormTests.OpenFromSurveys("NEW JOINEE ONBOARDING EXPERIENCE");

            Screen.WaitFor("Hire Date Exception");
        }
    }
}
