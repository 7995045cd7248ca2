/*
 * Subclasses SearchBar without adding any members or behaviour of its own.
 */
using Xamarin.Forms;
using JalveTo.Helper.Controls;

namespace JalveTo.Helper.Controls
{
    public class BorderlessSearchBar : SearchBar
    {
        public BorderlessSearchBar()
        {
        }
    }
}
