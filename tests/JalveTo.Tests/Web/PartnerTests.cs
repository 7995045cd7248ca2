/*
 * One UI test walks the partners page from its service list to one partner's contacts, with
 * answers served from the Web/Data folder.
 */
using JalveTo.Host;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    /// <summary>The PARTNERS tile: services, their partners and a partner's contacts.</summary>
    public class PartnerTests : IClassFixture<Api>
    {
        public PartnerTests(Api api)
        {
            api.Clear();
            api.AnswerFrom("Web/Data");
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Partners_lists_a_service_s_partners_and_shows_a_partner_s_contacts()
        {
            Screen.Show(new NavigationPage(new PartnersListingPage()));
            Screen.WaitFor("Security");

            Screen.Tap("Cloud");
            // After a service is tapped, a partner of a different service must not appear in the
            // list.
            Assert.DoesNotContain("Lockwell", Screen.WaitFor("Nimbus Ltd"));
            Screen.Tap("Nimbus Ltd");

            // The contact screen must show an email, a phone number and a name together.
            var screen = Screen.WaitFor("asha@nimbus.example");
            Assert.Contains("9800000011", screen);
            Assert.Contains("Ravi Iyer", screen);
        }
    }
}
