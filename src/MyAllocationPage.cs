/*
 * Loads the user's allocations through the view model and shows them in two lists: entries whose
 * end date is still ahead go to AllocationView, and every entry, latest end date first, goes to
 * AllocationHistory. The History switch sets the view model's IsOpen/IsClosed flags and recolors
 * LblHistory. OnAppearing restores the closed state and, when the page came from "Profile",
 * broadcasts a MessagingCenter message.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class MyAllocationPage : global::Xamarin.Forms.ContentPage {
		/// <summary>
		/// Null if BindingContext is not a MyAllocationDetailsViewModel; the constructor sets one
		/// before anything reads it.
		/// </summary>
		public global::JalveTo.ViewModels.MyAllocationDetailsViewModel ViewModel {
			get {
				return this.BindingContext as global::JalveTo.ViewModels.MyAllocationDetailsViewModel;
			}
		}
		private System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();
	
		private string _page = string.Empty;
	
		/// <summary>
		/// Only the value "Profile" changes behavior, in OnAppearing.
		/// </summary>
		public MyAllocationPage(string page = "") {
			this.InitializeComponent();
			this._page = page;
			global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
			// Must come before GetMyAllocationDetails, which calls through ViewModel.
			this.BindingContext = new global::JalveTo.ViewModels.MyAllocationDetailsViewModel();
			this.GetMyAllocationDetails();
			History.Toggled += W_Switch_Toggled;
		}
	
	
		/// <summary>
		/// Returns null when the key is missing; callers cast the result to Color.
		/// </summary>
		private object GetThemeColor(string key) {
			object obj;
			global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out obj);
			return obj;
		}
	
		protected override async void OnAppearing() {
			base.OnAppearing();
			LblHistory.TextColor = (global::Xamarin.Forms.Color)GetThemeColor("LineGrayColor");
			// Each appearance applies the same state as the switch's off branch.
			ViewModel.IsClosed = true;
			ViewModel.IsOpen = false;
			if (this._page == "Profile") {
				global::Xamarin.Forms.MessagingCenter.Send<MyAllocationPage, bool>(this, "MyAllocationPage", true);
			}
		}
	
		private void W_Switch_Toggled(object sender, global::Xamarin.Forms.ToggledEventArgs e) {
			if (History.IsToggled) {
				LblHistory.TextColor = (global::Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor");
				ViewModel.IsClosed = false;
				ViewModel.IsOpen = true;
			} else {
				LblHistory.TextColor = (global::Xamarin.Forms.Color)GetThemeColor("LineGrayColor");
				ViewModel.IsClosed = true;
				ViewModel.IsOpen = false;
			}
		}
	
		private async void GetMyAllocationDetails() {
			// An alert is shown when the response or its nested list is null; an empty list leaves
			// both lists unchanged.
			var allocDetails = await ViewModel.GetMyAllocation();
			if (allocDetails != null && allocDetails.ResourceProjAllocation != null && allocDetails.ResourceProjAllocation.ResourceAllocation != null) {
				if (allocDetails.ResourceProjAllocation.ResourceAllocation.Count > 0) {
					var items = allocDetails.ResourceProjAllocation.ResourceAllocation.OrderByDescending(o => o.allocEndDate).ToList();
					// Deferred query: with end dates of yesterday and next month, both appear in
					// history but only next month here, and DateTime.Now is read when the list
					// enumerates it.
					var visibleItems = items.Where(w => Convert.ToDateTime(w.allocEndDate) > DateTime.Now);
					if (visibleItems != null) {
						AllocationView.ItemsSource = visibleItems;
					} else {
						await Application.Current.MainPage.DisplayAlert("Alert", "Some error occured.Please try later", "OK");
					}
					if (items != null) {
						AllocationHistory.ItemsSource = items;
					} else {
						await Application.Current.MainPage.DisplayAlert("Alert", "Some error occured.Please try later", "OK");
					}
				}
			} else {
				await Application.Current.MainPage.DisplayAlert("Alert", "Some error occured.Please try later", "OK");
			}
		}
	
		private async void Allocation_Tapped(object sender, global::Xamarin.Forms.ItemTappedEventArgs e) {
			(sender as View).IsEnabled = false;
			// Clears the selection highlight after each tap.
			AllocationView.SelectedItem = null;
			(sender as View).IsEnabled = true;
		}
	
		private async void Allocation_Tap(object sender, global::Xamarin.Forms.ItemTappedEventArgs e) {
			(sender as View).IsEnabled = false;
			AllocationHistory.SelectedItem = null;
			(sender as View).IsEnabled = true;
		}
	
		private async void BackTapped(global::Xamarin.Forms.Page obj) {
			// Pops this page with animation.
			await Navigation.PopAsync(true);
		}
	}
}
