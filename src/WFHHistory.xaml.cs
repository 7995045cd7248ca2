/*
 * Shows a list of work-from-home requests for a date range and lets the user change the range or
 * cancel a request. When the page opens it loads the last 365 days, either for the employee passed
 * in or for the signed-in `User`. A popup with two date pickers and one-week and one-month presets
 * sets a custom range, which is applied only when search is pressed. Cancelling a request copies
 * its details onto the shared view model and shows a confirmation popup. When `YesLabel_Clicked`
 * submits, the list reloads using the range currently in the pickers.
 */
using System;
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Views.ViewUtilities;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WFHHistory : ContentPage
    {
        /// <summary>
        /// Serves as the BindingContext and is shared by every handler; it holds the user identity
        /// and the fields for a pending cancellation.
        /// </summary>
        WFHViewModel ViewModel;
        /// <summary>
        /// Blocks a second tap on Apply from pushing a second page while the first push is still
        /// awaited.
        /// </summary>
        Boolean _isBusy;

        /// <summary>
        /// When `isvisible` is true, the page shows another employee's history: `More` is hidden
        /// and the passed name and id are used, including `Empid`. Otherwise it uses the signed-in
        /// `User`.
        /// </summary>
        public WFHHistory(string empname, string empid, Boolean isvisible = false)
        {
            InitializeComponent();
            this.BindingContext = ViewModel = new WFHViewModel();
            NavigationPage.SetBackButtonTitle(this, "");

            DateTime today_Date = DateTime.Now;
            var endDate = today_Date.Date;
            // The start keeps the current time of day while the end is midnight today; the query
            // strings below use `.Date`, so only the calendar day reaches the view model.
            DateTime date = today_Date.AddDays(-365);
            var startDate = date;
            startDatePicker.Date = startDate;
            endDatePicker.Date = endDate;

            // Quoting the separators makes '-' and '/' literal, so the culture's own date
            // separator cannot change the strings. The view model receives yyyy-MM-dd, while the
            // label shows dd/MM/yyyy.
            string sd = startDate.Date.ToString("yyyy'-'MM'-'dd");
            string ed = endDate.Date.ToString("yyyy'-'MM'-'dd");

            lblDateRange.Text = startDate.Date.ToString("dd'/'MM'/'yyyy") + " - " + endDate.Date.ToString("dd'/'MM'/'yyyy");


            if (isvisible == true)
            {
                this.More.IsVisible = false;
                ViewModel.UserName = empname;
                ViewModel.UserId = empid;
                ViewModel.Empid = empid;
                ViewModel.InitialiseViewModel(sd, ed);
            }
            else
            {
                this.More.IsVisible = true;
                ViewModel.UserName = User.Name;
                ViewModel.UserId = User.Id;
                ViewModel.InitialiseViewModel(sd, ed);
            }
        }

        async void OnTappedCalender(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            AlertPopupView.IsVisible = true;
        }
        async void OnTappedStartDate(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            Device.BeginInvokeOnMainThread(() =>
            {
                startDatePicker.Focus();
            });
        }

        /// <summary>
        /// The range is reset and the list reloaded only when `App.WFHIsSubmit` is true. The flag
        /// is then cleared, so later appearances do not reload the list again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (App.WFHIsSubmit == true)
            {
                DateTime today_Date = DateTime.Now;
                var endDate = today_Date.Date;
                DateTime date = today_Date.AddDays(-365);
                var startDate = date;
                startDatePicker.Date = startDate;
                endDatePicker.Date = endDate;

                string sd = startDate.Date.ToString("yyyy'-'MM'-'dd");
                string ed = endDate.Date.ToString("yyyy'-'MM'-'dd");

                lblDateRange.Text = startDate.Date.ToString("dd'/'MM'/'yyyy") + " - " + endDate.Date.ToString("dd'/'MM'/'yyyy");

                ViewModel.InitialiseViewModel(sd, ed);
                App.WFHIsSubmit = false;
            }
        }
        async void OnTappedEndDate(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            Device.BeginInvokeOnMainThread(() =>
            {
                endDatePicker.Focus();
            });
        }
        /// <summary>
        /// Equal start and end dates pass the check, giving a one-day range. An end date before the
        /// start shows an alert and leaves the popup open, with the list unchanged.
        /// </summary>
        async void btnAlertSearch_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            DateTime StartDate = startDatePicker.Date;
            DateTime EndDate = endDatePicker.Date;

            double days;
            var difference = EndDate - StartDate;
            days = difference.TotalDays;

            if (EndDate < StartDate)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "End Date should be greater than Start Date.", "OK");
                return;
            }
            else
            {
                // Unlike the constructor, this path calls `DateRangeData` rather than
                // `InitialiseViewModel`.
                ViewModel.DateRangeData(StartDate.Date.ToString("yyyy'-'MM'-'dd"), EndDate.Date.ToString("yyyy'-'MM'-'dd"));
                lblDateRange.Text = StartDate.Date.ToString("dd'/'MM'/'yyyy") + " - " + EndDate.Date.ToString("dd'/'MM'/'yyyy");
                AlertPopupView.IsVisible = false;
            }
        }
        /// <summary>
        /// The presets only move the pickers; nothing reloads until search is pressed. The
        /// highlight colour swaps between the two preset buttons.
        /// </summary>
        async void btnOneWeek_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            btnOneWeek.TextColor = Color.FromHex("#636");
            btnOneMonth.TextColor = Color.Blue;

            DateTime today_Date = DateTime.Now;
            var endDate = today_Date.Date;
            // The start is counted back from today's midnight, not from the current time, so 7
            // days before today is exactly one week at 00:00.
            DateTime date = endDate.AddDays(-7);
            var startDate = date;
            startDatePicker.Date = startDate;
            endDatePicker.Date = endDate;
        }
        async void btnOneMonth_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            btnOneMonth.TextColor = Color.FromHex("#636");
            btnOneWeek.TextColor = Color.Blue;

            DateTime today_Date = DateTime.Now;
            var endDate = today_Date.Date;
            DateTime date = endDate.AddDays(-30);
            var startDate = date;
            startDatePicker.Date = startDate;
            endDatePicker.Date = endDate;
        }


        async void btnClose_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            AlertPopupView.IsVisible = false;
        }
        /// <summary>
        /// The request comes from the BindingContext of the tapped Image. Its single `requestDate`
        /// is used as both start and end, and status "C" is set. These values are placed on the
        /// view model before the popup is shown and `YesLabel_Clicked` calls `ApplyWorkFromHome`.
        /// </summary>
        async void Cancel_Tapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            var wfhRequest = (sender as Image).BindingContext as WorkFromHomeDetail;
            ViewModel.Startdate = wfhRequest.requestDate.ToString("yyyy'-'MM'-'dd");
            ViewModel.Enddate = wfhRequest.requestDate.ToString("yyyy'-'MM'-'dd");
            ViewModel.Comments = wfhRequest.comments;
            ViewModel.RequestStatus = "C";

            ViewModel.CancelPopup = true;
        }

        /// <summary>
        /// Puts the popup back in its warning state with Yes and No showing, then hides it. Without
        /// this, the next cancel would open on the last Success or Error text.
        /// </summary>
        async void Resetlables()
        {
            lblYes.IsVisible = true;
            lblNo.IsVisible = true;
            btnClose.IsVisible = false;
            imgLogo.IsVisible = false;

            lblConfirmation.Text = "Warning !";
            lblMessageText.Text = "The selected Work from home request will be cancelled. Do you want to continue?";
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
            ViewModel.CancelPopup = false;
        }
        /// <summary>
        /// An empty `Result_C` counts as success, and any text in it is shown as the error. Both
        /// branches reload the list using the range now in the pickers. The popup stays open with
        /// Close showing, and closing it calls `Resetlables`.
        /// </summary>
        async void YesLabel_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            lblYes.IsVisible = false;
            lblNo.IsVisible = false;
            lblMessageText.Text = "Cancelling ... Please wait..";

            await ViewModel.ApplyWorkFromHome();
            imgLogo.IsVisible = true;
            btnClose.IsVisible = true;
            lblYes.IsVisible = false;
            lblNo.IsVisible = false;
            if (string.IsNullOrEmpty(ViewModel.Result_C))
            {
                string sd = startDatePicker.Date.ToString("yyyy'-'MM'-'dd");
                string ed = endDatePicker.Date.ToString("yyyy'-'MM'-'dd");

                ViewModel.InitialiseViewModel(sd, ed);
                imgLogo.Source = "ic_action_sucess.png";
                lblConfirmation.Text = "Success!";
                lblMessageText.Text = "Work form Home request is cancelled! ";
            }
            else
            {
                imgLogo.Source = "ic_action_Fail.png";
                lblConfirmation.Text = "Error!";
                lblMessageText.Text = ViewModel.Result_C;
                string sd = startDatePicker.Date.ToString("yyyy'-'MM'-'dd");
                string ed = endDatePicker.Date.ToString("yyyy'-'MM'-'dd");

                ViewModel.InitialiseViewModel(sd, ed);
            }
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
        }
        async void NoLabel_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            Resetlables();
        }
        /// <summary>
        /// Closing after a result resets the popup in the same way that No does.
        /// </summary>
        void BtnCancelclose_Clicked(object sender, System.EventArgs e)
        {
            Resetlables();
        }

        /// <summary>
        /// The list is disabled while the details page is pushed, so a second tap cannot push it
        /// twice. Clearing the selection lets the same row fire ItemTapped again.
        /// </summary>
        private async void LvWFH_History_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var wfhRequest = LvWFH_History.SelectedItem as WorkFromHomeDetail;
            LvWFH_History.SelectedItem = null;
            await Navigation.PushAsync(new WFHDetails(wfhRequest, ViewModel.UserName, ViewModel.UserId));
            (sender as View).IsEnabled = true;

        }

        /// <summary>
        /// The flag is set before the awaited tap effect and push, so taps that arrive during those
        /// awaits return at once.
        /// </summary>
        private async void Apply_Tapped(object sender, System.EventArgs e)
        {
            if (_isBusy)
                return;
            _isBusy = true;
            await ViewEffects.ShowTapEffect(sender as View);
            await Navigation.PushAsync(new ApplyWorkFromHome());
            _isBusy = false;
        }
    }
}
