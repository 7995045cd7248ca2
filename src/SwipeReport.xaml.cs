/*
 * Builds a tabbed page whose constructor loads its compiled XAML, then sets the back-button title
 * that pages pushed above it show.
 */
namespace JalveTo {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeReport : global::Xamarin.Forms.TabbedPage {
        
        public SwipeReport() {
            this.InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
