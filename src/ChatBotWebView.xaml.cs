/*
 * Xamarin.Forms page whose whole content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatBotWebView : ContentPage
	{
		public ChatBotWebView()
		{
			// Named XAML elements stay null until this call.
			InitializeComponent();
		}
	}
}
