/*
 * Builds a work-from-home request from a mode switch, one or two date pickers and a comment box,
 * and hands it to WFHViewModel.Apply. All state lives on the view model: From_Date and To_Date
 * record the picked dates as display strings, VisibleControlFrom and VisibleControlTo show or hide
 * them, and Popenabled marks the confirmation overlay as open. The picker handlers fill and check
 * the dates first. SubmitClicked then checks the start date and comments and shows the overlay.
 * From there BtnSubmit_Clicked applies the request and BtnCancel_Clicked closes the overlay.
 */
using System;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Views.ViewUtilities;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyWorkFromHome : ContentPage
    {   
        /// <summary>
        /// Type comment: code-behind for the work-from-home request. ColorVisible
        /// selects range mode (true) or single-day mode (false). From_Date and To_Date hold display
        /// strings in dd/MM/yyyy, and an empty string means no date is chosen.
        /// </summary>
        bool isopen = false;
        WFHViewModel ViewModel;
        // The views that InitializeComponent (Feature.xaml.cs) builds.
        Image Background;
        StackLayout StSingleDay, StMultipleDay;
        DatePicker DP_Start, DP_End;
        Frame Calender_Start, StCalender_Start, st2comments, st_comments;
        CurvedLayout Calender_End;
        CustomEntry Et_Comments;
        CustomFeedbackEditor Et_Comments2;
        ScrollView MainView;
        Button BtnDone, btnSubmit, btnCancel;
        Grid DoneView;
        ActivityIndicator Spinner;
        Label lblSubmissionContent;
        ContentView overlay;
        public ApplyWorkFromHome()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The same instance serves as BindingContext and as the ViewModel field, so XAML
            // bindings and these handlers read and write one shared state.
            BindingContext = ViewModel = new WFHViewModel();
            // Only Et_Comments2 is shown, and it is the only comment box that SubmitClicked and
            // BtnSubmit_Clicked read.
            Et_Comments.IsVisible = false;
            Et_Comments2.IsVisible = true;
            // The user's name and id are copied once, when the page is built.
            ViewModel.UserName = User.Name;
            ViewModel.UserId = User.Id;
        }
        async void DoneClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // The overlay closes before validation, so it still closes when nothing is applied,
            // for example in range mode with To_Date empty.
            overlay.IsVisible = false;
            ViewModel.Popenabled = false;

            // Apply runs in single-day mode with a start date chosen, and in range mode with both
            // dates chosen.
            if (!string.IsNullOrEmpty(ViewModel.From_Date) && (ViewModel.ColorVisible == false || !string.IsNullOrEmpty(ViewModel.To_Date)))
            {
                // Dates sent to Apply come from the pickers in yyyy-MM-dd form, not from the
                // dd/MM/yyyy display strings.
                ViewModel.Startdate = DP_Start.Date.ToString("yyyy'-'MM'-'dd");
                // In single-day mode Enddate is also taken from DP_Start, so the request covers
                // exactly one day, even if DP_End was set; in range mode it is taken from DP_End.
                ViewModel.Enddate = (ViewModel.ColorVisible ? DP_End : DP_Start).Date.ToString("yyyy'-'MM'-'dd");
                ViewModel.Comments = Et_Comments2.Text;
                ViewModel.Apply();
                
            }
          
        }
        async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Cancelling only closes the overlay and turns date tapping back on; dates and
            // comments stay as entered.
            overlay.IsVisible = false;
            ViewModel.Popenabled = false;
        }
        private void Handle_Focused(object sender, FocusEventArgs e)
        {
        }
        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
        }
        private async void SubmitClicked(object sender, EventArgs e)
        {
            string renewComments = string.Empty;
            renewComments = Et_Comments2.Text;
            // The comments check runs before the date check, so with both missing the user sees
            // only the comments alert. The date alert appears only when there are comments but no
            // From_Date.
            if (!string.IsNullOrEmpty(ViewModel.From_Date) && !string.IsNullOrEmpty(renewComments))
            {
                // While Popenabled is true, StartTapped and EndTapped ignore taps, so dates can't
                // change under the open confirmation.
                ViewModel.Popenabled = true;
                lblSubmissionContent.Text = "•\tI confirm that my work and productivity will not get negatively affected. I will be available for meetings and any other office work during working hours.\n \n•\tI confirm that I will not be travelling outside the country/city during this period.\n \n•\tI confirm that OBLELIN & client security policies will be adhered with, I will ensure that data confidentiality is maintained.\n \n•\tI confirm that the information provided here is true to the best of my knowledge.";
                // The first byte of the hex value is alpha, so the overlay is a partly transparent
                // grey laid over the page.
                overlay.BackgroundColor = Color.FromHex("#C0808080");
                overlay.IsVisible = true;
            }
            else if (string.IsNullOrEmpty(renewComments))
            {
                await DisplayAlert("Alert", "Please enter comments", "OK");
			}           
            else 
            {
                await DisplayAlert("Alert", "Please select date", "OK");
            }
        }
        async void DP_From_Unfocused(object sender, FocusEventArgs e)
        {
            var isalert = false;
            // A DatePicker raises DateSelected only when its date changes. If the user keeps the
            // picker's current date of today, DatePicker_DateSelected never runs, so this handler
            // records it on unfocus. Any other date is handled there.
            if (DP_Start.Date.Date == DateTime.Now.Date)
            {
                string dateTimeStr = DateTime.Now.Date.ToString("dd'/'MM'/'yyyy");
                ViewModel.From_Date = dateTimeStr;
                // The order check applies only in range mode with both dates set. On a conflict
                // the start date just stored is cleared and hidden, and isalert stops the next
                // block from showing it again.
                if (ViewModel.ColorVisible == true && !string.IsNullOrEmpty(ViewModel.From_Date) && !string.IsNullOrEmpty(ViewModel.To_Date) && DP_Start.Date > DP_End.Date)
                {
                    isalert = true;
                    ViewModel.From_Date = string.Empty;
                    ViewModel.VisibleControlFrom = false;
                    await DisplayAlert("Error", "Start date is greater than End date. Please chose correct dates", "OK");
                }
                if (!string.IsNullOrEmpty(ViewModel.From_Date) && !isalert)
                {
                    ViewModel.VisibleControlFrom = true;
                }
            }
        }
        async void DP_To_Unfocused(object sender, FocusEventArgs e)
        {
            var isalert = false;
            // This mirrors DP_From_Unfocused for the end picker, but on a conflict it clears
            // To_Date rather than From_Date.
            if (DP_End.Date.Date == DateTime.Now.Date)
            {
                string dateTimeStr = DateTime.Now.Date.ToString("dd'/'MM'/'yyyy");
                ViewModel.To_Date = dateTimeStr;
                if (ViewModel.ColorVisible == true && !string.IsNullOrEmpty(ViewModel.From_Date) && !string.IsNullOrEmpty(ViewModel.To_Date) && DP_Start.Date > DP_End.Date)
                {
                    isalert = true;
                    ViewModel.To_Date = string.Empty;
                    ViewModel.VisibleControlTo = false;
                    await DisplayAlert("Error", "Start date is greater than End date. Please chose correct dates", "OK");
                }
                if (!string.IsNullOrEmpty(ViewModel.To_Date) && !isalert)
                {
                    ViewModel.VisibleControlTo = true;
                }
            }
        }

        async void SingleColorTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            // Single-day mode keeps any To_Date, and BtnSubmit_Clicked ignores DP_End in this
            // mode.
            ViewModel.ColorVisible = false;
        }

        async void MultiColorTappedTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            ViewModel.ColorVisible = true;
            // When range mode is entered with a stored end date earlier than the start, for
            // example start on the 10th and end on the 8th, the end date is cleared without an
            // alert.
            if (!string.IsNullOrEmpty(ViewModel.To_Date) && !string.IsNullOrEmpty(ViewModel.From_Date) && DP_Start.Date > DP_End.Date)   
            {
                 ViewModel.To_Date = string.Empty;
                ViewModel.VisibleControlTo = false;
            }
        }



        async void StartTapped(object sender, EventArgs e)
        {
            // Taps are ignored while the confirmation overlay is open.
            if (!ViewModel.Popenabled)
            {
                await ViewEffects.ShowTapEffect(sender as View);
                // Unfocusing first lets Focus begin a fresh focus even when the picker still holds
                // focus from an earlier tap.
                if (DP_Start.IsFocused)
                {
                    DP_Start.Unfocus();
                }
                DP_Start.Focus();
            }

        }
        async void EndTapped(object sender, EventArgs e)
        {
            if (!ViewModel.Popenabled)
            {
                await ViewEffects.ShowTapEffect(sender as View);
                if (DP_End.IsFocused)
                {
                    DP_End.Unfocus();
                }
                DP_End.Focus();
            }

        }
        async void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            var isalert = false;
            // The start date is always stored first, as dd/MM/yyyy (day 5 of month 3 gives
            // "05/03/…"). It is cleared again only if the range check below fails.
            ViewModel.From_Date = DP_Start.Date.ToString("dd'/'MM'/'yyyy");
            // Dates are compared from the pickers, not from the strings, so the check does not
            // depend on the dd/MM/yyyy text.
            if (ViewModel.ColorVisible == true && !string.IsNullOrEmpty(ViewModel.From_Date) && !string.IsNullOrEmpty(ViewModel.To_Date) && DP_Start.Date > DP_End.Date)
            {
                isalert = true;
                ViewModel.From_Date = string.Empty;
                ViewModel.VisibleControlFrom = false;
                await DisplayAlert("Error", "Start date is greater than End date. Please chose correct dates", "OK");
            }
            if (!string.IsNullOrEmpty(ViewModel.From_Date) && !isalert)
            {
                ViewModel.VisibleControlFrom = true;
            }
        }
        async void DatePicker_DateSelected2(object sender, DateChangedEventArgs e)
        {
            try
            {
                var isalert = false;
                // This is the end-date counterpart of DatePicker_DateSelected. Only this handler
                // catches exceptions and shows their message.
                ViewModel.To_Date = DP_End.Date.ToString("dd'/'MM'/'yyyy");
                if (ViewModel.ColorVisible == true && !string.IsNullOrEmpty(ViewModel.From_Date) && !string.IsNullOrEmpty(ViewModel.To_Date) && DP_Start.Date > DP_End.Date)
                {
                    isalert = true;
                    ViewModel.To_Date = string.Empty;
                    ViewModel.VisibleControlTo = false;
                    await DisplayAlert("Error", "Start date is greater than End date. Please chose correct dates", "OK");
                }
                if (!string.IsNullOrEmpty(ViewModel.To_Date) && !isalert)
                {
                    ViewModel.VisibleControlTo = true;
                }
            }
            catch (Exception ex)
            {
                // The alert is posted to the main thread through App.Current.MainPage, so it can
                // be shown whatever thread the exception surfaced on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage.DisplayAlert("Error", ex.Message, "Cancel");
                });
            }
        }
    }

}
