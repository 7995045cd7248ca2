/*
 * Holds two small data classes and a one-way converter that turns a bound string into an
 * ImageSource. A string starting with "http" is loaded as a URI. Any other string is decoded as
 * base64 image data. If either path throws, the string is treated as the name of an embedded
 * resource.
 */
using System;

namespace JalveTo
{
	public class ModuleCollection
    {
        public Models.MstApplication Left { get; set; }
        public Models.MstApplication Right { get; set; }
        public Models.MstApplication Middle { get; set; }

    }

    public class CarouselDetails
    {
        public string imageUrl { get; set; }
        public string Info { get; set; }
    }
    public class NegateBooleanConverterTN : Xamarin.Forms.IValueConverter
    {
        /// <summary>
        /// Returns null for null or non-string values. The stream factory creates a new
        /// MemoryStream over the same decoded bytes on each call, so the image can be reloaded. A
        /// malformed URI or invalid base64 throws an exception, which makes the method fall back to
        /// FromResource.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = value as string;
            if (str == null)
                return null;
            try
            {
                if (str.StartsWith("http"))
                {
                    Uri img = new Uri(str);
                    return Xamarin.Forms.ImageSource.FromUri(img);
                }
                else
                {
                    byte[] ImageFotoBase64 = System.Convert.FromBase64String(str);
                    return Xamarin.Forms.ImageSource.FromStream(() => new System.IO.MemoryStream(ImageFotoBase64));
                }
            }
            catch (Exception)
            {
                return Xamarin.Forms.ImageSource.FromResource(str);
            }
        }

        /// <summary>
        /// Throws on every call, so this converter supports one-way bindings only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
