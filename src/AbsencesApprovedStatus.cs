/*
 * Xamarin.Forms value converters that map an absence code string to a display colour. FrameColor
 * knows five short type codes and AbsenceColor seven upper-case status texts. Matching is exact
 * and case-sensitive, and any other value falls to a fixed default colour. Neither converter maps
 * back: ConvertBack returns null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    public class FrameColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is turned into text before matching, so a code arriving as another
            // type still matches by its string form.
            switch (value.ToString())
            {
                case "RL":
                    {
                        return Color.FromHex("#FF633A");
                    }
                case "EL":
                    {
                        return Color.FromHex("#4A6AD6");
                    }
                case "CL":
                    {
                        return Color.FromHex("#9c4ad6");
                    }
                case "SL":
                    {
                        return Color.FromHex("#4aa5d6");
                    }
                case "FL":
                    {
                        return Color.FromHex("#d6924a");
                    }
                // Any unlisted type code, including lower-case forms such as "rl", lands here.
                default:
                    {
                        return Color.FromHex("#0f85a8");
                    }
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no reverse mapping, so a binding that writes back receives null.
            return null;
        }
    }

    public class AbsenceColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Status text must match in full, spaces and hyphens included; "In Progress" or "IN
            // PROGRESS" would reach the default branch.
            switch (value.ToString())
            {
                case "APPROVED":
                    {
                        return Color.FromHex("#288f43");
                    }
                case "AWAITING":
                    {
                        return Color.FromHex("#30a4a6");
                    }
                case "WITHDRAWN":
                    {
                        return Color.FromHex("#ff0808");
                    }
                case "SAVED":
                    {
                        return Color.FromHex("#f25602");
                    }
                case "AWAITING WITHDRAWAL APPROVAL":
                    {
                        return Color.FromHex("#8026a3");
                    }
                case "SCHEDULED":
                    {
                        return Color.FromHex("#f5ee1d");
                    }
                case "IN-PROGRESS":
                    {
                        return Color.FromHex("#0ff78b");
                    }
                default:
                    {
                        return Color.FromHex("#ed810e");
                    }
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
