/*
 * Renderer for CustomListView. It copies IsNestedListViewEnabled onto the native list's
 * NestedScrollingEnabled and keeps the vertical scrollbar permanently visible.
 */
using JalveTo.Droid.Renderer;
using JalveTo.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomListView), typeof(CustomListViewRenderer))]
namespace JalveTo.Droid.Renderer
{
    class CustomListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // Settings are applied only when an element attaches, so later changes to
            // IsNestedListViewEnabled do not reach the native list.
            if (e.NewElement != null)
            {
                var view = Element as CustomListView;
                if (view == null)
                    return;

                var listview = Control;

                if (view.IsNestedListViewEnabled)
                {
                    listview.NestedScrollingEnabled = true;
                }
                else
                {
                    listview.NestedScrollingEnabled = false;
                }
                listview.VerticalScrollBarEnabled = true;
                // With fading disabled, the scrollbar stays drawn instead of hiding after
                // scrolling stops.
                Control.ScrollbarFadingEnabled = false;
            }
        }
    }
}
