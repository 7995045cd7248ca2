using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A label that shows one of the FontHelper icon glyphs (filter, search ...).
    /// </summary>
    public class Icons : Label
    {
    }
}
