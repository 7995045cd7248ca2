using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    /// <summary>
    /// The card frame of the expense pop-ups (template and scan choices, the template name).
    /// </summary>
    public class ShadowFrame : Frame
    {
    }
}
