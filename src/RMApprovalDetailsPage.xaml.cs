/*
 * A detail page for an approval request that auto-cycles a carousel, takes a comment and sends an
 * approve or reject action through the view model. The constructor builds the detail view model
 * from the passed transaction data and wires tap gestures on the email and phone labels to the
 * mail and dialer URIs. Approving and rejecting both require a real comment, confirm with an
 * alert, set the action code and then run SetApprovl, which swaps the visible panels around the
 * awaited call. The focus handlers fake a placeholder on iOS by writing the placeholder into the
 * editor's text.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.DependencyServices;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMApprovalDetailsPage : ContentPage
    {
        public RMApprovalDetailPageViewModel ViewModel => BindingContext as RMApprovalDetailPageViewModel;
        /// <summary>
        /// Number of carousel items, taken from the transaction data; positions run from 0 to count
        /// - 1.
        /// </summary>
        int count;
        /// <summary>
        /// Shared by the timer and the tap handlers, which reload it from the carousel before
        /// stepping.
        /// </summary>
        int currentPosition;
        Grid Summary_view, ClaimView, Emptyview, DoneView;
        Image Background;
        CarouselView cview;
        PlaceholderEditor CommentBox;
        Button Action_Reject, Action_PushBack, Action_Approve;
        ActivityIndicator Spinner, ImageSpinner;
        CurvedLayout DetailView;
        Label Detail_label, Email, Phone, SendMail, CallRequestor;
        public RMApprovalDetailsPage(GetProcessTransactionDetails data)
        {
           
            count = data.count;
           
            // Advances the carousel every two seconds and wraps at count, so with count 3 the
            // positions go 0, 1, 2, 0. Returning true keeps the timer repeating for as long as it
            // runs.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
             {
                 currentPosition++;
                 if (currentPosition == count)
                 {
                     currentPosition = 0;
                 }
                 cview.Position = currentPosition;
                 return true;
             });
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                // The view model takes the transaction data that was passed to the constructor, so
                // the bindings read from it.
                BindingContext = new RMApprovalDetailPageViewModel() { RMDetails = data };
                SetLabels();

                CommentBox.Unfocus();

                TapGestureRecognizer numberTap = new TapGestureRecognizer();
                numberTap.Tapped += (s, e) =>
                {
                    OnLabelClicked();
                };
                CallRequestor.GestureRecognizers.Add(numberTap);

                TapGestureRecognizer emailTap = new TapGestureRecognizer();
                emailTap.Tapped += (s, e) =>
                {
                    OnMailClicked();
                };
                SendMail.GestureRecognizers.Add(emailTap);

                
            }
            catch (Exception) { }

        }
        private void OnTappedLeft(object sender, EventArgs e)
        {
            // Reads the carousel's own position first, so a swipe made since the last timer step
            // is respected.
            currentPosition = cview.Position;
            if (currentPosition > 0)
            {
                cview.Position = currentPosition - 1;
               
            }
        }
        private void OnTappedRight(object sender, EventArgs e)
        {
            currentPosition = cview.Position;
            // Steps forward one item. If the item was already the last one, the next check sends
            // the carousel back to 0.
            if (currentPosition < count-1)
            {
                cview.Position = currentPosition + 1;
                
            }

            // Compares the position read before the step. With count 3, position 1 moves to 2 and
            // stays there, while position 2 wraps to 0.
            if (currentPosition == count - 1)
            {
                cview.Position = 0;
                
            }

          
        }
        private void OnMailClicked()
        {
            // The label's text is used as the address, so it must hold a bare email address to
            // form a valid mailto URI.
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }
        /// <summary>
        /// Event: Phone number selected
        /// </summary>
        private void OnLabelClicked()
        {
            // Builds a tel URI from the label text, which lets the platform dialer handle the
            // number.
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }

        protected override void OnAppearing()
        {
            // The view model is initialised again each time the page appears, not only when it is
            // first built. A page built with the list view model has no detail view model.
            ViewModel?.InitialiseViewModel();
        }
        private void InitToolbar()
        {
            // iOS gets no toolbar item from this method.
            if (Device.RuntimePlatform == "iOS")
                return;

            this.ToolbarItems.Add(new ToolbarItem()
            {
                Icon = "menu_icon.png",
                Command = new Command(() =>
                {
                    ToolbarMenu_Clicked();
                }),
                Name = "Toolbar_Menu"
            });
        }

        private void ToolbarMenu_Clicked()
        {

        }
        private void SetLabels()
        {
            Action_Reject.Text = "REJECT";
            Action_Approve.Text = "APPROVE";
            Action_PushBack.Text = "PUSHBACK";
            Detail_label.Text = "Detail";
            Phone.Text = "Phone";
            Email.Text = "Email";
        }
        async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // On iOS an empty editor holds the placeholder as its text, so text equal to the
            // placeholder also counts as no comment.
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
                return;
            }

            if (await DisplayAlert("Alert", "Are you Sure you want to reject this request?", "OK", "Cancel"))
            {
                // Sets the action code before SetApprovl, because setRMApproval sends whatever
                // action the view model holds.
                ViewModel.Action = "DNY";
                await SetApprovl();
            }
            
        }

        async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CommentBox.Text) || CommentBox.Text == CommentBox.Placeholder)
            {
                await DisplayAlert("Error", "Please leave a comment before you approve", "OK");
            }
            else if (await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
            {
                // The button stays disabled while the request is awaited. The line after the if
                // chain re-enables it on every path, including the missing-comment path.
                ViewModel.Action = "APV";
                (sender as View).IsEnabled = false;
                await SetApprovl();
            }
            (sender as View).IsEnabled = true;

        }

        /// <summary>
        /// Shows the empty view while the approval call is pending, then hides the details and
        /// shows the done view. The claim view is hidden before the call starts.
        /// </summary>
        async Task SetApprovl()
        {
            ClaimView.IsVisible = false;
            Emptyview.IsVisible = true;
            await ViewModel.setRMApproval();
            Emptyview.IsVisible = false;
            DetailView.IsVisible = false;
            DoneView.IsVisible = true;
        }

        async void listSelected(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;

            (sender as View).IsEnabled = true;
        }

        private void Done_Button_Clicked(object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page pops itself. On Android
            // it first deletes public documents through the file helper.
            base.OnBackButtonPressed();
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IFileHelper>().DeletePublicDocuments();
            }
            Navigation.PopAsync();
            return true;
        }

        private void CommentBox_OnCompleted(object sender, EventArgs e)
        {
            var editor = sender as PlaceholderEditor;
            // On iOS an empty editor gets its placeholder back as grey text, matching the unfocus
            // handler.
            if (String.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }
        }

        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            var editor = sender as PlaceholderEditor;

            // On iOS an empty editor is first filled with the placeholder, and the next check then
            // clears it. Either way, focusing an editor that shows the placeholder leaves it blank
            // for typing.
            if (String.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }

            if (editor.Text == editor.Placeholder)
            {
                editor.Text = "";
                editor.TextColor = editor.TextColor;
            }
        }

        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            var editor = sender as PlaceholderEditor;
            if (String.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }              
        }
    }
}
