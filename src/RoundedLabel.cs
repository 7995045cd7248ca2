using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The round count badge of list rows and tiles: a label that its RoundedLabelStyle draws.
    /// </summary>
    public class RoundedLabel : Label
    {
    }
}
