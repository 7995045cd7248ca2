using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The time picker of the time sheet rows, drawn without border or padding by the phone's
    /// renderer (Droid/Renderer/BorderlessTimePickerRenderer).
    /// </summary>
    public class BorderlessTimePicker : TimePicker
    {
    }
}
