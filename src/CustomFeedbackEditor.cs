using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The multi-line comment box of the feedback and time forms.
    /// </summary>
    public class CustomFeedbackEditor : Editor
    {
    }
}
