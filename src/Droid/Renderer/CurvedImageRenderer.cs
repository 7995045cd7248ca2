/*
 * Adds nothing to the base image renderer, and its constructor is empty.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
namespace JalveTo.Droid.Renderer
{
    class CurvedImageRenderer: ImageRenderer
    {
        public CurvedImageRenderer()
            
        {
           
         
        }

    }
}
