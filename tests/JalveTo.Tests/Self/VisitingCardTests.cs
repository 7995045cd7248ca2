/*
 * Drives the visiting-card scan from the self-service page, with a temporary file as the picked
 * file. It checks that the file's bytes reach api/VisitingCard in base64 and that the contact read
 * back is shown. It then repeats the pick offline on the card page itself and checks that the
 * animation has stopped.
 */
using System;
using System.IO;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class VisitingCardTests : SelfDataTests
    {
        public VisitingCardTests(Api api) : base(api) { }

        [Fact]
        public void Visiting_card_picked_from_a_file_is_read_and_opened_as_a_new_contact()
        {
            var card = Path.Combine(Path.GetTempPath(), "visiting-card.jpg");
            System.IO.File.WriteAllBytes(card, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
            // The file picker is pointed at the temporary file through this variable; finally
            // clears it again so later tests don't pick it.
            Environment.SetEnvironmentVariable("FILE_PICKER_FILE", card);
            try
            {
                Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
                Screen.Tap("SCAN VISITING CARD");
                Screen.Tap("Pick From File");

                Screen.WaitFor("NEW CONTACT: Priya Shah, Architect, +91 98200 00001, priya.shah@globex.example, 12 MG Road, Pune");
                Assert.Equal(Convert.ToBase64String(System.IO.File.ReadAllBytes(card)), (string)JObject.Parse(api.Posted("api/VisitingCard"))["data"]);

                // Picked offline, the scan animation stops.
                var page = new Views.VisitingCard.VisitingCardPage();
                Screen.Show(new NavigationPage(page));
                // Registered after the page is shown and before the pick, so only the pick sees
                // the device offline; finally puts DeviceState back for the tests that follow.
                DependencyService.Register<IDeviceState, Core.HttpServiceTests.Offline>();
                Screen.Tap("Pick From File");
                Screen.WaitFor("No Internet Available");
                Assert.False(((VisitingCardViewModel)page.BindingContext).IsRunning);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FILE_PICKER_FILE", null);
                DependencyService.Register<IDeviceState, DeviceState>();
            }
        }
    }
}
