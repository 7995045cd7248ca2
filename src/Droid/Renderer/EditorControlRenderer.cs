/*
 * Whenever the native control exists after an element change, tints its background with the
 * LineColor of an EditorControl using a SrcIn color filter.
 */
using Android.Content;
using Android.Graphics;
using JalveTo.Helper;
using JalveTo.Helper.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    public class EditorControlRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {


                // The cast assumes an EditorControl; any other Editor throws here.
                PorterDuffColorFilter filter = new PorterDuffColorFilter(((EditorControl)this.Element).LineColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Background.SetColorFilter(filter);


            }
        }
    }
}
