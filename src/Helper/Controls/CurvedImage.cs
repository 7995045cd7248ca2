/*
 * Subclasses Image without adding any members or behaviour of its own.
 */
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{
    public class CurvedImage : Image
    {
        public CurvedImage()
        {
        }
    }
}
