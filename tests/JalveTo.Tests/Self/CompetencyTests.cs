/*
 * Drives the competency pages as a user would and checks what they post. The profile page loads
 * saved skills, validates total experience, sends nothing when unchanged, and on save posts the
 * whole profile with the edits and any added certification. The competency corner, opened from the
 * self service page, shows and edits the tracker record and adds or deletes domains, visas and
 * skills. Expected bodies are built as objects and serialised with the app's own Common.Serialise
 * to compare as text with what the Api fixture recorded, or read back through Tickets.Sent.Body
 * when one field is enough. OpenCompetencyCorner, AddToCornerList and SaveCorner hold the
 * navigation the corner tests repeat.
 */
using System;
using System.Collections.Generic;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Tasks;
using JalveTo.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// The COMPETENCY tile (CompetencyPage) and the competency corner of self service.
    /// </summary>
    public class CompetencyTests : SelfDataTests
    {
        public CompetencyTests(Api api) : base(api) { }

        [Fact]
        public void Competency_profile_shows_the_saved_skills_and_saves_the_edits_with_a_new_certification()
        {
            Screen.Show(new NavigationPage(new CompetencyPage()));
            var screen = Screen.WaitFor("Kubernetes");
            Assert.Contains(".NET", screen);
            Assert.Contains("Technical Lead", screen);
            Screen.Tap("asha_rao.pdf");   // the server has no such resume
            Screen.WaitFor("Unable to retrieve the file");
            Screen.Tap("Ok");

            Screen.Type("Current Location", "Chennai");
            Screen.Type("Twitter", "twitter.com/asha");
            Screen.Type("LinkedIn", "linkedin.com/in/asha");
            Screen.Type("Add a certification", "AZ-204");
            Screen.Tap("Add");
            Screen.Tap("Save");
            Screen.Tap("YES");

            Screen.WaitFor("Saved Successfully");
            // The expected profile starts from the same data file the fixture answers with,
            // changed only in the three typed fields, so the comparison also covers every
            // untouched field.
            var saved = JsonConvert.DeserializeObject<EMP_Skill_Mster_MappingList>(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Self/Data/api/ComptencySkills/GetEmpSkillMasterMapping.json")));
            saved.EMP_SKILL_MASTER[0].EMP_CURRENT_LOC = "Chennai";
            saved.EMP_SKILL_MASTER[0].TWITTER_URL = "twitter.com/asha";
            saved.EMP_SKILL_MASTER[0].LINKEDIN_URL = "linkedin.com/in/asha";
            // Only the new certification is sent in its list, with ChangeFlag 1 and the employee
            // id E100; the other lists go out empty.
            var posted = new EMP_Skill_Mster_MappingList
            {
                EMP_SKILL_MASTER = saved.EMP_SKILL_MASTER, TRN_EMP_SKILL_MAPPING = new List<Trn_Emp_Skill_Mapping>(), EMP_WORK_ELIGIBLE_COUNTRY = new List<EMP_WORK_ELIGIBLE_COUNTRY>(), SKILL_API_MASTER = new List<SKILL_API_MASTER>(),
                EMP_CERTIFICATIONS = new List<EMP_CERTIFICATIONS> { new EMP_CERTIFICATIONS { EMP_CERTIFICATION = "AZ-204", ChangeFlag = 1, EMP_ID = "E100" } }, EMP_DESIGNATION_MAPPING = new List<EMP_DESIGNATION_MAPPING>()
            };
            // Comparing text means the field order and encoding must match the app's serialisation
            // exactly.
            Assert.Equal(Common.Serialise(posted).ReadAsStringAsync().Result, api.Posted("api/ComptencySkills/PutAsync"));
        }

        [Fact]
        public void Competency_profile_is_not_sent_when_nothing_was_changed_and_is_sent_with_only_its_zip_changed()
        {
            Screen.Show(new NavigationPage(new CompetencyPage()));
            Screen.WaitFor("Kubernetes");

            Screen.Tap("Save");

            Screen.WaitFor("No modifications made to save");
            Screen.Tap("OK");
            // A save with no edits stops at the notice and posts nothing.
            Assert.Empty(api.Received("api/ComptencySkills/PutAsync"));

            Screen.Type("Zip Code", "9610");
            Screen.Tap("Save");
            Screen.Tap("YES");
            // A change to the zip code alone is enough for the save to post.
            Assert.Equal("9610", (string)Tickets.Sent.Body(api.Posted("api/ComptencySkills/PutAsync"))["EMP_SKILL_MASTER"][0]["EMP_ZIP"]);
        }

        [Fact]
        public void Competency_profile_takes_a_role_and_a_country_from_their_searches()
        {
            // Replacing the designation answer gives the role search two entries to choose from.
            api.Answer("api/ComptencySkills/GetAllDetails", "{\"BAND_DESIGNATION\":[{\"DESIGNATION_ID\":3,\"DESIGNATION\":\"Technical Lead\"},{\"DESIGNATION_ID\":5,\"DESIGNATION\":\"Solution Architect\"}]}");
            Screen.Show(new NavigationPage(new CompetencyPage()));
            Screen.WaitFor("Kubernetes");

            Screen.Type("Role", "");   // the searches open when their fields are focused
            Screen.Tap("Solution Architect");
            Screen.Type("CountryName", "");
            Screen.Type("Search Country", "in");   // a first filter, then another of the whole list
            // Retried until the first filter has taken effect, which shows as Germany being
            // absent; only then is the second filter typed.
            Eventually.Do(() => { if (Screen.Text().Contains("Germany")) throw new InvalidOperationException(); });
            Screen.Type("Search Country", "ger");
            Eventually.Do(() => Screen.Tap("Germany"));

            var screen = Screen.WaitFor("Germany");
            Assert.Contains("Solution Architect", screen);
            Assert.Contains("India", screen);
        }

        [Theory]
        [InlineData("", "Please enter your total experience")]
        [InlineData("150", "Please enter your total experience below 100")]
        [InlineData("5..5", "Please enter your total experience")]
        public void Competency_profile_needs_a_total_experience_below_100_years(string years, string message)
        {
            Screen.Show(new NavigationPage(new CompetencyPage()));
            Screen.WaitFor("Kubernetes");
            Screen.Type("Experience", years);

            Screen.Tap("Save");

            Screen.WaitFor(message);
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/ComptencySkills/PutAsync"));
        }

        static void OpenCompetencyCorner()
        {
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            Screen.Tap("COMPETENCY CORNER");
        }

        [Theory]
        [InlineData(",")]
        [InlineData(";#")]
        public void Competency_corner_shows_the_tracker_record_and_saves_its_edits(string locationSeparator)
        {
            // Whichever separator follows Pune in the answer, the save posts "Pune;#Chennai", so
            // both forms are read into one list and ";#" is written.
            api.Answer("api/EmpTracker", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Self/Data/api/EmpTracker.json")).Replace("Pune,", "Pune" + locationSeparator));
            OpenCompetencyCorner();
            var screen = Screen.WaitFor("Retail banking");
            Assert.Contains("asha.rao@company.example", screen);
            Assert.Contains("H1B", screen);
            Assert.DoesNotContain("Locked", screen);

            Screen.Tap("Edit");
            Screen.WaitFor("Preferred Locations");
            Screen.Type("Preferred_role", "Architect");
            Screen.Tap("Save");

            // The envelope's UserId is read straight from the JSON, while the record itself is
            // decoded through Tickets.Sent.Body.
            var saved = JObject.Parse(api.Posted("api/EmpTracker"));
            Assert.Equal("E100", (string)saved["UserId"]);
            Assert.Equal("Pune;#Chennai", (string)Tickets.Sent.Body(api.Posted("api/EmpTracker"))["Preferred_locations"]);
        }

        [Fact]
        public void Competency_corner_is_not_saved_with_fewer_than_five_skills()
        {
            // The answer holds one skill, below the five the save needs, so the save stops at the
            // alert and nothing reaches api/EmpTracker.
            api.Answer("api/EmpSkill", "{\"skills\":[{\"ID\":1,\"SkillName\":\"C#\",\"Proficiency\":\"Expert\",\"MonthsWorked\":\"60\"}]}");
            OpenCompetencyCorner();
            Screen.WaitFor("Retail banking");
            Screen.Tap("Edit");
            Screen.WaitFor("Preferred Locations");

            Screen.Tap("Save");

            Screen.WaitFor("Please add 5 or more skills");
            Screen.Tap("OK");
            Assert.Empty(api.Received("api/EmpTracker"));
        }

        /// <summary>The corner's editor, one of its lists (shown once it holds a saved row), and the page adding a row to it.</summary>
        static void AddToCornerList(string button, string savedRow)
        {
            OpenCompetencyCorner();
            Screen.WaitFor("Retail banking");
            Screen.Tap("Edit");
            Screen.Tap(button);
            // Waiting for the saved row makes sure the list has loaded before More opens the page
            // that adds a row.
            Screen.WaitFor(savedRow);
            Screen.Tap("More");
        }

        /// <summary>Back from the list to the corner's editor, and its Save.</summary>
        static void SaveCorner()
        {
            // Back leaves the list for the corner's editor, whose Save posts what the list added.
            Screen.Back();
            Screen.Tap("Save");
        }

        [Fact]
        public void Competency_corner_adds_a_domain_and_posts_it_with_the_save()
        {
            AddToCornerList("Edit Domains", "Retail banking");
            Screen.Type("Area", "Insurance");
            Screen.Type("Years Worked", "24");
            Screen.Tap("ADD");
            Screen.WaitFor("Insurance");
            SaveCorner();

            // Besides the typed area and years, the row carries LookupID 41 and EmpID E100, which
            // were not typed on the form.
            var added = new List<AddDomain> { new AddDomain { Title = "Insurance", MonthsWorked = "24", LookupID = "41", EmpID = "E100" } };
            Assert.Equal(Common.Serialise(added).ReadAsStringAsync().Result, api.Posted("api/AddDomain"));
        }

        [Theory]
        [InlineData("", "Please fill all the required fields")]
        [InlineData("Retail banking", "Remove duplicate and try submitting again")]
        public void Competency_corner_takes_a_new_domain_only_once_and_filled_in(string domain, string message)
        {
            AddToCornerList("Edit Domains", "Retail banking");
            Screen.Type("Area", domain);
            Screen.Type("Years Worked", "24");

            Screen.Tap("ADD");

            Screen.WaitFor(message);
            Screen.Tap("OK");
        }

        [Fact]
        public void Competency_corner_adds_a_visa_that_the_save_posts()
        {
            AddToCornerList("Edit Visas", "H1B");
            Screen.Pick("Status", "L1");
            Screen.Type("Visa_Valid", "2027-06-30");
            Screen.Tap("ADD");
            Screen.WaitFor("L1");
            SaveCorner();

            // Validtill is compared as DateTime.ToString, so the expected text follows the
            // machine's culture as the app's does.
            var added = new List<AddDomain> { new AddDomain { Status = "L1", Validtill = new System.DateTime(2027, 6, 30).ToString(), LookupID = "41", EmpID = "E100" } };
            Assert.Equal(Common.Serialise(added).ReadAsStringAsync().Result, api.Posted("api/EmpVisa"));
        }

        [Fact]
        public void Competency_corner_deletes_the_visa_swiped_of_two_with_one_status()
        {
            api.Answer("api/EmpVisa", "{\"visaDetail\":[{\"ID\":9,\"Status\":\"H1B\",\"Validtill\":\"2027-03-31\"},{\"ID\":12,\"Status\":\"H1B\",\"Validtill\":\"2029-03-31\"}]}");
            AddToCornerList("Edit Visas", "H1B");
            Screen.Back();   // from the add page to the list

            // Both visas share the H1B status, so the second row is picked by its position. The
            // body sent is that visa's ID 12, which shows the delete goes by ID rather than by
            // status.
            Screen.Tap("Delete#2");
            Screen.Tap("Yes");

            Assert.Equal(12, (int)Tickets.Sent.Body(api.Posted("api/EmpVisa")));
        }

        [Fact]
        public void Competency_corner_adds_a_skill_found_by_its_name_that_the_save_posts()
        {
            api.Answer("api/SkillData", "{\"skills\":[{\"SkillName\":\"Kotlin\",\"Team\":\"Mobile\"},{\"SkillName\":\"Go\",\"Team\":\"Cloud\"}]}");
            AddToCornerList("Edit Skills", "Docker");
            // Retried as a block because the search list may not have loaded: the field is cleared
            // and typed again before tapping the match, shown as team and skill name.
            Eventually.Do(() => { Screen.Type("Area", ""); Screen.Type("Area", "kot"); Screen.Tap("Mobile.Kotlin"); });
            Screen.Pick("Proficiency", "Expert");
            Screen.Type("Years Worked", "12");
            Screen.Type("DatePicker_LastUsed", "2024-05-31");
            Screen.Tap("ADD");
            Screen.WaitFor("Mobile.Kotlin");
            SaveCorner();

            // LastUsed is also compared through DateTime.ToString, with the years typed kept as
            // the text "12".
            var added = new List<AddSkills> { new AddSkills { SkillName = "Mobile.Kotlin", Proficiency = "Expert", LastUsed = new System.DateTime(2024, 5, 31).ToString(), MonthsWorked = "12", EmpID = "E100" } };
            Assert.Equal(Common.Serialise(added).ReadAsStringAsync().Result, api.Posted("api/AddSkills"));
        }
    }
}
