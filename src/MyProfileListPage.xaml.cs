/*
 * Shows a list of profile sections from MyProfileViewModel and, when a row is tapped, opens the
 * page for that section, then logs the tap; it also announces its own appearance through
 * MessagingCenter.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.ViewModels;
using JalveTo.Models;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyProfileListPage : ContentPage
	{
		public MyProfileViewModel ViewModel => BindingContext as MyProfileViewModel;

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// This runs on every appearance, after the constructor has set BindingContext, so
			// ViewModel is available here.
			MyProfileList.ItemsSource = ViewModel.EmpProfileDetails;

			// Sends a true flag under the page's name to any subscriber for this sender type.
			MessagingCenter.Send<MyProfileListPage, bool>(this, "MyProfileListPage", true);
		}

		public MyProfileListPage()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");

			BindingContext = new MyProfileViewModel();
        }

		private void InitToolbar()
		{
			if (Device.RuntimePlatform == Device.iOS)
				return;

			ToolbarItems.Add(new ToolbarItem
			{
				Icon = "menu_icon.png",
				Command = new Command(() => { ToolbarMenu_Clicked(); }),
				Name = "Toolbar_Menu"
			});
		}
        
		private void ToolbarMenu_Clicked()
		{
		}

		private async void MyProfileList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			(sender as View).IsEnabled = false;
			// The list stays disabled and the spinner visible until navigation and logging finish,
			// so repeated taps are blocked.
			Spinner.IsVisible = true;

			// Clearing the selection lets the same row be tapped again.
			MyProfileList.SelectedItem = null;

            var _item = e.Item as Models.EmpProfile.MyProfile;

            // A COMPETENCY row matches no branch, so no page opens, but the tap is still logged
            // below.
            if (_item.listitem != "COMPETENCY" && _item.listitem != "ALLOCATION DETAILS" && _item.listitem != "ASSET DETAILS")
			{
				await Navigation.PushAsync(new MyProfileDetailPage(_item.listitem));
			}
			else if (_item.listitem == "ALLOCATION DETAILS")
			{
				await Navigation.PushAsync(new MyAllocationPage("Profile"));
			}
			else if (_item.listitem == "ASSET DETAILS")
			{
				await Navigation.PushAsync(new AssetPage(ViewModel.UserId, ViewModel.UserName, ViewModel.UserPhoto, "ASSET DETAILS", "Profile"));
			}

			Config.NewsNoonLog(_item.listitem, "", "MYPROFILE", "Category", "Page", "Version", "");

			Spinner.IsVisible = false;
			(sender as View).IsEnabled = true;
		}
    }
}
