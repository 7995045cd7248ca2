/*
 * A theory taps each of five home tiles and waits until the shell's current page is of the type
 * given for that tile. The constructor wipes local storage and clears App.HomePageVM, so each run
 * builds the home page afresh.
 */
using System;
using JalveTo.Host;
using JalveTo.Views;
using JalveTo.Views.Home;
using JalveTo.Views.Leapover;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Web
{
    public class TileTests : IClassFixture<Api>
    {
        public TileTests(Api api)
        {
            api.Clear();
            api.AnswerFrom("Web/Data");
            HostPlatform.CreateApp();
            DependencyService.Get<ILocalStorage>().DeleteAll();
            App.HomePageVM = null;
        }

        [Theory]
        [InlineData("REPORT", typeof(PowerBiMenuPage))]
        [InlineData("CRM", typeof(CRMMenu))]
        [InlineData("HRMS", typeof(HRMSPage))]
        [InlineData("TRAVEL", typeof(TravelHomePage))]
        [InlineData("PARTNERS", typeof(PartnersListingPage))]
        public void A_tile_opens_its_page(string tile, Type page)
        {
            Screen.Show(new HomeShellPage());
            // Waiting for PARTNERS ensures the tiles are drawn before one is tapped.
            Screen.WaitFor("PARTNERS");

            Screen.Tap(tile);

            Shell.ShellTests.Until(() => page.IsInstanceOfType(Xamarin.Forms.Shell.Current.CurrentPage));
        }
    }
}
