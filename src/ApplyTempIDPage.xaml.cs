/*
 * Shows the temporary card requests fetched from the view model, newest first, and opens a detail
 * page for a tapped request. The constructor resets the view model and loads the list. OnAppearing
 * reloads it each time the page shows, so the list is refreshed after returning from the detail
 * page, and wires the OK button to pop this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyTempIDPage : ContentPage
    {
        private ApplyTempIDViewModel _viewmodel;
        List<TEMPCARDREQUEST> objTempCardList = new List<TEMPCARDREQUEST>();
        public ApplyTempIDPage(ApplyTempIDViewModel viewModel)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = _viewmodel = viewModel;
            _viewmodel.ResetValues();
            GetTempPassData();
        }

        private async void GetTempPassData()
        {
            objTempCardList = await _viewmodel.GetTempCardDetails(false);
            // Sorting by REQUESTED_DATE descending puts the most recent request at the top.
            var temp = objTempCardList.OrderByDescending(w => (w.REQUESTED_DATE)).ToList();
            History.ItemsSource = temp;
        }
        void BtnOK_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            GetTempPassData();
            // Removing before adding keeps exactly one handler, even though OnAppearing runs on
            // every reappearance.
            BtnOK.Clicked -= BtnOK_Clicked;
            BtnOK.Clicked += BtnOK_Clicked;
        }

        private async void History_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner1.IsVisible = true;
            // Clearing the selection lets the same row be tapped again after returning.
            History.SelectedItem = null;
            Spinner1.IsVisible = false;
            var item = e.Item as TEMPCARDREQUEST;
            // The detail page receives the same view model instance this page binds to.
            await Navigation.PushAsync(new ApplyTempIDDetailPage(item, _viewmodel));
            (sender as View).IsEnabled = true;
        }
        private async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
