/*
 * Xamarin.Forms page that collects a phone number and comments for a support request in a given
 * category, then submits it through its view model. The constructor binds a new view model and
 * shares the category with it. It also lets "Checked" messages from checkbox views enable or
 * disable the submit button. Submitting checks the network, validates the phone number and asks
 * for confirmation before swapping the form for a done view, whose button returns past the
 * previous page.
 */
using JalveTo.Helper.Controls;
using JalveTo.Models;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Helper;
using JalveTo.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlatSupportRaiseRequest : global::Xamarin.Forms.ContentPage
    {
        JalveTo.Models.CategoryGroupInfo Category;

        JalveTo.Models.PlatinumSupportRequestResponseRootObject obj;

        /// <summary>
        /// Consent text placed into the Agree control by the constructor.
        /// </summary>
        public string AgreeString = "As the approval process has been removed, your consent is required to proceed with the resolution. By accepting the message, You agree to assume all responsibility and risk.";

        public PlatSupportRaiseRequest(CategoryGroupInfo item)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new ViewModels.PlatSupportRaiseRequestVM();
            // The category is stored on both the page and the view model; OnAppearing reads the
            // page's copy.
            Category = ViewModel.Category = item;
            GC.Collect();

            // SubmitButton follows the value of the most recent "Checked" message from any
            // CheckBoxContentView: true enables it, false disables it.
            MessagingCenter.Subscribe(this, "Checked", (CheckBoxContentView sender, Boolean arg) => {
                if (arg)
                {
                    SubmitButton.IsEnabled = true;
                }
                else
                {
                    SubmitButton.IsEnabled = false;
                }
            });
            WebView notes = new WebView();

            notes.HorizontalOptions = LayoutOptions.FillAndExpand;
            notes.VerticalOptions = LayoutOptions.FillAndExpand;

            Agree.Text = AgreeString;
            Agree.HorizontalOptions = LayoutOptions.FillAndExpand;
            Agree.VerticalOptions = LayoutOptions.FillAndExpand;
        }
        public JalveTo.ViewModels.PlatSupportRaiseRequestVM ViewModel => BindingContext as JalveTo.ViewModels.PlatSupportRaiseRequestVM;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so the box is reset to the category description plus
            // the view-model comments, replacing text typed before navigating away.
            CommentBox.Text = Category.CATEGORY_DESCRIPTION + "\n" + ViewModel.PlatinumComments;
        }

        private async void PlatinumSubmit(object sender, EventArgs e)
        {
            (sender as Button).IsEnabled = false;
            ViewModel.UserComments = CommentBox.Text;
            // Only the length is counted here; empty or null text gives 0 and fails the check
            // below.
            var PhNoCount = Convert.ToInt32(PhoneNum.Text?.Length ?? 0);

            if (DependencyService.Get<IDeviceState>().isNetworkReachable())
            {
                // For example, "98765432" has 8 characters and is rejected, while any entry of 10
                // or more characters passes this check.
                if (PhNoCount < 10)
                {
                    await DisplayAlert("Platinum Support", "Please enter valid mobile number", "OK");
                    (sender as Button).IsEnabled = true;
                    return;
                }
                else if (Regex.IsMatch(PhoneNum.Text, @"[a-zA-Z]"))
                {
                    await DisplayAlert("Platinum Support", "Please enter valid mobile number", "OK");
                    (sender as Button).IsEnabled = true;
                    return;
                }
                var answer = await DisplayAlert("Platinum Support", "Are you sure you want to submit this request?", "OK", "Cancel");

                if (answer == true)
                {
                    // The response is kept in obj, and the done view is shown whatever it
                    // contains.
                    obj = await ViewModel.RaisePlatinumRequest();

                    SubmitScreen.IsVisible = false;
                    SubmitButton.IsVisible = false;
                    DoneView.IsVisible = true;
                }
            }
            else
            {
                await DisplayAlert("Platinum Support", "Please check your internet connection", "OK");

            }
            (sender as View).IsEnabled = true;
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                for (int i = 1; i < 2; i++)
                {
                    // The loop runs once (i = 1), removing the page just below this one. With a
                    // stack of A, B and this page, B is removed and PopAsync returns to A.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                }
                Navigation.PopAsync();
            }
            catch(Exception ex)
            {
                // Errors, such as a stack too short for the index above, are logged and not shown,
                // leaving the page in place.
                Config.WriteLogInfo("GetVisitorDetailsAsync", ex.Message, "", "", "PlatSupportRaiseReq", "");
            }
        }
        
    }
}
