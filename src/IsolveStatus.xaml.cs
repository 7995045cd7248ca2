using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SecureStorage;
using Newtonsoft.Json;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsolveStatus : ContentPage
    {
        public ISolveViewModel ViewModel => BindingContext as ISolveViewModel;
        public IsolveStatus ()
		{
			InitializeComponent ();

			NavigationPage.SetBackButtonTitle(this, "");
            // The ViewModel property reads BindingContext, so it must be assigned before
            // InitialiseViewModel is called or ViewModel would be null.
            BindingContext = new ISolveViewModel();

            ViewModel.InitialiseViewModel();

            LvIsolve.ItemTapped += LvIsolve_ItemTapped;
		}



        async void LvIsolve_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var itemSelected = LvIsolve.SelectedItem as Models.Result;
            // Clearing the selection lets the same row be tapped again after returning.
            LvIsolve.SelectedItem = null;
            // Numbers starting with INC open IsolveTicketDetails; every other number opens
            // IsolveRequestDetails.
            if (itemSelected.number.StartsWith("INC"))
            {
                await Navigation.PushAsync(new IsolveTicketDetails(itemSelected));
            }
            else
            {
                await Navigation.PushAsync(new IsolveRequestDetails(itemSelected));
            }
                       
            (sender as View).IsEnabled = true;
        }



        void SetLabels()
        {

        }


        /// <summary>
        /// Runs each time the page becomes visible, including on return from a details page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            SetLabels();
        }
    }
}
