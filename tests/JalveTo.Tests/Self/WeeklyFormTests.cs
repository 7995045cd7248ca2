/*
 * Tests the new joinee's weekly status form and the supervisor's weekly assessment, both opened
 * from the survey list page. Each test signs in E300 with a hire date two weeks before this week's
 * Monday and answers the week list with three weeks. Tests then fill the form's fields and stars,
 * and check either the posted body or that nothing was posted. The supervisor path adds a reportee
 * answer before opening its entry.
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
    /// <summary>
    /// The new joinee's weekly status and the supervisor's weekly assessment of a new joinee. Both
    /// list the joinee's weeks, this one and last one open ("Active").
    /// </summary>
    public class WeeklyFormTests : IClassFixture<Api>
    {
        readonly Api api;
        /// <summary>
        /// This week's Monday: on a Wednesday (DayOfWeek 3) it is today minus 2 days; on a Sunday
        /// (0) it is today plus 1 day.
        /// </summary>
        static readonly DateTime Monday = DateTime.Today.AddDays(1 - (int)DateTime.Today.DayOfWeek);
        /// <summary>
        /// Two weeks before Monday, so the weeks built in the constructor start at Joined, Monday -
        /// 7 and Monday, one week apart.
        /// </summary>
        static readonly DateTime Joined = Monday.AddDays(-14);

        public WeeklyFormTests(Api api)
        {
            this.api = api;
            // The fixture's answer folder is shared by every test of the class, so it is emptied
            // before this test's answers are written.
            api.Clear();
            Config.UserId = User.Id = "E300";
            User.Name = "Kiran Das";
            MyProfile.hiredDate = Joined.ToString("yyyy-MM-dd");
            HostPlatform.CreateApp();
            // Week 1 is completed and weeks 2 and 3 are open; tests wait for Week 2 to know the
            // list has loaded, then tap Week 3.
            api.Answer("api/FeedBackForms/GetWeekData", new
            {
                jalveto_weekly_data = new[]
                {
                    Week(1, "Week 1", Joined, "Completed"),
                    Week(2, "Week 2", Monday.AddDays(-7), "Active"),
                    Week(3, "Week 3", Monday, "Active")
                }
            });
            api.Answer("api/FdBkFormWeeklyStatus", new { successflag = true });
            api.Answer("api/FdbkFormWeeklyFeedback", new { successflag = true });
        }

        /// <summary>
        /// Serialised as one week of the answer: the property names become the JSON keys, and each
        /// week ends four days after it starts.
        /// </summary>
        static object Week(int id, string name, DateTime start, string status) => new
        {
            id, employee_id = "E300", employee_name = "Kiran Das", week_start_dt = start,
            week_end_dt = start.AddDays(4), week_desc = name, form_status = status
        };

        [Fact]
        public void Weekly_status_of_an_open_week_is_posted_with_the_stars_tapped_last()
        {
            OpenFromSurveys("NEW JOINEE WEEKLY STATUS");
            Screen.WaitFor("Week 2");
            Screen.Tap("Week 3");
            Screen.WaitFor("WEEKLY STATUS");
            foreach (var field in new[] { "Accomplishments", "Challenges", "HelpText", "Remarks" })
                Screen.Type(field, field + " of the week");
            // Five taps on the star glyph; the assertion below expects the fourth answer ([3]) of
            // the decoded request to carry 5.
            for (int star = 0; star < 5; star++)
                Screen.Tap("\u2606");

            Screen.Tap("Submit");
            Screen.Tap("YES");

            Screen.WaitFor("Your Feedback Form is submitted");
            Assert.Equal("E300", (string)JObject.Parse(api.Posted("api/FdBkFormWeeklyStatus"))["UserId"]);
            // Tickets.Sent.Body recovers the request carried in Data, while UserId above is read
            // straight from the outer JSON.
            Assert.Equal("5", (string)Tickets.Sent.Body(api.Posted("api/FdBkFormWeeklyStatus"))[3]["selected_ans_desc"]);
        }

        [Fact]
        public void Weekly_status_is_not_sent_while_a_required_answer_is_missing()
        {
            OpenFromSurveys("NEW JOINEE WEEKLY STATUS");
            Screen.WaitFor("Week 2");
            Screen.Tap("Week 3");
            Screen.WaitFor("WEEKLY STATUS");
            foreach (var field in new[] { "Accomplishments", "Challenges", "HelpText" })
                Screen.Type(field, field + " of the week");
            // Remarks is left empty and only one star is tapped, so Submit must neither raise an
            // alert nor post.
            Screen.Tap("\u2606");

            Screen.Tap("Submit");

            Assert.DoesNotContain("ALERT", Screen.Text());
            Assert.Empty(api.Received("api/FdBkFormWeeklyStatus"));
        }

        [Theory]
        [InlineData(-4)]
        [InlineData(-3)]
        public void Weekly_status_forms_end_two_months_and_a_week_after_joining(int monthsAgo)
        {
            // Overrides the constructor's hire date: three or four months back is past the
            // cut-off, so no week is listed even though GetWeekData still answers three.
            MyProfile.hiredDate = DateTime.Today.AddMonths(monthsAgo).ToString("yyyy-MM-dd");
            OpenFromSurveys("NEW JOINEE WEEKLY STATUS");

            Assert.DoesNotContain("Week 2", Screen.WaitFor("You don't have any weekly forms"));
        }

        [Fact]
        public void Weekly_forms_with_out_of_date_statuses_keep_their_week_names()
        {
            // Week 1 is still Active although it started two weeks ago; it must keep its own name
            // on the status list and on the supervisor's list.
            api.Answer("api/FeedBackForms/GetWeekData", new { jalveto_weekly_data = new[] { Week(1, "Week 1", Joined, "Active"), Week(3, "Week 3", Monday, "Active") } });
            OpenFromSurveys("NEW JOINEE WEEKLY STATUS");
            Screen.WaitFor("Week 1");

            OpenWeeklyAssessmentOfWeek3("Week 1");
        }

        [Fact]
        public void Weekly_assessment_of_an_open_week_is_posted()
        {
            OpenWeeklyAssessmentOfWeek3();
            foreach (var field in new[] { "editorRemarks1", "editorRemarks2", "editorRemarks4", "editorRemarks6" })
                Screen.Type(field, "Doing well");
            for (int star = 0; star < 6; star++)
                Screen.Tap("\u2606");

            Screen.Tap("Submit");
            Screen.Tap("YES");

            Screen.WaitFor("Your feedback has been submitted");
            Assert.Equal("E300", (string)JObject.Parse(api.Posted("api/FdbkFormWeeklyFeedback"))["UserId"]);
        }

        [Theory]
        [InlineData("editorRemarks4", "Please fill Additional comments")]
        [InlineData("editorRemarks1", "Please fill Progress on assigned tasks")]
        [InlineData("editorRemarks2", "Please fill Training Recommendations")]
        public void Weekly_assessment_is_not_sent_without_an_answer(string unanswered, string message)
        {
            OpenWeeklyAssessmentOfWeek3();
            foreach (var field in new[] { "editorRemarks1", "editorRemarks2", "editorRemarks4", "editorRemarks6" })
                if (field != unanswered)
                    Screen.Type(field, "Doing well");

            Screen.Tap("Submit");

            // Each missing remark raises its own alert, and OK dismisses it before the check that
            // nothing reached the feedback path.
            Screen.WaitFor(message);
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/FdbkFormWeeklyFeedback"));
        }

        /// <summary>The supervisor's new joinee Kiran Das, and the assessment of the joinee's third week.</summary>
        void OpenWeeklyAssessmentOfWeek3(string listed = "Week 2")
        {
            // One reportee, with the signed-in id E300 and the profile's joining day; it is
            // answered before the entry is opened, so the page's fetch finds it.
            api.Answer("api/ReporteeList", new { SupervisorReporteesList = new { SupervisorReportee = new[] { new { EMP_ID = "E300", EMP_FIRST_NAME = "Kiran", EMP_LAST_NAME = "Das", EMP_DOJ = Joined } } } });
            OpenFromSurveys("SUPERVISOR WEEKLY FEEDBACK");
            Screen.WaitFor("Kiran Das");
            Screen.Tap("Kiran Das");
            // Waiting for the listed week's name shows that the week list has loaded before Week 3
            // is tapped.
            Screen.WaitFor(listed);
            Screen.Tap("Week 3");
            Screen.WaitFor("Overall fitment");
        }

        /// <summary>The SURVEY tile's page, and the entry tapped on it.</summary>
        internal static void OpenFromSurveys(string entry)
        {
            Screen.Show(new NavigationPage(new SurveyListPage()));
            Screen.Tap(entry);
        }
    }
}
