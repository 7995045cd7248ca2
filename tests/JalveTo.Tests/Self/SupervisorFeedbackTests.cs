/*
 * Checks the supervisor overall feedback form a hiring manager fills in for a reportee: rating all
 * items and posting, and the alert that names an item left unrated. Each test runs as E001 on a
 * fresh app, with the reportee list and the submit result answered in the test itself.
 */
using JalveTo.Host;
using JalveTo.Models;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class SupervisorFeedbackTests : IClassFixture<Api>
    {
        readonly Api api;

        public SupervisorFeedbackTests(Api api)
        {
            this.api = api;
            api.Clear();
            Config.UserId = User.Id = "E001";
            User.Name = "Ravi Kumar";
            HostPlatform.CreateApp();
        }

        /// <summary>
        /// Reaches the form for the one answered reportee through the surveys helper; waiting for
        /// Org Values ensures the rating items are on screen before any tap.
        /// </summary>
        void OpenJobEffectiveness()
        {
            api.Answer("api/ReporteeList", new { SupervisorReporteesList = new { SupervisorReportee = new[] { new { EMP_ID = "E300", EMP_FIRST_NAME = "Kiran", EMP_LAST_NAME = "Das" } } } });
            WeeklyFormTests.OpenFromSurveys("SUPERVISOR OVERALL FEEDBACK");
            Screen.WaitFor("Kiran Das");
            Screen.Tap("Kiran Das");
            Screen.WaitFor("Org Values");
        }

        [Fact]
        public void Hiring_manager_job_effectiveness_is_rated_and_posted()
        {
            api.Answer("api/FdBkFormSupOverallFB", new { successflag = false });
            OpenJobEffectiveness();
            for (int star = 0; star < 21; star++)
                Screen.Tap("\u2606");
            Screen.Type("editorRemarks", "Settled in well");
            // The submit endpoint answers failure up to this point and success from here on, so
            // the success message can only follow this submit.
            api.Answer("api/FdBkFormSupOverallFB", new { successflag = true });

            Screen.Tap("Submit");
            Screen.Tap("YES");

            Screen.WaitFor("Form submitted successfully");
            Assert.Equal("E001", (string)JObject.Parse(api.Posted("api/FdBkFormSupOverallFB"))["UserId"]);
        }

        [Fact]
        public void Hiring_manager_job_effectiveness_asks_for_each_rating_in_turn()
        {
            api.Answer("api/FdBkFormSupOverallFB", new { successflag = false });
            OpenJobEffectiveness();
            // Five taps leave Technical unrated, and the alert is expected to name it.
            for (int star = 0; star < 5; star++)
                Screen.Tap("\u2606");

            Screen.Tap("Submit");

            Screen.WaitFor("Please give rating for Technical");
            Screen.Tap("OK");
        }
    }
}
