using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    /// <summary>
    /// An entry drawn with an underline in LineColor and room for an icon at ImagePosition; icons
    /// beside it are ImageSize wide and high.
    /// </summary>
    public class ImageEntry : Entry
    {
        public const double ImageSize = 25;

        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(ImageEntry), Color.Transparent);
        public static readonly BindableProperty ImagePositionProperty = BindableProperty.Create(nameof(ImagePosition), typeof(ImagePosition), typeof(ImageEntry), ImagePosition.None);

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public ImagePosition ImagePosition
        {
            get => (ImagePosition)GetValue(ImagePositionProperty);
            set => SetValue(ImagePositionProperty, value);
        }
    }
}
