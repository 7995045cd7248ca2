/*
 * Checks the actions listed on the self service page, and that an action disappears when
 * App.GetMenuItems lists a menu of the same name under the SELF SERVICE tile.
 */
using System.Collections.Generic;
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class SelfServiceTests : SelfDataTests
    {
        public SelfServiceTests(Api api) : base(api) { }

        [Fact]
        public void Self_service_lists_its_actions()
        {
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            var screen = Screen.WaitFor("OFFICE ACCESS REQUEST");
            Assert.Contains("SCAN VISITING CARD", screen);
            Assert.Contains("HRMS", screen);
        }

        [Fact]
        public void Self_service_leaves_out_actions_that_the_server_menu_places_under_its_tile()
        {
            // The menu entry differs in case from the HRMS action yet is expected to hide it;
            // GetMenuItems is static, so finally resets it to null for later tests.
            App.GetMenuItems = new List<ExternalMenus> { new ExternalMenus { ParentTile = "SELF SERVICE", MenuName = "Hrms" } };
            try
            {
                Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));

                Assert.DoesNotContain("HRMS", Screen.WaitFor("OFFICE ACCESS REQUEST"));
            }
            finally
            {
                App.GetMenuItems = null;
            }
        }
    }
}
