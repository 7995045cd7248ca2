using Xamarin.Forms;

namespace JalveTo.Helper
{
    /// <summary>
    /// A date picker drawn with only an underline, in LineColor.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(CustomDatePicker), Color.Transparent);

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }
    }
}
