using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A comment box that shows Placeholder in PlaceholderColor while it is empty.
    /// </summary>
    public class PlaceholderEditor : Editor
    {
    }
}
