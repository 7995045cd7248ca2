/*
 * Collects a project, a date and comments for a comp-off request and sends them through the page's
 * view model. The constructor creates that view model and binds it, the project search page is
 * given the same instance, and the date picker stores the chosen date as dd/MM/yyyy text.
 * Submit_Clicked checks the inputs, opens the saving popup and starts SubmitCompOff, which builds
 * the request and awaits the view model. The popup's cancel button closes it and leaves the page
 * only when IsSaveSuccess is true.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels.CompOffVM;

namespace JalveTo.Views.TimeSheetCompOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetCompOffPage : ContentPage
    {
        public ViewModels.CompOffVM.TimeSheetCompOffVM viewModel;

        public TimeSheetCompOffPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            viewModel = new TimeSheetCompOffVM();
            BindingContext = viewModel;
        }

        private void Project_tapped(object sender, EventArgs e)
        {
            // Passes this page's own view model, so the search page works with the instance whose
            // ProjectID SubmitCompOff later reads.
            Navigation.PushAsync(new ProjectSearchPage(viewModel));
        }
        private async void Submit_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Et_Comments2.Text) || String.IsNullOrEmpty(ent_Project.Text))
            {
                await DisplayAlert("Alert", "Please fill all fields", "OK");
            }
            else
            {
                // This literal counts as no project chosen, and the empty check above would let it
                // through.
                if (ent_Project.Text == "--Select Project--")
                {
                    await DisplayAlert("Alert", "Please select a valid  project", "OK");
                }
                else
                {
                    viewModel.PopupImage = false;
                    viewModel.PopupViewHeader = "Saving !";
                    viewModel.SaveResponseMsg = "Saving...Please wait..";
                    viewModel.IsSavePopup = true;
                    viewModel.PopupIndicator = true;

                    // Not awaited, so Submit_Clicked returns at once; SubmitCompOff handles its
                    // own exceptions in its catch.
                    SubmitCompOff();
                }
            }
        }

        void StartTapped(object sender, System.EventArgs e)
        {
            DP_Start.Focus();
        }

        void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The quoted slashes keep '/' as the separator in any culture, so the text matches the
            // exact format SubmitCompOff parses.
            viewModel.From_Date = DP_Start.Date.ToString("dd'/'MM'/'yyyy");
        }

        private void DP_From_Unfocused(object sender, FocusEventArgs e)
        {
        }

        public async void SubmitCompOff()
        {
            try
            {
               JalveTo.Models.CompOffModels.EmpCompOffRequestDetails objcompoff = new JalveTo.Models.CompOffModels.EmpCompOffRequestDetails();
                objcompoff.empCompOffRequest=new JalveTo.Models.CompOffModels.EmpCompOffRequest();
                objcompoff.empCompOffRequest.projectId = viewModel.ProjectID;
                objcompoff.empCompOffRequest.comments = Et_Comments2.Text;
                // Throws if From_Date is null or not in dd/MM/yyyy; the catch below then logs
                // and shows an error in the saving popup set by Submit_Clicked.
                var date = DateTime.ParseExact(viewModel.From_Date, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                // The date is re-sent as yyyy-MM-dd, so "05/03/2024" becomes "2024-03-05".
                objcompoff.empCompOffRequest.requestDate = date;
                objcompoff.empCompOffRequest.invoker = "M";
                objcompoff.empCompOffRequest.empId = viewModel.UserId;
                await viewModel.SubmitComppOff(objcompoff);

            }
            catch (Exception ex)
            {
                JalveTo.Models.Config.WriteLogInfo("SubmitCompOff", ex.Message, "", "", "TimeSheetCompOffPage", "");
                viewModel.PopupIndicator = false;
                viewModel.PopupViewHeader = "Error !";
                viewModel.SaveResponseMsg = "Could not save. Please try again.";
                viewModel.BtnCancel = true;
            }
        }

        async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            viewModel.IsSavePopup = false;
            // After a failure the page stays open, so the user can correct the inputs and submit
            // again.
            if (viewModel.IsSaveSuccess==true)
                await Navigation.PopAsync();
        }

        void Et_Comments2_Focused(object sender, FocusEventArgs e)
        {
        }

        void Et_Comments2_Unfocused(object sender, FocusEventArgs e)
        {
            scrollview.ScrollToAsync(0, 0, true);
        }
    }
}
