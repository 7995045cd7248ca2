/*
 * Code-behind for a page that loads instructions into its view model and, on button taps, pushes
 * one of two pages, handing each the same view model instance so both work on shared state.
 */
using System;
using System.Threading.Tasks;
using JalveTo.ViewModels;
using JalveTo.Views;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyTempIDInstructions : ContentPage
    {
        ApplyTempIDViewModel _viewmodel;
        bool _userTappedCreate;
        bool _userTappedHistory;

        public ApplyTempIDInstructions()
        {
            InitializeComponent();
            BindingContext = _viewmodel = new ApplyTempIDViewModel();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // Setlabels is async void, so the constructor returns before the instructions arrive;
            // Instructions is set later and reaches the page through the binding.
            Setlabels();
        }

        public async void Setlabels()
        {
            await _viewmodel.GetTempIdInstructions();
            _viewmodel.Instructions = await _viewmodel.GetTempIdInstructions();
        }

        public async void CreateRequestClicked(object sender, EventArgs e)
        {
            // Ignores repeat taps until the push finishes plus 500 ms, so a double tap cannot push
            // the page twice.
            if (_userTappedCreate)
                return;
            _userTappedCreate = true;
            // Resets the shared view model before the push, so the new page starts from reset
            // values.
            _viewmodel.ResetValues();
            await Navigation.PushAsync(new ApplyTempIDQRPage(_viewmodel));
            await Task.Delay(500);
            _userTappedCreate = false;
        }

        public async void ViewHistoryClicked(object sender, EventArgs e)
        {
            // Same guard as the create handler, but with its own flag, so a tap on one button does
            // not block the other.
            if (_userTappedHistory)
                return;
            _userTappedHistory = true;
            _viewmodel.ResetValues();
            await Navigation.PushAsync(new ApplyTempIDPage(_viewmodel));
            await Task.Delay(500);
            _userTappedHistory = false;
        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
