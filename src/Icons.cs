using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A label that shows one of the FontHelper glyphs (file kinds, search, filter): its text is
    /// drawn in the icon font.
    /// </summary>
    public class Icons : Label
    {
        public Icons()
        {
            FontFamily = "FontAwesome";
        }
    }
}
