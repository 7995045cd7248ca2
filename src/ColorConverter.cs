/*
 * Maps a bound value's string form to a Xamarin.Forms Color, giving "Sunday" and "Saturday" their
 * own colors and every other value one shared color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    public class ColorConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives a null string here, which matches no case and falls to default.
            switch (value?.ToString())
            {
                case "Sunday":
                    {
                        return Color.FromHex("#FF633A");
                    }
                case "Saturday":
                    {
                        return Color.FromHex("#F6B02A");
                    }
                // The empty string gets the same color as default.
                case "":
                    {
                        return Color.FromHex("#4AA9E3");

                    }
                default:
                    {
                        return Color.FromHex("#4AA9E3");
                    }
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one way: every color converts back to null.
            return null;
        }
    }
}
