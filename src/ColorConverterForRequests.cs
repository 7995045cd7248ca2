/*
 * Converts a request code to a colour. BS, STR and LTR take the full-time, half-time and low-time
 * colours from the application's resource dictionary, and any other code gets a fixed hex colour.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    public class ColorConverterForRequests : IValueConverter
    {

        public static object GetThemeColor(string key)
        {
            // colorResource is null when the application resources hold no entry under key.
            Application.Current.Resources.TryGetValue(key, out object colorResource);
            return colorResource;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // All three resources are looked up and cast on every call, before the code is
            // checked, so each key must exist and hold a Color even when the matched case does not
            // use it.
            Color FulltimeColor = (Color)GetThemeColor("FulltimeColor");
            Color HalftimeColor = (Color)GetThemeColor("HalftimeColor");
            Color LowtimeColor = (Color)GetThemeColor("LowtimeColor");
            // Codes must match exactly and in upper case; "bs" reaches the default colour.
            switch (value.ToString())
            {
                case "BS":
                    {
                        return FulltimeColor;
                    }
                case "STR":
                    {
                        return HalftimeColor;
                    }
                case "LTR":
                    {
                        return LowtimeColor;
                    }
                default:
                    {
                        return Color.FromHex("#4AA9E3");
                    }
            }

        }

        /// <summary>
        /// No mapping from colour back to code exists, so write-back yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
