/*
 * Restyles the native search view behind a Forms SearchBar. It tints the magnifier icon white,
 * sets a minimum size on the close button and makes the search plate transparent. Each part is
 * reached by looking up a framework id by its name and then finding the child view with that id.
 * The icon lookup uses null-conditional calls, so a missing icon is skipped silently.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalveTo.Droid.Renderer
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
       

            // Getting the magnifier icon
            (Control?.FindViewById(Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null)) as global::Android.Widget.ImageView)?.SetColorFilter(Xamarin.Forms.Color.White.ToAndroid());

            // Getting the close icon
            var closeButton = (Control?.FindViewById(Context.Resources.GetIdentifier("android:id/search_close_btn", null, null)));

            // SetMinimumHeight and SetMinimumWidth take raw pixels, so 20 is not scaled by screen
            // density.
            closeButton.SetMinimumHeight(20);
            closeButton.SetMinimumWidth(20);

            var searchPlateId = Resources.GetIdentifier("android:id/search_plate", null, null);
            var searchPlate = Control.FindViewById(searchPlateId);
            // The plate is recolored only if the lookup found it.
            if(searchPlate != null)
            {
                searchPlate.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            }

        }
    }
}
