/*
 * Lets the user pick an HR category, enter a description and submit an HR request through the view
 * model. The constructor creates the view model and calls GetHRCategories; any category selection
 * enables the submit button. After a confirmed submission the form is hidden and a done view is
 * shown, whose button leaves the page.
 */
using System;
using Rg.Plugins.Popup.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Views.Controls;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRTicketingRequestPage : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext holds anything other than a TicketingViewModel.
        /// </summary>
        public TicketingViewModel ViewModel => BindingContext as TicketingViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        public HRTicketingRequestPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Must come before the next line, because ViewModel reads BindingContext.
            BindingContext = new TicketingViewModel();
            ViewModel.GetHRCategories();
            category.SelectedIndexChanged += async (s, a) =>
            {
                submit_button.IsEnabled = true;
            };

            SetLabels();
        }

        void SetLabels()
        {
            submit_button.Text = "SUBMIT";
            DoneButton.Text = "DONE";
        }
        private void category_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            string Description = description.Text;
            // SelectedItem is null when nothing is picked, so the cast gives null and the check
            // below catches it.
            HRCategory Category = (HRCategory)category.SelectedItem;
            string AssignmentGroup = "OBLELIN - HR Solutions";

            if (Category == null)
            {
                await DisplayAlert("Alert", "Please select category", "OK");
                return;
            }

            string HRTileName = Category.HRTileName;

            // A description of only whitespace counts as empty and only raises an alert.
            if (string.IsNullOrWhiteSpace(Description))
            {
                await DisplayAlert("Alert", "Please enter description", "OK");

            }
            else
            {
                if (await DisplayAlert("", "Are you sure want to submit the HR request ?", "OK", "CANCEL"))
                {
                    // The form is swapped for the done view only after this call completes;
                    // choosing CANCEL leaves the form unchanged.
                    await ViewModel.GetHRTicketDetails(Description, Category.Category, AssignmentGroup, HRTileName);
                    HRRequest.IsVisible = false;
                    DoneView.IsVisible = true;
                }
            }
        }
        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            // Returns to the previous page on the navigation stack.
            Navigation.PopAsync();
        }
    }
}
