/*
 * Picker subclass adding a bindable LineColor property that defaults to transparent. Nothing in
 * this class reads the value, so whatever draws the line must.
 */
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{
    public class PickerControl: Picker
    {
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor),typeof(Color),typeof(PickerControl),Color.Transparent);

        public PickerControl()
        {
        }

        public Color LineColor
        {
            get=>(Color)GetValue(LineColorProperty);
            set=>SetValue(LineColorProperty,value);
        }

     }
}
