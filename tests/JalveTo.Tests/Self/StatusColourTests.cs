/*
 * Checks that BackgroundColorConverter, called with the parameter Status, turns each weekly form
 * status into its colour, compared as the ARGB hex text that Color.ToHex gives.
 */
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    public class StatusColourTests
    {
        [Theory]
        [InlineData("Active", "#FF4CAF50")]
        [InlineData("Completed", "#FF4AA9E3")]
        [InlineData("Expired", "#FFFF633A")]
        [InlineData("Upcoming", "#FF808080")]
        public void A_weekly_form_status_has_its_colour(string status, string colour)
        {
            var converted = (Color)new BackgroundColorConverter().Convert(status, typeof(Color), "Status", null);

            Assert.Equal(colour, converted.ToHex());
        }
    }
}
