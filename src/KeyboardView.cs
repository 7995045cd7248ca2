using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The grid that holds the day timesheet page; on a phone it makes room for the keyboard.
    /// </summary>
    public class KeyboardView : Grid
    {
    }
}
