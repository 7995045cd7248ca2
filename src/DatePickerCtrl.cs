using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The date picker of the absence request form: a line colour for the phone's renderer
    /// (Droid/Renderer/DatePickerCtrlRenderer) and IsEnabledText, which the form clears with
    /// IsEnabled when a date follows another.
    /// </summary>
    public class DatePickerCtrl : DatePicker
    {
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(DatePickerCtrl), Color.Black);
        public static readonly BindableProperty IsEnabledTextProperty = BindableProperty.Create(nameof(IsEnabledText), typeof(bool), typeof(DatePickerCtrl), true);

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public bool IsEnabledText
        {
            get => (bool)GetValue(IsEnabledTextProperty);
            set => SetValue(IsEnabledTextProperty, value);
        }
    }
}
