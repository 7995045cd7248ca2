/*
 * Shows sales order headers from an SOApprovalViewModel, filters them by the typed SOID and opens
 * a detail page for a tapped row. Data loads when the page is built, and reloads on appearing only
 * while App.IsSOBack is set.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;
using JalveTo.Models;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOApprovalReportPage : ContentPage
    {
        public SOApprovalViewModel ViewModel => BindingContext as SOApprovalViewModel;
        public string AllocStartDt { get; private set; }

        public SOApprovalReportPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Must come before any use of ViewModel, which casts BindingContext and would
            // otherwise be null.
            BindingContext = new SOApprovalViewModel();

            LblSearch.Placeholder = "Search by SOID";
            LblSearch.TextChanged += LblSearch_TextChanged;
            ViewModel.refresh();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (App.IsSOBack)
            {
                await ViewModel.refresh();
                SOListView.ItemsSource = ViewModel.SORMGDetails;
            }
        }

        private void LblSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                SOListView.ItemsSource = ViewModel.SORMGDetails;
            else
            {
                var keyword = e.NewTextValue.ToLower();
                // Lower-casing both sides makes this a case-insensitive substring match, so typing
                // "ab" keeps an SO_ID of "SO-AB12".
                SOListView.ItemsSource = ViewModel.SORMGDetails.Where(x => x.SO_ID.ToLower().Contains(keyword));
            }
        }

        async void SOList_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the flag stops OnAppearing from reloading after the detail page returns.
            // The tapped list stays disabled until PushAsync completes, which blocks repeated
            // taps.
            App.IsSOBack = false;
            (sender as View).IsEnabled = false;

            var item = e.Item as SO_HDR;

            SOListView.SelectedItem = null;

            await Navigation.PushAsync(new SOApprovalDetailPage(item));

            // Empty text raises TextChanged, which puts the full list back.
            LblSearch.Text = "";

            (sender as View).IsEnabled = true;
        }
    }
}
