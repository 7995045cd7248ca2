/*
 * Renderer for RoundedEntry. It replaces the native background with a white GradientDrawable that
 * has a light gray border, then sets the left padding from the element's Padding value.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using JalveTo.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RoundedEntry), typeof(RoundedEntryRenderer))]
namespace JalveTo.Droid.Renderer
{
    public class RoundedEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Runs only on the first attach.
            if(e.OldElement == null)
            {
                var element = Element as RoundedEntry;
                if (element == null)
                    return;
                // existingPadding is used as the stroke width. Rounded entries get a 20 px corner
                // radius and a 5 px stroke, while others get 1 px and 3 px. Both values are in
                // pixels.
                float leftCornerRadius = 20.0f;
                int existingPadding = 5;

                if (!element.IsRounded)
                {
                    leftCornerRadius = 1.0f;
                    existingPadding = 3;
                }
                else
                {
                    leftCornerRadius = 20.0f;
                    existingPadding = 5;
                }

                GradientDrawable gd = new GradientDrawable();
                gd.SetCornerRadius(leftCornerRadius);
                gd.SetStroke(existingPadding, Android.Graphics.Color.LightGray);
                gd.SetColor(Android.Graphics.Color.White.ToArgb());
                Control.SetBackground(gd);

                var paddingLeft = element.Padding;
                // Only the left padding changes; the top, right and bottom padding keep their
                // native values.
                Control.SetPadding(element.Padding, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }
    }
}
