/*
 * Renderer for every TabbedPage that shrinks the bottom tab titles. After the element attaches, it
 * searches the renderer's children and grandchildren for a BottomNavigationView. Each menu title
 * is then replaced with a spannable copy scaled by a RelativeSizeSpan, so labels draw at 70% of
 * their size, for example 14sp becomes 9.8sp.
 */
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using JalveTo.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(TabbedPage), typeof(MyTabbedPageRenderer))]
namespace JalveTo.Droid.Renderer
{
    public class MyTabbedPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer
    {
        Context context;
        public MyTabbedPageRenderer(Context context) : base(context)
        {
            this.context = context;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);

            // Runs only on the first attach, so titles are not scaled twice.
            if (e.OldElement == null && e.NewElement != null)
            {
                // The search goes only two levels deep; a navigation view nested further down is
                // not found and its titles stay unchanged.
                for (int i = 0; i <= ViewGroup.ChildCount - 1; i++)
                {
                    Android.Views.ViewGroup viewGroup = ViewGroup.GetChildAt(i) as Android.Views.ViewGroup;
                    if (viewGroup != null)
                    {
                        for (int j = 0; j <= viewGroup.ChildCount - 1; j++)
                        {
                            Android.Support.Design.Widget.BottomNavigationView bottomNavigationView = viewGroup.GetChildAt(j) as Android.Support.Design.Widget.BottomNavigationView;
                            if (bottomNavigationView != null)
                            {
                                for (int v = 0; v < bottomNavigationView.Menu.Size(); v++)
                                {
                                    IMenuItem menuItem = bottomNavigationView.Menu.GetItem(v);
                                    // ToString drops any spans already on the title, so only the
                                    // size span applies to the new text.
                                    SpannableString spannableString = new SpannableString(menuItem.TitleFormatted.ToString());
                                    spannableString.SetSpan(new RelativeSizeSpan(0.7f), 0, spannableString.Length(), SpanTypes.ExclusiveExclusive);
                                    menuItem.SetTitle(spannableString);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
