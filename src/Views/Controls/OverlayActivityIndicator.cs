using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    /// <summary>
    /// The busy indicator laid over a whole expense page while it waits for the server.
    /// </summary>
    public class OverlayActivityIndicator : ActivityIndicator
    {
    }
}
