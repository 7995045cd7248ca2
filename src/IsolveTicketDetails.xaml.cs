/*
 * Shows a passed-in Result: the constructor wraps it in a new ISolveViewModel as binding context,
 * and each appearance initialises that view model, then writes the result's number into a label.
 */
using System.Linq;
using JalveTo.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsolveTicketDetails : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext is ever set to something other than an ISolveViewModel.
        /// </summary>
        public ISolveViewModel ViewModel => this.BindingContext as ISolveViewModel;
        public IsolveTicketDetails(Result result)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new ISolveViewModel
            {
                IslvInc = result, //Getting selected Isolve Result from the prev page
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.InitialiseViewModel();
            // Runs after InitialiseViewModel, so the label reads the view model once initialised.
            SetLabels();
        }

        private void SetLabels()
        {
            // A number of 42 gives the text " #42".
            Claim_label.Text = " #" + ViewModel.IslvInc.number;
        }

    }
}
