/*
 * Subclasses TabbedPage without adding any members or behaviour of its own.
 */
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{
    public class FixedTabbedPage : TabbedPage
    {
        public FixedTabbedPage()
        {
        }
    }
}
