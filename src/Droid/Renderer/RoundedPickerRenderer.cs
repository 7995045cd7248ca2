/*
 * Renderer for CustomPicker. On the first attach, it gives the native picker a white background
 * with a 20 px corner radius and a 5 px light gray border, and sets a 50 px left padding. The top,
 * right and bottom padding are kept.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using JalveTo.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(RoundedPickerRenderer))]
namespace JalveTo.Droid.Renderer
{
    class RoundedPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if(e.OldElement== null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetCornerRadius(20);
                gd.SetStroke(5, Android.Graphics.Color.LightGray);
                gd.SetColor(Android.Graphics.Color.White.ToArgb());
                Control.SetBackground(gd);
                Control.SetPadding(50, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }
    }
}
