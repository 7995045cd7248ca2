using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The borderless text field of the forms.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
