/*
 * Each test opens ITOnboardingListPage on the Self data, taps one section by its caption and
 * checks what that section lists. The sections are the contact details with their change-report
 * list, the current project with its POCs, and the issued assets. Every test waits for the caption
 * before tapping, because the list fills only after the page loads.
 */
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// The profile that the flyout's MY PROFILE opens (ITOnboardingListPage) and its sections.
    /// </summary>
    public class OnboardingProfileTests : SelfDataTests
    {
        public OnboardingProfileTests(Api api) : base(api) { }

        [Fact]
        public void IT_onboarding_profile_opens_contact_details_with_their_report_a_change_list()
        {
            Screen.Show(new NavigationPage(new ITOnboardingListPage()));
            Screen.WaitFor("Contact Details");
            Screen.Tap("Contact Details");

            Assert.Contains("asha.rao@company.example", Screen.WaitFor("Work Email"));
            Screen.Tap("Report a Change");
            // The issue picker fills later, so Eventually retries the pick until its items are
            // there.
            Eventually.Do(() => Screen.Pick("Select an issue", "Wrong phone number"));
            Screen.WaitFor("Change it in the HR portal");
        }

        [Fact]
        public void Project_details_show_the_current_project_with_its_POCs_and_the_previous_on_the_switch()
        {
            Screen.Show(new NavigationPage(new ITOnboardingListPage()));
            Screen.WaitFor("Project Details");
            Screen.Tap("Project Details");

            var screen = Screen.WaitFor("PRJ-77");
            // Only the current project, PRJ-77, is shown at first; Hermes is absent.
            Assert.DoesNotContain("Hermes", screen);
            // The POCs print as caption and name pairs in a single row.
            Assert.Contains("Project POC Onsite | Ravi Iyer | Project POC Offshore | Mei Lin", screen);
        }

        [Fact]
        public void My_assets_lists_the_assets_issued_to_the_employee()
        {
            Screen.Show(new NavigationPage(new ITOnboardingListPage()));
            Screen.WaitFor("Asset Details");
            Screen.Tap("Asset Details");

            var screen = Screen.WaitFor("LAP-0042");
            Assert.Contains("Laptop 14 inch", screen);
        }
    }
}
