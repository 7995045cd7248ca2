/*
 * Renderer for PickerControl. It tints the native picker's background, which draws the underline,
 * with the control's LineColor.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using JalveTo.Droid.Renderer;
using JalveTo.Helper.ControlExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JalveTo.Helper.Controls.PickerControl), typeof(PickerControlRenderer))]
namespace JalveTo.Droid.Renderer
{
    public class PickerControlRenderer : PickerRenderer
    {
        JalveTo.Helper.Controls.PickerControl element;
        public PickerControlRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // Styling is applied only when an element is first attached, so later LineColor
            // changes are not picked up.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }
            else
            {
                element = (JalveTo.Helper.Controls.PickerControl)Element;
                var control = Control;
                // SrcIn keeps the shape and alpha of the background and replaces its colour. For
                // example, a red LineColor draws a red underline.
                PorterDuffColorFilter porterDuffColorFilter = new PorterDuffColorFilter(element.LineColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Background.SetColorFilter(porterDuffColorFilter);
            }


        }
    }
}
