/*
 * On first attachment of an EntryControl, tints the native field's background with its LineColor
 * and sets 25-pixel spacing for compound drawables. It also sets the text cursor drawable to
 * resource id 0. On API 29 and later this uses the public setter; earlier versions write the
 * TextView's private mCursorDrawableRes field through JNI.
 */
using Android.Content;
using Android.Graphics;
using JalveTo.Helper.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    public class EntryControlRenderer : EntryRenderer
    {
        public EntryControlRenderer(Context context) : base(context)
        {

        }
        EntryControl element;
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Replacing or detaching the element returns early, so styling happens once per new
            // element.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }
            else
            {
                // Do whatever you want using the configured Entry object
                element = (EntryControl)Element;
                Control.CompoundDrawablePadding = 25;
                PorterDuffColorFilter filter = new PorterDuffColorFilter(element.LineColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.Background.SetColorFilter(filter);
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
                {
                    Control.SetTextCursorDrawable(0);
                }
                else
                {
                    // Finds the field on the TextView class, where the signature "I" means a Java
                    // int. It then writes 0 into that field on this control's Java object.
                    var str = Android.Runtime.JNIEnv.GetFieldID(Android.Runtime.JNIEnv.FindClass(typeof(Android.Widget.TextView)), "mCursorDrawableRes", "I");
                    Android.Runtime.JNIEnv.SetField(Control.Handle, str, 0);
                }
            }
        }
        
    }
}
