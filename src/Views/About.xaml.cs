using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    /// <summary>
    /// The menu's ABOUT page: the app's name and the version the shell's view model (HomeShellVM)
    /// reads from the phone.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
