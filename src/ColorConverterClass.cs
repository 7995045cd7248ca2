/*
 * Picks a frame color for a bound value by its text: "INC" uses the application resource
 * "PlatIncFrameColor", and any other text uses "PlatReqFrameColor".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
	public class ColorConverterClass : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value.ToString())
            {
                case "INC":
                    return (Color)GetThemeColor("PlatIncFrameColor");

                case "REQ":
                    return (Color)GetThemeColor("PlatReqFrameColor");

                // Any code other than "INC" or "REQ" gets the same color as "REQ".
                default:
                    return (Color)GetThemeColor("PlatReqFrameColor");

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back to the source value is not supported and always yields null.
            return null;
        }

        /// <summary>
        /// Reads the key from the running application's resources, returning null if the key is
        /// absent.
        /// </summary>
        private object GetThemeColor(string key)
        {
            object color;
            Application.Current.Resources.TryGetValue(key, out color);
            return color;
        }
    }
}
