using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class CompetencyCornerTests : IClassFixture<Api>
    {
        readonly Api api;

        public CompetencyCornerTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Self/Data");
            Config.UserId = User.Id = "E100";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Competency_corner_shows_the_tracker_record_and_saves_its_edits()
        {
            Screen.Show(new NavigationPage(new CompetencyCornerPage()));
            var screen = Screen.WaitFor("Retail banking");
            Assert.Contains("Asha Rao", screen);
            Assert.Contains("H1B", screen);

            Screen.Tap("Edit");
            Screen.WaitFor("Preferred Locations");
            Screen.Type("Preferred_role", "Architect");
            Screen.Tap("Save");

            var saved = JObject.Parse(api.Posted("api/EmpTracker"));
            Assert.Equal("E100", (string)saved["UserId"]);
        }

        [Fact]
        public void Competency_corner_is_not_saved_with_fewer_than_five_skills()
        {
            api.Answer("api/EmpSkill", "{\"skills\":[{\"ID\":1,\"SkillName\":\"C#\",\"Proficiency\":\"Expert\",\"MonthsWorked\":\"60\"}]}");
            Screen.Show(new NavigationPage(new CompetencyCornerPage()));
            Screen.WaitFor("Retail banking");
            Screen.Tap("Edit");
            Screen.WaitFor("Preferred Locations");

            Screen.Tap("Save");

            Screen.WaitFor("Please add 5 or more skills");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/EmpTracker"));
        }
    }
}
