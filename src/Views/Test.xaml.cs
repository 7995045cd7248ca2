/*
 * Code-behind for a page with no logic beyond building its XAML content.
 */
namespace JalveTo.Views
{
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Test : ContentPage
    {
        public Test()
        {
            // Builds the controls declared in the page's XAML, which is compiled at build time.
            this.InitializeComponent();
        }
    }
}
