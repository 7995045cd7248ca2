using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A label for long text (log details, descriptions) that wraps over as many lines as needed.
    /// </summary>
    public class MoreLabel : Label
    {
        public MoreLabel()
        {
            LineBreakMode = LineBreakMode.WordWrap;
        }
    }
}
