/*
 * Shows one request: the constructor wraps the given Models.Result in a new ISolveViewModel as
 * binding context, and each time the page appears it initialises that view model and then writes
 * the request number into the claim label.
 */
using JalveTo.Helper;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
namespace JalveTo
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsolveRequestDetails : ContentPage
    {
        public IsolveRequestDetails(Models.Result result)
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new ISolveViewModel() { IslvReq = result };
        }

        /// <summary>
        /// The cast yields null if BindingContext is replaced by another type.
        /// </summary>
        public ISolveViewModel ViewModel => (BindingContext as ISolveViewModel);

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns from pushed pages.
            ViewModel.InitialiseViewModel();
            SetLabels();

        }
        private void SetLabels()
        {

            // A number of 42 gives " #42".
            Claim_label.Text =" #"+ ViewModel.IslvReq.number;
        }
    }
}
