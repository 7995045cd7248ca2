/*
 * Shows the e-settlement report list from a freshly created view model, reloading it on
 * reappearance only while the app-wide approval flag is set, and opens a detail page for a tapped
 * invoice.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ESettlementReportPage : ContentPage
	{
		public ESettlementViewModel ViewModel => BindingContext as ESettlementViewModel;
		public ESettlementReportPage()
		{

			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = new ESettlementViewModel();
			// Must follow the BindingContext assignment, since ViewModel is a cast of it and would
			// be null before.
			ViewModel.InitialiseViewModel();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (App.IsEsettlementApprove)
			{
				ViewModel.InitialiseViewModel();
			}
		}
		async void ESettlementList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Cleared before navigating, so returning from the detail page skips the reload unless
			// something sets the flag again.
			App.IsEsettlementApprove = false;
			(sender as View).IsEnabled = false;
			var item = ESettlementList.SelectedItem as PendingInvoices;
			// Clearing the selection lets the same invoice be tapped again later.
			ESettlementList.SelectedItem = null;
			await Navigation.PushAsync(new ESettlementDetailPage(item));
			(sender as View).IsEnabled = true;
		}
	}
}
