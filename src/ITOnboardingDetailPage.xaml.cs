/*
 * Shows either the general or the contact details of a profile, picked by the title passed in, and
 * runs a "Report a Change" popup for them. The constructor loads the "GD" category mapping on the
 * main thread and then fills the issue picker with the phone or the general categories.
 * Issue_Clicked opens the popup, Issue_Selected shows the picked category's description, and
 * Button_Clicked_OK clears those values and hides the popup. The popup flags and descriptions live
 * in the view model passed in, so this page sets and clears them there.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.ITOnboarding;
using JalveTo.ViewModels;

namespace JalveTo
{
    /// <summary>
    /// General or contact details of the profile list, with its "Report a Change" popup: general
    /// details list the general categories, contact details the phone ones.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ITOnboardingDetailPage : ContentPage
    {
        NewEmployeeDetailsVM viewModel;
        bool isContact;

        public ITOnboardingDetailPage(string listitem, NewEmployeeDetailsVM viewModel)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            NavbarControl.Title = listitem;
            // Only the exact title "Contact Details" picks the contact view; any other title, in
            // any other casing, shows the general view.
            isContact = listitem == "Contact Details";
            GeneralView.IsVisible = !isContact;
            ContactView.IsVisible = isContact;
            BindingContext = this.viewModel = viewModel;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.GetCategoryMapping("GD");
                // This runs after the await, so the picker stays empty until the mapping has
                // loaded.
                issueitem.ItemsSource = isContact ? viewModel.PhoneCategory : viewModel.GeneralCategory;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(this, "ITOnboardingDetailPage", true);
        }

        void Issue_Clicked(object sender, System.EventArgs e)
        {
            if (isContact)
                viewModel.IsEnableContactInfoPopup = true;
            else
                viewModel.IsEnableGeneralInfoPopup = true;
            InfoPopupView.IsVisible = true;
        }

        void Issue_Selected(object sender, System.EventArgs e)
        {
            var input = sender as Picker;
            // A SelectedIndex of -1 means nothing is picked, as after Button_Clicked_OK resets the
            // picker, and nothing is changed then.
            if (input.SelectedIndex != -1)
            {
                var cat = input.SelectedItem as Category;
                if (isContact)
                    viewModel.ContactDescription = cat.description;
                else
                    viewModel.Description = cat.description;
                DescriptionLabel.Text = cat.description;
                viewModel.IsDescription = true;
            }
        }

        void Button_Clicked_OK(object sender, System.EventArgs e)
        {
            viewModel.IsDescription = false;
            // Both descriptions and both popup flags are cleared whichever view is shown, and the
            // picker is reset so the next report starts empty.
            viewModel.Description = viewModel.ContactDescription = "";
            viewModel.IsEnableContactInfoPopup = viewModel.IsEnableGeneralInfoPopup = false;
            issueitem.SelectedIndex = -1;
            InfoPopupView.IsVisible = false;
        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
