/*
 * Drives the people finder search page through Screen, with the Self/Data answers loaded by the
 * base class. One test searches by first name and opens the single profile found, and a theory
 * checks the alert for input that is too short.
 */
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class PeopleFinderTests : SelfDataTests
    {
        public PeopleFinderTests(Api api) : base(api) { }

        [Fact]
        public void People_finder_searches_by_name_and_opens_the_person_found()
        {
            Screen.Show(new NavigationPage(new PeopleFinderSearch()));
            Screen.Type("FNAME", "Anand");
            Screen.Tap("Search");

            Screen.WaitFor("Profiles - 1");
            Screen.Tap("Anand Iyer");
            var screen = Screen.WaitFor("Globex");
            Assert.Contains("anand.iyer@company.example", screen);
        }

        /// <summary>
        /// An empty entry and a two-character entry each get their own alert, which is then
        /// dismissed with OK.
        /// </summary>
        [Theory]
        [InlineData("", "Please enter UID or name")]
        [InlineData("An", "Please enter a minimum of 3 characters")]
        public void People_finder_needs_three_characters_of_an_id_or_a_name(string name, string message)
        {
            Screen.Show(new NavigationPage(new PeopleFinderSearch()));
            Screen.Type("FNAME", name);
            Screen.Tap("Search");

            Screen.WaitFor(message);
            Screen.Tap("OK");
        }
    }
}
