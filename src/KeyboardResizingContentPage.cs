/*
 * A Xamarin.Forms content page subclass that adds one public flag, true by default.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public class KeyboardResizingContentPage : ContentPage
    {
        public bool CancelTouchesView = true;
    }
}
