using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class CompetencyTests : IClassFixture<Api>
    {
        readonly Api api;

        public CompetencyTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Self/Data");
            Config.UserId = User.Id = "E100";
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Competency_profile_shows_the_saved_skills_and_saves_a_new_certification()
        {
            Screen.Show(new NavigationPage(new CompetencyPage()));
            var screen = Screen.WaitFor("Kubernetes");
            Assert.Contains(".NET", screen);
            Assert.Contains("Technical Lead", screen);

            Screen.Type("Add a certification", "AZ-204");
            Screen.Tap("Add");
            Screen.Tap("Save");
            Screen.Tap("YES");

            Screen.WaitFor("Saved Successfully");
            Assert.Equal("E100", (string)JObject.Parse(api.Posted("api/ComptencySkills/PutAsync"))["UserId"]);
        }

        [Fact]
        public void Competency_profile_is_not_sent_when_nothing_was_changed()
        {
            Screen.Show(new NavigationPage(new CompetencyPage()));
            Screen.WaitFor("Kubernetes");

            Screen.Tap("Save");

            Screen.WaitFor("No modifications made to save");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/ComptencySkills/PutAsync"));
        }
    }
}
