/*
 * Shows the user's profile details for a temporary ID request, checks the contact number and the
 * chosen facility location, and sends both through the view model, which returns a base64 image
 * shown as a QR code. The constructor resets the view model, fills the labels from
 * EmpProfile.MyProfile, and loads facilities if none are held yet. The picker handler stores the
 * selected location code in a field that Apply_Clicked reads, so a location must be picked before
 * applying works. On iOS, the focus handlers fake a placeholder by writing the placeholder text
 * into the entry.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyTempIDQRPage : KeyboardResizingContentPage
    {
        private ApplyTempIDViewModel _viewmodel;
        private string contact = string.Empty;
        private string location = string.Empty;
        /// <summary>
        /// Read once, when the page is created. Apply_Clicked compares the entered number against
        /// this value, and a match skips the format check.
        /// </summary>
        private string phno = EmpProfile.MyProfile.personalPhoneNumber;

        #region Constructor
        public ApplyTempIDQRPage(ApplyTempIDViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewmodel = viewModel;
            _viewmodel.ResetValues();
            AssignValuesToUI();
            CheckDataAvailble();
        }
        #endregion Constructor

        #region Methods
        private void AssignValuesToUI()
        {
            Project.Text = EmpProfile.MyProfile.projectName;
            Account.Text = EmpProfile.MyProfile.accountName;
            Seat.Text = EmpProfile.MyProfile.seatLocation;
            Num.Text = phno;
            Manager.Text = EmpProfile.MyProfile.supervisorName;
            lblEmpLocation.Text = EmpProfile.MyProfile.currentLocation;
        }

        async void CheckDataAvailble()
        {
            // Facilities are fetched only when the list is empty. Because this is async void and
            // is not awaited by the constructor, the picker may fill after the page has appeared.
            if (_viewmodel.FacilityCategory.Count <= 0)
            {
                await _viewmodel.GetFacilityDetails();
            }
        }

        public async void Apply_Clicked(System.Object sender, System.EventArgs e)
        {
            contact = Num.Text;
            // If the number is left unchanged from the profile, it is accepted without the regex
            // check. Any other text must pass IsPhoneNumber.
            if (!string.IsNullOrEmpty(Num.Text) && contact == phno)
            {
                contact = phno;

                if (!string.IsNullOrEmpty(location))
                {
                    PushData(contact, location);
                }
                else
                {
                    await DisplayAlert("Alert", "Please select location", "OK");
                }

            }
            else
            {
                contact = Num.Text;
                if (IsPhoneNumber(contact))
                {
                    if (!string.IsNullOrEmpty(location))
                    {
                        PushData(contact, location);
                        MainGrid.IsVisible = false;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Please select location", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Error", "Please enter a valid Mobile number", "OK");
                }
            }
        }

        public static bool IsPhoneNumber(string number)
        {
            if (String.IsNullOrEmpty(number) || String.IsNullOrWhiteSpace(number))
            {
                return false;
            }
            // The pattern is not anchored, so it succeeds if any substring matches. For example,
            // "(555) 123-4567", "5551234567" and "abc5551234567xyz" all pass.
            return Regex.Match(number, @"\(?\d{3}\)?-? *\d{3}-? *-?\d{4}").Success;
        }

        private async void PushData(string contact, string location)
        {
            // An empty or null response leaves the current QR image unchanged.
            var resp = await _viewmodel.PushDetails(contact, location);
            if (!string.IsNullOrEmpty(resp))
            {
                // The response is decoded as base64 image bytes. Convert.FromBase64String throws
                // FormatException for text that is not valid base64, and the stream factory runs
                // when the image loads.
                imgQR.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(resp)));
            }
        }
        #endregion Methods

        #region Events
        private void facilityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            if (picker != null)
            {
                location = string.Empty;
                // When nothing is selected, SelectedItem is null, so location becomes null and
                // Apply_Clicked shows the "select location" alert.
                location = ((LOCATION)picker.SelectedItem)?.LOCATION_CODE;
            }
        }

        void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var inputView = sender as JalveTo.Helper.Controls.EntryControl;
            // On iOS, an empty entry gets the placeholder text written into it, drawn in the
            // placeholder colour.
            if (string.IsNullOrEmpty(inputView.Text) && Device.RuntimePlatform == "iOS")
            {
                inputView.Text = inputView.Placeholder;
                inputView.TextColor = inputView.PlaceholderColor;
            }
        }

        void Handle_Focused(object sender, FocusEventArgs e)
        {
            var inputView = sender as JalveTo.Helper.Controls.EntryControl;
            if (string.IsNullOrEmpty(inputView.Text) && Device.RuntimePlatform == "iOS")
            {
                inputView.Text = inputView.Placeholder;
                inputView.TextColor = inputView.PlaceholderColor;
            }

            // Clears the simulated placeholder on focus, so typing starts from empty text.
            if (inputView.Text == inputView.Placeholder)
            {
                inputView.Text = "";
                inputView.TextColor = inputView.TextColor;
            }

        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var inputView = sender as JalveTo.Helper.Controls.EntryControl;
            if (string.IsNullOrEmpty(inputView.Text) && Device.RuntimePlatform == "iOS")
            {
                inputView.Text = inputView.Placeholder;
                inputView.TextColor = inputView.PlaceholderColor;
            }
        }

        async void BackTapped(Xamarin.Forms.Page obj)
        {
            // Removes this page from the navigation stack and returns to the previous page.
            await Navigation.PopAsync();
        }
        #endregion Events
    }
}
