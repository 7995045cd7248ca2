/*
 * Subclasses SearchBar without adding any members or behaviour of its own.
 */
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{ 
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
} 
