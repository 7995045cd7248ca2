/*
 * List cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.ChatBotCells
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OutgoingCell : ViewCell
	{
		public OutgoingCell ()
		{
			// Builds the views the XAML declares.
			InitializeComponent ();
		}
	}
}
