/*
 * Renders a Forms TimePicker on Android and, on first attachment, strips the native control's
 * background, margins and padding so the picker draws without a border or inset.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    public class BorderlessTimePickerRenderer : TimePickerRenderer
    {
        public static void Init() { }
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            // Styling runs only when no previous element was attached, so it is applied once at
            // setup and not on element swaps.
            if (e.OldElement == null)
            {
                Control.Background = null;

                ViewGroup.MarginLayoutParams layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);

                // The same zero-margin params go to both the renderer and the native control.
                LayoutParameters = layoutParams;
                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
