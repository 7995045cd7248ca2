/*
 * Shows a list of ticketing menu entries and sends each tap to a matching page. The constructor
 * binds a new TicketingViewModel and fills the list from its GetTicketingList result. A tap
 * disables the tapped view and shows a spinner. It then pushes the page whose label matches the
 * entry and logs the entry through Config.NewsNoonLog. Finally it restores the view and hides the
 * spinner.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace JalveTo
{
    public partial class TicketingListPage : ContentPage
    {
        TicketingViewModel _viewmodel = new TicketingViewModel();
        ObservableCollection<Ticketing> TicketingDetails;
        public TicketingViewModel ViewModel => BindingContext as TicketingViewModel;

        public TicketingListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new TicketingViewModel();
            // ViewModel reads BindingContext, so the assignment above must come first or this line
            // would dereference null.
            this.TicketingList.ItemsSource = ViewModel.GetTicketingList();

        }

        private void InitToolbar()
        {
            // On iOS no menu item is added, while other platforms get a toolbar menu button.
            if (Device.RuntimePlatform == Device.iOS)
                return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => { ToolbarMenu_Clicked(); }),
                Name = "Toolbar_Menu",
            });
        }
        private void ToolbarMenu_Clicked()
        {
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        async void TicketingList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner.IsVisible = true;
            // Clearing the selection keeps the row from staying highlighted when the user comes
            // back.
            TicketingList.SelectedItem = null;

            var item = e.Item as Ticketing;
            // Labels are compared exactly and case-sensitively, so an entry that matches none of
            // the four pushes nothing but is still logged below.
            if (item.listitem == "HR REQUEST")
            {
             await   Navigation.PushAsync(new HRTicketingRequestPage());
            }
            if (item.listitem == "iSOLVE TICKET STATUS")
            {
                await Navigation.PushAsync(new IsolveStatus());
            }
            if (item.listitem == "CREATE iSOLVE TICKET")
            {
                await Navigation.PushAsync(new IncidentPage());
            }
            if (item.listitem == "HELPDESK")
            {
                await Navigation.PushAsync(new ContactHelpdeskPage());
            }
            Config.NewsNoonLog(item.listitem, "", "TICKETING", "Category", "Page", "Version", "");
            Spinner.IsVisible = false;
            (sender as View).IsEnabled = true;
        }

    }
}
