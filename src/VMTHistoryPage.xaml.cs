/*
 * Shows a list of requests and opens a detail page for a tapped one, passing that request's id as
 * a string; a half-second flag blocks repeated taps from stacking detail pages.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models.VMTRequest;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTHistoryPage : ContentPage
    {
        private VMTLIstViewModel ViewModel;
        private bool _userTapped;
        public VMTHistoryPage()
        {
            InitializeComponent();
            BindingContext = ViewModel = new VMTLIstViewModel();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            ViewModel.InitialiseViewModel();
        }

        private async void RequestTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the highlight so the tapped row does not stay selected.
            MyRequestListView.SelectedItem = null;
            // Taps within 500 ms of the previous one are ignored.
            if (_userTapped)
            { return; }
            _userTapped = true;
            Request current = (Request)e.Item;
            // The push is not awaited, so the flag resets after the fixed delay, not when
            // navigation finishes.
            _ = Navigation.PushAsync(new VmtHistoryDetails(current.request_id.ToString()));
            await Task.Delay(500);
            _userTapped = false;

        }
    }
}
