using System;
using System.IO;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A round photo. ImgSource takes the photo as base64 text (as the API sends it) and shows it
    /// when no Source is bound.
    /// </summary>
    public class CircularImage : Image
    {
        public static readonly BindableProperty ImgSourceProperty = BindableProperty.Create(nameof(ImgSource), typeof(string), typeof(CircularImage), null, propertyChanged: OnImgSourceChanged);

        public string ImgSource
        {
            get => (string)GetValue(ImgSourceProperty);
            set => SetValue(ImgSourceProperty, value);
        }

        static void OnImgSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (CircularImage)bindable;
            var text = newValue as string;
            if (image.Source != null || string.IsNullOrEmpty(text))
                return;
            try
            {
                var bytes = Convert.FromBase64String(text);
                image.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            catch (FormatException)
            {
            }
        }
    }
}
