/*
 * Code-behind for a page listing pending comp-off requests: it creates and initialises its view
 * model, sets the page labels and opens a detail page for a tapped request. The list is disabled
 * while the detail page is pushed, and the view model is refreshed each time the page appears.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompoffPending : ContentPage
    {
        /// <summary>
        /// Gives null when BindingContext is not a CompoffPendingViewModel, so it works only after
        /// the constructor assigns one.
        /// </summary>
        public CompoffPendingViewModel ViewModel => BindingContext as CompoffPendingViewModel;

        public CompoffPending()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            // Must come before InitialiseViewModel, because ViewModel reads the binding context.
            BindingContext = new CompoffPendingViewModel();
            GC.Collect();
            ViewModel.InitialiseViewModel();
            LVPending.ItemTapped += LVPending_ItemTapped;
            SetLabels();
        }

        private void SetLabels()
        {
            Heading.Text = string.Format("Compoff Request");
            Filter_Label.Text = "FILTER";
            Search_Label.Text = "SEARCH";
        }
        private async void LVPending_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            //Disable the Whole List on ItemSelected(Not only Tapped). To disable till the next page is pushed.
            (sender as View).IsEnabled = false;
            // The request is read before SelectedItem is cleared on the next line; reading it
            // afterwards would give null.
            var item = LVPending.SelectedItem as CompOffPendingRequest;
            LVPending.SelectedItem = null;
            await Navigation.PushAsync(new CompoffPendingDetailPage(item));
            (sender as View).IsEnabled = true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including the return from the detail page, so the list
            // reloads then.
            ViewModel.refresh();
        }
    }
}
