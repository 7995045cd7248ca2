/*
 * Turns a bound value into a Xamarin.Forms ImageSource. A string starting with "http" becomes a
 * URI source, and any other non-empty string is decoded as Base64 image bytes. Null, empty or
 * malformed input gives null rather than an exception, and converting back is not supported.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace JalveTo
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!string.IsNullOrEmpty(value?.ToString()))
                {
                    // The test is a case-sensitive prefix check, so "https" also matches, while
                    // "HTTP..." goes to the Base64 branch.
                    if (value.ToString().StartsWith("http"))
                    {
                        try
                        {
                            return ImageSource.FromUri(new Uri(value.ToString()));
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        try
                        {
                            var bytearray = System.Convert.FromBase64String(value.ToString());
                            // The bytes are decoded once here, and the factory wraps them in a
                            // fresh MemoryStream on each call, so the image can be read more than
                            // once.
                            return ImageSource.FromStream(() => new System.IO.MemoryStream(bytearray));
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                }
            }
            catch(Exception)
            {

            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
