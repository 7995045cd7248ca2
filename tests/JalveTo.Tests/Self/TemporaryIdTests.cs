using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class TemporaryIdTests : IClassFixture<Api>
    {
        readonly Api api;

        public TemporaryIdTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Self/Data");
            Config.UserId = "E100";
            HostPlatform.CreateApp();
        }

        static void OpenRequestForm()
        {
            Screen.Show(new NavigationPage(new ApplyTempIDInstructions()));
            Screen.WaitFor("Return the card the same day");
            Screen.Tap("APPLY");
            Screen.WaitFor("Select Location");
        }

        [Fact]
        public void Temporary_id_request_is_posted_and_its_card_number_shown()
        {
            OpenRequestForm();
            Screen.Type("Num", "9820012345");
            Eventually.Do(() => Screen.Pick("Select Location", "Chennai One"));
            Screen.Tap("APPLY");

            Screen.WaitFor("TMP-0005");
            var posted = JObject.Parse(api.Posted("api/TempID"));
            Assert.Equal("E100", (string)posted["UserId"]);
        }

        [Fact]
        public void Temporary_id_request_without_a_location_asks_for_one()
        {
            OpenRequestForm();
            Screen.Type("Num", "9820012345");
            Screen.Tap("APPLY");

            Screen.WaitFor("ALERT Alert: Please select location");
            Screen.Tap("OK");
        }

        [Theory]
        [InlineData("555-123-4567", true)]
        [InlineData("(555) 123 4567", true)]
        [InlineData("12345", false)]
        [InlineData(" ", false)]
        public void A_mobile_number_needs_ten_digits(string number, bool valid)
        {
            Assert.Equal(valid, ApplyTempIDQRPage.IsPhoneNumber(number));
        }
    }
}
