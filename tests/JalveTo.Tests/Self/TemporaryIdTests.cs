/*
 * Checks the temporary ID flow under self service: the instructions page, the request form with
 * its location check, the history list whose entry opens its detail and QR code, and the phone
 * number rule the form applies. OpenRequestForm goes through OpenInstructions, so every form test
 * passes the instructions page first. Answers come from Self/Data unless a test sets its own.
 */
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class TemporaryIdTests : SelfDataTests
    {
        public TemporaryIdTests(Api api) : base(api) { }

        static void OpenInstructions()
        {
            Screen.Show(new NavigationPage(new EmployeeSelfServicePage()));
            Screen.Tap("REQUEST FOR TEMPORARY ID");
            Screen.WaitFor("Return the card the same day");
        }

        static void OpenRequestForm()
        {
            OpenInstructions();
            Screen.Tap("APPLY");
            Screen.WaitFor("Select Location");
        }

        [Fact]
        public void Temporary_id_request_is_posted_and_its_card_number_shown()
        {
            OpenRequestForm();
            Screen.Type("Num", "9820012345");
            // Eventually.Do wraps the pick because the location list may not be filled yet when
            // the form first shows.
            Eventually.Do(() => Screen.Pick("Select Location", "Chennai One"));
            Screen.Tap("APPLY");

            Screen.WaitFor("TMP-0005");
            var posted = JObject.Parse(api.Posted("api/TempID"));
            Assert.Equal("E100", (string)posted["UserId"]);
        }

        [Fact]
        public void Temporary_id_history_opens_a_request_with_its_QR_code()
        {
            // The older request comes first in the answer, yet the history must show the newer one
            // first; its location code CO is expected to appear by the location's full name in the
            // detail.
            api.Answer("api/TempID", "{\"TEMP_CARD_REQUEST\":[" +
                "{\"TEMP_CARD_ID\":\"TMP-0001\",\"REQUESTED_DATE\":\"2024-01-10T09:00:00\",\"STATUS_ID\":4,\"STATUS_DESC\":\"Returned\"}," +
                "{\"TEMP_CARD_ID\":\"TMP-0003\",\"TEMP_PIN\":\"4711\",\"REQUESTED_DATE\":\"2024-03-05T09:00:00\",\"ISSUED_DATE\":\"2024-03-05 10:00:00\",\"STATUS_ID\":1,\"STATUS_DESC\":\"Issued\",\"ISSUED_LOCATION\":\"CO\"}]}");
            api.Answer("api/TempID1", new { QRCodeImage = "iVBORw0KGgo=", Successflag = true });
            OpenInstructions();
            Screen.Tap("VIEW HISTORY");

            var history = Screen.WaitFor("05/03/2024");
            // The index comparison checks newest-first order and passes the whole history text as
            // the failure message.
            Assert.True(history.IndexOf("05/03/2024") < history.IndexOf("10/01/2024"), history);
            Screen.Tap("Issued");

            var detail = Screen.WaitFor("4711");
            Assert.Contains("TMP-0003", detail);
            Screen.WaitFor("Chennai One");
            Assert.Equal("E100", (string)JObject.Parse(api.Posted("api/TempID1"))["UserId"]);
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

        /// <summary>
        /// Separators are ignored and ten digits are needed: dashes, spaces and brackets pass,
        /// while five digits or a blank do not.
        /// </summary>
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
