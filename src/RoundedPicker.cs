using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The picker with a rounded border used on the time sheet.
    /// </summary>
    public class RoundedPicker : Picker
    {
    }
}
