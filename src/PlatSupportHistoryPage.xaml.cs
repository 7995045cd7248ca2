/*
 * Shows a support-ticket history screen where a switch flips between open and closed ticket lists,
 * a More link leads to a new-ticket flow, and a tapped ticket opens its detail page. The
 * constructor sets the view model as binding context and starts on the open list. The toggle
 * handler decides which list to show from flagClosed alone, not from the switch's value.
 * OnAppearing checks the network, reloads data through the view model, and picks which panels to
 * show from whether data arrived, the VIP flag, both list counts and flagClosed.
 */
using System;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlatSupportHistoryPage : ContentPage
    {
        /// <summary>
        /// True while the closed list is the one showing; both the toggle handler and OnAppearing
        /// read it, so the chosen list is kept when the page reappears.
        /// </summary>
        private bool flagClosed;
        private bool flagOpen;

        public PlatSupportHistoryPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PlatSupportHistoryPageVM();
            GC.Collect();
            // Starts on the open list, matching flagClosed being set to false just below.
            ViewModel.CloseTicketsVisible = false;
            ViewModel.OpenTicketsVisible = true;
            flagClosed = false;
            flagOpen = true;
            // The handler ignores the switch's new value and only inverts flagClosed, so the
            // switch and the shown list stay in step only while every toggle passes through here.
            Toggle.Toggled += switcher_Toggled;
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // One recognizer is shared by More and MoreNodata, so both links reach
            // Registration_Tapped through the same SingleClickHandle wrapper.
            tapGesture.Tapped += new SingleClickHandle(Registration_Tapped).Click;
            More.GestureRecognizers.Add(tapGesture);
            MoreNodata.GestureRecognizers.Add(tapGesture);
        }

        private void switcher_Toggled(object sender, ToggledEventArgs e)
        {
            // Example: with flagClosed false, a toggle hides the open list, sets the label to
            // "Closed", shows the closed list and sets flagClosed to true; NoData also shows if
            // ClosedTicketsFinal has 0 items.
            if (flagClosed)
            {
                ViewModel.CloseTicketsVisible = false;
                toggle_Label.Text = "Open";
                // NoData tracks whether the list now shown is empty, so it has to be reset on
                // every toggle.
                if (ViewModel.OpenTicketsFinal.Count == 0)
                {
                    ViewModel.OpenTicketsVisible = true;
                    flagClosed = false;
                    NoData.IsVisible = true;
                    return;
                }
                ViewModel.OpenTicketsVisible = true;
                NoData.IsVisible = false;
                flagClosed = false;
                return;
            }

            ViewModel.OpenTicketsVisible = false;
            toggle_Label.Text = "Closed";
            if (ViewModel.ClosedTicketsFinal.Count == 0)
            {
                ViewModel.CloseTicketsVisible = true;
                flagClosed = true;
                NoData.IsVisible = true;
                return;
            }
            ViewModel.CloseTicketsVisible = true;
            NoData.IsVisible = false;
            flagClosed = true;
        }

        private async void Registration_Tapped(object sender, EventArgs e)
        {
            App.IsNetOn = true;
            // When the network is unreachable the page stays put, and the alert appears only if
            // App.IsAlertToBeShown is set.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                if (App.IsAlertToBeShown)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                }
                return;
            }
            await Navigation.PushAsync(new PlatSupportSelectCategory());
        }

        private async void OpenTicketsListItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The selection is read first and then cleared, so the same row can be tapped again
            // after returning; the list stays disabled while the push runs, which blocks a second
            // tap.
            CommonClassForOpenAndClosed selectedTicket = OpenTickets.SelectedItem as CommonClassForOpenAndClosed;
            OpenTickets.SelectedItem = null;
            await Navigation.PushAsync(new PlatSupportDetailPage(selectedTicket));
            (sender as View).IsEnabled = true;
        }

        private async void ClosedTicketsListItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            CommonClassForOpenAndClosed selectedTicket = CloseTickets.SelectedItem as CommonClassForOpenAndClosed;
            CloseTickets.SelectedItem = null;
            await Navigation.PushAsync(new PlatSupportDetailPage(selectedTicket));
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Recasts BindingContext on each read, so it yields null if BindingContext is replaced by
        /// an object of another type.
        /// </summary>
        public PlatSupportHistoryPageVM ViewModel
        {
            get
            {
                return BindingContext as PlatSupportHistoryPageVM;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        protected void BackButtonPressedEventArgs()
        {
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from the detail or category page, so
            // the lists are reloaded each time.
            if (DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                await ViewModel.InitialiseViewModel();
                // A missing Historydata or missing ticket details shows the service-error panel
                // with App.errorMessage instead of any list.
                if (ViewModel.Historydata != null && ViewModel.Historydata.SNTicketDetaiels != null)
                {
                    // Only VIP details get the ticket lists; any other case shows the
                    // NotApplicable panel.
                    if (ViewModel.Historydata.SNTicketDetaiels != null && ViewModel.Historydata.SNTicketDetaiels.isVIP)
                    {
                        // An empty open list shows NoData (unless a non-empty closed list is showing)
                        // but keeps the switch and the More link available, so closed tickets can
                        // still be viewed.
                        if (ViewModel.OpenTicketsFinal != null && ViewModel.OpenTicketsFinal.Count == 0
                            && (!flagClosed || ViewModel.ClosedTicketsFinal == null || ViewModel.ClosedTicketsFinal.Count == 0))
                        {
                            NoData.IsVisible = true;
                            SwitchGrid.IsVisible = true;
                            More.IsVisible = true;
                            CloseTickets.ItemsSource = ViewModel.ClosedTicketsFinal;
                            OpenTickets.ItemsSource = ViewModel.OpenTicketsFinal;
                        }
                        else if (ViewModel.OpenTicketsFinal != null && ViewModel.ClosedTicketsFinal != null && ViewModel.ClosedTicketsFinal.Count == 0 && ViewModel.OpenTicketsFinal.Count == 0)
                        {
                            ViewModel.IsCountNull = true;
                            MoreNodata.IsVisible = true;
                            NoInternet.IsVisible = false;
                        }
                        else if (ViewModel.ClosedTicketsFinal != null && ViewModel.ClosedTicketsFinal.Count == 0 && flagClosed)
                        {
                            NoData.IsVisible = true;
                            SwitchGrid.IsVisible = true;
                            More.IsVisible = true;
                            CloseTickets.ItemsSource = ViewModel.ClosedTicketsFinal;
                            OpenTickets.ItemsSource = ViewModel.OpenTicketsFinal;
                        }
                        else
                        {
                            ViewModel.IsCountNull = false;
                            NoInternet.IsVisible = false;
                            NoData.IsVisible = false;
                            SwitchGrid.IsVisible = true;
                            More.IsVisible = true;
                            // Only the list that matches flagClosed is made visible; the other
                            // keeps whatever visibility the toggle handler last gave it.
                            if (!flagClosed)
                            {
                                ViewModel.OpenTicketsVisible = true;
                            }
                            else
                            {
                                ViewModel.CloseTicketsVisible = true;
                            }
                            CloseTickets.ItemsSource = ViewModel.ClosedTicketsFinal;
                            OpenTickets.ItemsSource = ViewModel.OpenTicketsFinal;
                        }
                    }
                    else
                    {
                        NoInternet.IsVisible = false;
                        NotApplicable.IsVisible = true;
                    }
                }
                else
                {
                    ServiceError.IsVisible = true;
                    Service.Text = App.errorMessage;
                }
            }
            else
            {
                // Without a network no data is loaded; the view model's NoInternet flag is set
                // alongside the panel before the alert.
                NoInternet.IsVisible = true;
                ViewModel.NoInternet = true;
                await DisplayAlert("Platinum Support", "Please check you internet connection", "OK");
            }
        }
    }
}
