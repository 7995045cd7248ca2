using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// The profile list (MY PROFILE of the master-detail home, which HomePage shows) and the allocation
    /// that self service opens.
    /// </summary>
    public class ProfileTests : SelfDataTests
    {
        public ProfileTests(Api api) : base(api)
        {
            User.Name = "Asha Rao";
        }

        [Fact]
        public void My_profile_shows_the_general_details_the_profile_service_gives()
        {
            Screen.Show(new NavigationPage(new MyProfileListPage()));
            Screen.Tap("GENERAL");

            var screen = Screen.WaitFor("12/05/1990");
            Assert.Contains("B2-14", screen);
        }

        [Fact]
        public void My_allocation_shows_current_allocations_and_the_history_on_the_switch()
        {
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            Screen.Tap("MY ALLOCATION DETAILS");

            var screen = Screen.WaitFor("PRJ-77");
            Assert.DoesNotContain("PRJ-12", screen);
        }
    }
}
