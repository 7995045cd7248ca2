/*
 * Tints the native date picker's background with the LineColor of a CustomDatePicker. A SrcIn
 * color filter keeps the background's shape and alpha but replaces its color with the line color.
 */
using Android.Content;
using Android.Graphics;
using JalveTo.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    public class DatePickerControl : DatePickerRenderer
    {
        public DatePickerControl(Context context) : base(context)
        {

        }
        CustomDatePicker element;
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            // Only a fresh attachment is styled; replacing or detaching the element returns early.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }
            else
            {
                // This cast throws InvalidCastException if the element is a plain DatePicker
                // rather than a CustomDatePicker.
                element = (CustomDatePicker)Element;
                var nativeEditText = Control;
                PorterDuffColorFilter filter = new PorterDuffColorFilter(element.LineColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Background.SetColorFilter(filter);


            }
        }
    }
}
