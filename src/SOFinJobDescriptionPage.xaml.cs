/*
 * Shows a caller-supplied description string on a Xamarin.Forms page whose binding context is a
 * new SOFinApprovalViewModel.
 */
namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SOFinJobDescriptionPage : global::Xamarin.Forms.ContentPage {
        
        public JalveTo.ViewModels.SOFinApprovalViewModel ViewModel {
            get {
                // Yields null instead of throwing if BindingContext is later set to another type.
                return this.BindingContext as JalveTo.ViewModels.SOFinApprovalViewModel;
            }
        }
        
        public SOFinJobDescriptionPage(string descp) {
            // Must run before jobdesc is set below, since it creates the XAML-named elements.
            this.InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new JalveTo.ViewModels.SOFinApprovalViewModel();
            jobdesc.Text = descp;
        }
    }
}
