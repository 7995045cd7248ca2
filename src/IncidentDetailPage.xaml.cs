/*
 * Shows an incident form built from a passed-in ticket detail and creates the incident through the
 * view model. On iOS the editors mimic placeholder text by putting the placeholder into Text when
 * empty and clearing it on focus. Submitting checks the description, asks for confirmation, awaits
 * the view model call, then swaps the form for a done view, whose button pops the page.
 */
using System;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentDetailPage :ContentPage
    {
        /// <summary>
        /// Null when BindingContext is not an IncidentViewModel, as after the parameterless
        /// constructor.
        /// </summary>
        public IncidentViewModel ViewModel => BindingContext as IncidentViewModel;

        public IncidentDetailPage(IsolveTktDetail result)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new IncidentViewModel
            {
                Incident = result
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public IncidentDetailPage()
        {
            InitializeComponent();
        }

        
        void Handle_Focused(object sender, FocusEventArgs e)
        {
            PlaceholderEditor view = sender as PlaceholderEditor;
            // On iOS an empty editor gets the placeholder here, which the next check then clears,
            // so focus leaves it empty.
            if (string.IsNullOrEmpty(view.Text) && Device.RuntimePlatform == "iOS")
            {
                view.Text = view.Placeholder;
                view.TextColor = view.PlaceholderColor;
            }

            if (view.Text == view.Placeholder)
            {
                view.Text = "";
                view.TextColor = view.TextColor;
            }
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            PlaceholderEditor view = sender as PlaceholderEditor;
            // Restores the placeholder text when the editor is left empty on iOS.
            if (string.IsNullOrEmpty(view.Text) && Device.RuntimePlatform == "iOS")
            {
                view.Text = view.Placeholder;
                view.TextColor = view.PlaceholderColor;
            }
        }

        async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            // Disabled while the dialogs and request run, so repeated taps are ignored.
            btn.IsEnabled = false;
            
                var consumer = "JalveTo";
                var CallerId = User.Id;
            
            var SeatNumber = EmpProfile.MyProfile.seatLocation;
            // The typed seat is used only when the profile has none.
            if (SeatNumber == "" || SeatNumber == null)
            {
                SeatNumber = seatloc.Text;
            }
            
                var MachineId = assetid.Text;
                var Description = description.Text;
            
            // The literal placeholder text counts as empty, since on iOS it can sit in Text.
            if (string.IsNullOrWhiteSpace(Description) || Description == "Enter Description")
            {
                await DisplayAlert("Alert", "Please enter Description", "OK");
            }
            else
            {
                if (await DisplayAlert("", "Are you sure you want to create the incident ?", "OK", "CANCEL"))
                {
                    Spinner.IsVisible = true;
                    Spinner.IsRunning = true;
                    // Awaited so the done view appears only after the call returns.
                    await ViewModel.GetIncidentDetails(consumer, CallerId, SeatNumber, MachineId, Description);
                    
                    IncidentView.IsVisible = false;
                    submit_button.IsVisible = false;
                    DoneView.IsVisible = true;
                    Spinner.IsVisible = false;
                    Spinner.IsRunning = false;

                }
            }
            // Reached on every path, including the alert and cancel, so the button works again.
            btn.IsEnabled = true;
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
