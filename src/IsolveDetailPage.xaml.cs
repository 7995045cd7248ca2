/*
 * Shows one request passed in as Results and lets the user call or mail the requestor by tapping
 * labels, then approve or reject the request. The constructor wraps the request in a view model
 * and wires the tap gestures, and OnAppearing then asks that view model to initialise. Approve and
 * reject each ask for confirmation, set the view model's Action, and hand off to SetApprovl, which
 * swaps panels around the submission. On iOS the comment box's focus handlers keep the placeholder
 * in place, and the reject check counts that as no comment.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.Models;
using JalveTo.Services.DependencyServices;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsolveDetailPage : ContentPage
    {
        public IsolveDetailPageViewModel ViewModel
        {
            // Reads the view model set in the constructor; it yields null if BindingContext is
            // replaced with another type.
            get { return BindingContext as IsolveDetailPageViewModel; }
        }

        public IsolveDetailPage(Results isolve)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                // OnAppearing calls into this view model, so it has to be set before the page
                // first appears.
                BindingContext = new IsolveDetailPageViewModel { IsolveRequests = isolve };
                CommentBox.Unfocus();

                var callTap = new TapGestureRecognizer();
                callTap.Tapped += (s, e) => OnLabelClicked();
                CallRequestor.GestureRecognizers.Add(callTap);

                var mailTap = new TapGestureRecognizer();
                mailTap.Tapped += (s, e) => OnMailClicked();
                SendMail.GestureRecognizers.Add(mailTap);

                ButtonsGrid.IsVisible = true;
            }
            catch (Exception)
            {
            }
        }

        private void OnMailClicked()
        {
            // The label's displayed text becomes the mailto target as is, so the label must hold a
            // bare address.
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }

        private void OnLabelClicked()
        {
            // As with mail, the label text is used unchanged as the number after "tel:".
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }

        protected override void OnAppearing()
        {
            ViewModel.InitialiseViewModel();
        }

        private async Task SetApprovl()
        {
            // The request panels and buttons are hidden and Emptyview is shown while the
            // submission is awaited, so neither action can be pressed again. DoneView then takes
            // its place, and its button pops the page.
            ClaimView.IsVisible = false;
            Emptyview.IsVisible = true;
            DetailView.IsVisible = false;
            ButtonsGrid.IsVisible = false;
            await ViewModel.SetIsolveApproval();
            Emptyview.IsVisible = false;
            DoneView.IsVisible = true;
        }

        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // Comparing with Placeholder catches an iOS box that still holds the placeholder as
            // its text.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            }
            else if (await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
            {
                // Action is set before SetApprovl so that the submission runs with this choice
                // already in place.
                ViewModel.Action = "reject";
                await SetApprovl();
            }
        }

        private async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
            {
                ViewModel.Action = "approve";
                await SetApprovl();
            }
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is ignored. On Android the platform file helper deletes public
            // documents, then the page pops itself, and returning true marks the back press as
            // handled.
            base.OnBackButtonPressed();
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();
            }
            Navigation.PopAsync();
            return true;
        }

        private void Handle_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            // On iOS an empty entry holds the placeholder as real text, so an untouched box has
            // non-empty Text, which the reject comment check treats as empty.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
            // After the iOS step above, an empty box holds the placeholder, so this clears it for
            // typing.
            if (entry.Text == entry.Placeholder)
            {
                entry.Text = "";
                entry.TextColor = entry.TextColor;
            }
        }

        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as EntryControl;
            // Putting the placeholder back when the box is left empty lets the next focus clear it
            // again.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }

        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var entry = sender as EntryControl;
            // Finishing entry with an empty box restores the placeholder, the same as losing
            // focus.
            if (string.IsNullOrEmpty(entry.Text) && Device.RuntimePlatform == Device.iOS)
            {
                entry.Text = entry.Placeholder;
                entry.TextColor = entry.PlaceholderColor;
            }
        }
    }
}
