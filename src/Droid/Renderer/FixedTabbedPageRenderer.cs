/*
 * Each time a child view is added to the tabbed page and that child is a TabLayout, switches it to
 * fixed mode so all tabs show at once instead of scrolling.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Views;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xamarin.Forms.Platform.Android;

namespace  JalveTo.Droid.Renderer
{
    public class FixedTabbedPageRenderer : TabbedPageRenderer
    {
        public FixedTabbedPageRenderer(Context context) : base(context)
        {
        }
        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);

            var tl = child as TabLayout;
            if (tl != null)
            {
                tl.TabMode = TabLayout.ModeFixed;
            }
        }
    }
}
