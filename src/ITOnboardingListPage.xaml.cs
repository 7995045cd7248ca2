/*
 * Shows the IT onboarding sections as a list bound to a NewEmployeeDetailsVM created in the
 * constructor, and sends a tapped row to a page chosen by the row's label text. Each time the page
 * appears, it turns off the view model's popup and description flags, then broadcasts a
 * MessagingCenter message. Detail pages get either the shared view model or the employee id,
 * display name and photo taken from its PersonalDetails.
 */
using Microsoft.AppCenter.Crashes;
using System;
using JalveTo.Models.ITOnboarding;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ITOnboardingListPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor; OnAppearing and the tap handler both read it.
        /// </summary>
        NewEmployeeDetailsVM viewModel;

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing also runs when returning from a pushed page, so this clears popups left
            // open on an earlier visit.
            viewModel.IsEnableContactInfoPopup = viewModel.IsEnableGeneralInfoPopup = false;
            viewModel.IsDescription = false;
            MessagingCenter.Send(this, "ITOnboardingListPage", true);
        }

        public ITOnboardingListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            viewModel = new NewEmployeeDetailsVM();
            BindingContext = viewModel;
        }

        async void ITOnboardingList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner.IsVisible = true;
            // Clearing the selection removes the row highlight after a tap.
            GeneralList.SelectedItem = null;

            MyDetails item = e.Item as MyDetails;
            // Any label other than the three named ones opens the generic detail page, which
            // receives the label and this same view model instance.
            if (item.listitem != "Asset Details" && item.listitem != "Reportee Details" && item.listitem != "Project Details")
            {
                // Until PersonalDetails is set, a tap only shows and hides the spinner and
                // navigates nowhere.
                if (viewModel.PersonalDetails != null)
                    await Navigation.PushAsync(new ITOnboardingDetailPage(item.listitem, viewModel));
            }
            else if (item.listitem == "Asset Details")
            {
                if (viewModel.PersonalDetails != null)
                    await Navigation.PushAsync(new AssetPage(viewModel.PersonalDetails.empId, viewModel.PersonalDetails.displayName, viewModel.UserPhoto, "Asset Details", "Profile"));
            }
            else if (item.listitem == "Reportee Details")
            {
                if (viewModel.PersonalDetails != null)
                    await Navigation.PushAsync(new ReporteePage(viewModel.PersonalDetails.empId, viewModel.PersonalDetails.displayName, viewModel.UserPhoto, "Profile"));
            }
            else if (item.listitem == "Project Details")
            {
                if (viewModel.PersonalDetails != null)
                    await Navigation.PushAsync(new ProjectDetailPage(viewModel.PersonalDetails.empId, viewModel.PersonalDetails.displayName, viewModel.UserPhoto, "Profile"));
            }
            // PushAsync completes once the new page is pushed, so the row is enabled again while
            // that page is still on screen.
            Spinner.IsVisible = false;
            (sender as View).IsEnabled = true;
        }
    }
}
