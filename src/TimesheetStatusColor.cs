/*
 * Maps a timesheet status to a fixed display color for bindings. Matching is exact and
 * case-sensitive on the value's ToString. Null becomes the text "default", and both that and any
 * unlisted status get the same fallback color. ConvertBack returns null rather than reversing the
 * mapping.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    public class TimesheetStatusColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because null is replaced with "default", a status whose text really is "default"
            // cannot be told apart from null.
            switch (value != null ? value.ToString() : "default")
            {
                case "Approved":
                    return Color.FromHex("#288f43");
                case "Submitted for Approval":
                    return Color.FromHex("#30a4a6");
                case "Rejected":
                    return Color.FromHex("#ff0808");
                case "Saved":
                    return Color.FromHex("#f25602");
                case "On Hold":
                    return Color.FromHex("#8026a3");
                case "default":
                    return Color.FromHex("#ed810e");
                default:
                    return Color.FromHex("#ed810e");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
