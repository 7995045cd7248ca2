/*
 * Shows a bar chart of daily swipe hours for a date range, either for the signed-in user or for a
 * reportee passed in. Each constructor sets a default range of about 30 days and calls
 * GetCurrMonSwipeReport. That method asks the view model for records, then either sets a message
 * on the view model or has ChatViewBar build the chart on the main thread. ExcuteAnimation then
 * animates the bars unless power mode is on. The date popup handlers only change the pickers, and
 * the search button checks the range and reloads. The methods share bFirstAlert, which picks the
 * message for an empty result, and lstLables, which holds the bars ChatViewBar creates for
 * ExcuteAnimation to animate.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.ViewModels;
using JalveTo.Models;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using System.Linq;
using JalveTo.Helper;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeSelfReport : ContentPage
    {
        /// <summary>
        /// Set true by both constructors and cleared whenever a response with a swipeDataRecords
        /// object arrives. The first empty result therefore shows sFirstMessage, and later empty
        /// results show the generic "not available" text.
        /// </summary>
        bool bFirstAlert;
        /// <summary>
        /// Decides which SwipeDailyDetailPage constructor a tapped row uses, so reportee views pass
        /// the reportee's id and name on.
        /// </summary>
        bool bFromReporteePage;
        string sFirstMessage = "Please note swipe records from a few Contoso centers has not yet been integrated." +
                "These will be coming soon.";
        Label lblyHours;
        List<SwipeDataRecord> objSwip;
        /// <summary>
        /// Filled by ChatViewBar with one bar label per record and read by ExcuteAnimation. It is
        /// replaced with a new list on every chart build.
        /// </summary>
        List<Label> lstLables = new List<Label>();
        double lableYaxistHeight;

        public SwipeSelfReport()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new SwipeSelfReportVM(Config.UserId);
            bFirstAlert = true;
            // The start picker gets now minus 30 days, and the end picker gets today's date at
            // midnight. The label then shows both dates as dd/MM/yyyy joined by " - ".
            DateTime todayDateTime = System.DateTime.Now;
            DateTime todayDate = todayDateTime.Date;
            todayDateTime = todayDateTime.AddDays(-30);
            DateTime oneMonthLessDate = todayDateTime;
            this.startDatePicker.Date = oneMonthLessDate;
            this.endDatePicker.Date = todayDate;
            lblDateRange.Text = oneMonthLessDate.Date.ToString("dd/MM/yyyy") + ' ' + '-' + ' ' + todayDate.Date.ToString("dd/MM/yyyy");
            // GetCurrMonSwipeReport is async void and is not awaited, so the constructor returns
            // before the data arrives and the chart fills in later.
            GetCurrMonSwipeReport();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but the view model is built from the
        /// reportee's empId and empName, and bFromReporteePage is set for row navigation.
        /// </summary>
        public SwipeSelfReport(ReporteeDetail emp)
        {
            InitializeComponent();
            bFromReporteePage = true;
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new SwipeSelfReportVM(emp.empId, emp.empName);
            bFirstAlert = true;
            DateTime todayDateTime = System.DateTime.Now;
            DateTime todayDate = todayDateTime.Date;
            todayDateTime = todayDateTime.AddDays(-30);
            DateTime oneMonthLessDate = todayDateTime;
            this.startDatePicker.Date = oneMonthLessDate;
            this.endDatePicker.Date = todayDate;
            lblDateRange.Text = oneMonthLessDate.Date.ToString("dd/MM/yyyy") + ' ' + '-' + ' ' + todayDate.Date.ToString("dd/MM/yyyy");
            GetCurrMonSwipeReport();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public SwipeSelfReportVM ViewModel
        {
            get => BindingContext as SwipeSelfReportVM;
        }

        /// <summary>
        /// Clears any earlier message and both chart rows, then sends the picker dates as
        /// yyyy-MM-dd strings to the view model. Afterwards it sets NoService and NoServMessage,
        /// which the page shows through serviceLabel, or it schedules the chart build.
        /// </summary>
        async void GetCurrMonSwipeReport()
        {
            ViewModel.NoServMessage = "";
            ViewModel.NoService = false;
            stckChat.Children.Clear();
            stckDate.Children.Clear();

            string strStartDate = this.startDatePicker.Date.ToString("yyyy-MM-dd");
            string strEndDate = this.endDatePicker.Date.ToString("yyyy-MM-dd");

            var resp = await ViewModel.GetSwipeReport(strStartDate, strEndDate);

            // A message from the view model containing "Back-end service" is kept as is. Only its
            // alignment is changed before returning, so no chart or other message replaces it.
            if (ViewModel.NoService
                && ViewModel.NoServMessage.Contains("Back-end service"))
            {
                serviceLabel.HorizontalTextAlignment = TextAlignment.Center;
                return;
            }

            // A missing inner list and an empty list lead to the same message choice. Only a list
            // with at least one record draws the chart.
            if (resp != null && resp.swipeDataRecords != null)
            {
                if (resp.swipeDataRecords.swipeDataRecord != null)
                {
                    if (resp.swipeDataRecords.swipeDataRecord.Count <= 0)
                    {
                        // The first-load notice is left-aligned because it is a longer sentence.
                        // The short "not available" text is centred.
                        if (bFirstAlert)
                        {
                            ViewModel.NoService = true;
                            ViewModel.NoServMessage = sFirstMessage;                          
                            bFirstAlert = false;
                            serviceLabel.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        else
                        {
                            ViewModel.NoService = true;
                            ViewModel.NoServMessage = "Your swipe data is not available for the selected date range.";
                            serviceLabel.HorizontalTextAlignment = TextAlignment.Center;
                            bFirstAlert = false;
                          

                        }
                    }
                    else
                    {
                        bFirstAlert = false;
                        // The chart is built on the main thread. Awaiting Task.Delay(600) frees
                        // the main thread, so the bar callbacks that ChatViewBar queues can run
                        // and fill lstLables before ExcuteAnimation goes through it. In power mode
                        // the bars are never shifted down, so no animation is needed.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ChatViewBar();
                            if (!App.IsPowerModeOn())
                            {
                                await Task.Delay(600);
                                await ExcuteAnimation();
                            }
                        });
                    }
                }
                else
                {
                    if (bFirstAlert)
                    {
                        ViewModel.NoService = true;
                        ViewModel.NoServMessage = sFirstMessage;
                        bFirstAlert = false;
                        serviceLabel.HorizontalTextAlignment = TextAlignment.Start;
                    }
                    else
                    {
                        ViewModel.NoService = true;
                        ViewModel.NoServMessage = "Your swipe data is not available for the selected date range. ";
                        serviceLabel.HorizontalTextAlignment = TextAlignment.Center;
                        bFirstAlert = false;

                    }
                }
            }
            else if (!ViewModel.NoInternet && App.IsModuleServiceUp)
            {
                // When there is an App.errorMessage, it is shown on its own line above the generic
                // retry text.
                if (App.errorMessage != "")
                {
                    ViewModel.NoService = true;
                    ViewModel.NoServMessage = App.errorMessage + "\n" + " Error Occured. Please try later";
                    serviceLabel.HorizontalTextAlignment = TextAlignment.Center;
                }
                else
                {
                    ViewModel.NoService = true;
                    ViewModel.NoServMessage = "Some error occured.Please try later";
                    serviceLabel.HorizontalTextAlignment = TextAlignment.Center;
                }
            }

        }

        /// <summary>
        /// Disabling the list until the push finishes stops a double tap from opening two detail
        /// pages. Clearing SelectedItem lets the same row be tapped again later.
        /// </summary>
        async void SelfReport_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((View)sender).IsEnabled = false;

            SwipeDataRecord empRecord = selfReport.SelectedItem as SwipeDataRecord;
            selfReport.SelectedItem = null;


            if (!bFromReporteePage)
            {
                await Navigation.PushAsync(new SwipeDailyDetailPage(empRecord));
            }
            else
            {
                await Navigation.PushAsync(new SwipeDailyDetailPage(empRecord, ViewModel.UserId, ViewModel.UserName));
            }

            ((View)sender).IsEnabled = true;
        }

        /// <summary>
        /// Opens the date range popup. Its buttons set the pickers, and a search runs only through
        /// btnAlertSearch_Clicked.
        /// </summary>
        void OnTappedCalender(System.Object sender, System.EventArgs e)
        {
            AlertPopupView.IsVisible = true;
        }

        /// <summary>
        /// Checks the picker values before reloading. An end date before the start date, or more
        /// than 30 days between them, shows an alert and leaves the popup open. A gap of exactly
        /// 30.0 days passes.
        /// </summary>
        async void btnAlertSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            DateTime firstDate = this.startDatePicker.Date;
            DateTime secondDate = this.endDatePicker.Date;
            double diffrence = (secondDate - firstDate).TotalDays;

            if (secondDate < firstDate)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "End Date should be greater than Start Date.", "OK");
                return;
            }
            else if (diffrence > 30)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Date Range cannot exceed 30 days.", "OK");
                return;
            }

            // The reload is not awaited, so the label and popup update at once while the data is
            // still loading.
            GetCurrMonSwipeReport();

            lblDateRange.Text = firstDate.Date.ToString("dd/MM/yyyy") + ' ' + '-' + ' ' + secondDate.Date.ToString("dd/MM/yyyy");
            AlertPopupView.IsVisible = false;

        }

        /// <summary>
        /// Only moves the pickers to the last 7 days and highlights this button by opacity. No data
        /// is loaded until search is pressed. The 7-day gap passes the 30-day check.
        /// </summary>
        async void btnOneWeek_Clicked(System.Object sender, System.EventArgs e)
        {
            btnOneWeek.Opacity = 1;
            btnOneMonth.Opacity = 0.5;
            DateTime todayDateTime = System.DateTime.Now;
            DateTime todayDate = todayDateTime.Date;
            todayDateTime = todayDate.AddDays(-7);
            DateTime oneMonthLessDate = todayDateTime;
            this.startDatePicker.Date = oneMonthLessDate;
            this.endDatePicker.Date = todayDate;
        }

        /// <summary>
        /// Sets the pickers to the 30 days ending today. Both values are midnight dates, so the
        /// difference is exactly 30 and the search check accepts it.
        /// </summary>
        async void btnOneMonth_Clicked(System.Object sender, System.EventArgs e)
        {
            btnOneWeek.Opacity = 0.5;
            btnOneMonth.Opacity = 1;
            DateTime todayDateTime = System.DateTime.Now;
            DateTime todayDate = todayDateTime.Date;
            todayDateTime = todayDate.AddDays(-30);
            DateTime oneMonthLessDate = todayDateTime;
            this.startDatePicker.Date = oneMonthLessDate;
            this.endDatePicker.Date = todayDate;
        }

        async void btnClose_Clicked(System.Object sender, System.EventArgs e)
        {
            AlertPopupView.IsVisible = false;
        }

        /// <summary>
        /// Returns null when the key is missing from the application resources. Callers that cast
        /// the result to Color then throw, so every key used below must exist as a Color.
        /// </summary>
        Object GetThemeColor(string key)
        {
            Object value;
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Adds a new vertical stack of hour ticks to mainGrid. For each record it then queues one
        /// bar label for stckChat and one rotated date label for stckDate.
        /// </summary>
        private void ChatViewBar()
        {
            Label lbly, lblyDate;
            var Fulltime = (Color)GetThemeColor("FulltimeColor");
            var Halftime = (Color)GetThemeColor("HalftimeColor");
            var Lowtime = (Color)GetThemeColor("LowtimeColor");
            var WhiteSmoke = (Color)GetThemeColor("WhitesmokeColor");
            var Wheat = (Color)GetThemeColor("WheatColor");

            objSwip = ViewModel.SwipeDataRecordList;


            stckChat.Children.Clear();
            // Both rows are sized to the page width, so the bars and dates line up one-to-one.
            stckChat.WidthRequest = Application.Current.MainPage.Width; // Adjusting Chat bar Width
            stckDate.WidthRequest = Application.Current.MainPage.Width; // Adjusting Chat bar Width
            StackLayout HorizontalstackYAxis = new StackLayout();
            HorizontalstackYAxis.Orientation = StackOrientation.Vertical;
            HorizontalstackYAxis.HorizontalOptions = LayoutOptions.StartAndExpand;
            HorizontalstackYAxis.SizeChanged += HorizontalstackYAxis_SizeChanged;

            lblYaxis.SizeChanged += Lblx_SizeChanged;
            
            // The bar scale comes from stckChatbar.Height: one hour is that height divided by 11,
            // so an 11-hour bar fills the axis. For example, a height of 220 gives 20 per hour,
            // and 8.5 hours gives a 170-high bar.
            ViewModel.yAxisLineItemHeight = stckChatbar.Height;
            HorizontalstackYAxis.HeightRequest = stckChatbar.Height;

            int swipeDisplayLabelCount = 11;


            // Phones show ticks 10 down to 1, and other devices show 11 down to 1.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                swipeDisplayLabelCount = 10;
            }
            else
            {
                swipeDisplayLabelCount = 11;
            }


            // Ticks are added from the highest hour down, so the largest number sits at the top of
            // the vertical stack. Two-digit hours get one less space, so the dashes line up.
            for (int hour = swipeDisplayLabelCount; hour > 0; hour--)
            {
                lblyHours = new Label();

                if (hour == 11 || hour == 10)
                {
                    lblyHours.Text = hour.ToString() + '-' + ' ';
                }
                else
                {
                    lblyHours.Text = hour.ToString() + ' ' + ' ' + '-' + ' ';
                }


                lblyHours.WidthRequest = 30;
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    // On phones the tick heights are fixed, with slightly shorter rows on screens
                    // under 600 high. The ticks then do not follow the bar scale exactly.
                    if (Application.Current.MainPage.Height < 600)
                    {
                        lblyHours.HeightRequest = 7.5;
                    }
                    else
                    {
                        lblyHours.HeightRequest = 8;
                    }
                    lblyHours.FontSize = 5;
                    lblyHours.Margin = new Thickness(-10, 0, 0, 1);
                }
                else
                {
                    // On non-phone devices each tick is one hour of the bar scale tall, so ticks
                    // line up with bar heights.
                    lblyHours.HeightRequest = ViewModel.yAxisLineItemHeight / 11;
                    lblyHours.FontSize = 8;
                    lblyHours.Margin = new Thickness(-15, 0, 0, 0);
                }
                lblyHours.VerticalOptions = LayoutOptions.EndAndExpand;
                lblyHours.HorizontalOptions = LayoutOptions.Start;
                lblyHours.VerticalTextAlignment = TextAlignment.Start;
                lblyHours.TextColor = WhiteSmoke;
                lblyHours.SizeChanged -= Lblx_SizeChanged;
                lblyHours.SizeChanged += Lblx_SizeChanged;
                HorizontalstackYAxis.Children.Add(lblyHours);
            }
            mainGrid.Children.Add(HorizontalstackYAxis);
            lstLables = new List<Label>();
            stckDate.Children.Clear();
            // Each record is queued as its own main-thread callback. lbly and lblyDate are shared
            // locals, but each callback assigns and uses them in one go on the main thread. The
            // foreach variable resp is captured fresh on each pass.
            foreach (var resp in objSwip)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    lbly = new Label();
                    lblyDate = new Label();

                    lblyDate.Text = string.Format("{0:MMM dd}", resp.DateValSwipeDate);
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        lblyDate.Margin = new Thickness(8, 0, 1, 1);
                    }
                    else
                    {
                        lblyDate.Margin = new Thickness(20, 0, 1, 1);
                    }

                    lblyDate.TextColor = WhiteSmoke;
                    lblyDate.FontAttributes = FontAttributes.Bold;
                    lblyDate.HeightRequest = 60;
                    lblyDate.WidthRequest = 20;
                    // A relative 320-degree rotation over 500 ms leaves the date text slanted 40
                    // degrees back from horizontal.
                    lblyDate.RelRotateTo(320, 500);

                    lblyDate.FontSize = 6;

                    lbly.TextColor = Wheat;
                    lbly.FontSize = 8;
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        lbly.Margin = new Thickness(10, 0, 1, 1);
                        lbly.WidthRequest = 18;
                    }
                    else
                    {
                        lbly.Margin = new Thickness(20, 0, 1, 1);
                        lbly.WidthRequest = 20;
                    }
                    var res = resp.SwipeTotDuration != "" ? Convert.ToDouble(resp.SwipeTotDuration, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    lbly.Text = res.ToString() + " hrs";
                    lbly.HorizontalTextAlignment = TextAlignment.Center;
                    // Colours by hours: 8 or more uses Fulltime, 5 up to below 8 uses Halftime,
                    // and above 0 up to below 5 uses Lowtime. Zero or less draws a fixed 9-hour
                    // Lowtime bar with "No Swipe" written vertically. For example, 7.5 hours gives
                    // a Halftime bar 7.5/11 of the axis tall.
                    if (res >= 8)
                    {
                        lbly.BackgroundColor = Fulltime;
                        lbly.HeightRequest = res * (ViewModel.yAxisLineItemHeight / 11);
                    }
                    else if (res < 8 && res >= 5)
                    {
                        lbly.BackgroundColor = Halftime;
                        lbly.HeightRequest = res * (ViewModel.yAxisLineItemHeight / 11);
                    }
                    else if (res < 5 && res > 0)
                    {
                        lbly.BackgroundColor = Lowtime;
                        lbly.HeightRequest = res * (ViewModel.yAxisLineItemHeight / 11);
                    }
                    else
                    {
                        lbly.BackgroundColor = Lowtime;
                        lbly.HeightRequest = 9 * (ViewModel.yAxisLineItemHeight / 11);
                        lbly.Text = "N" +
                           "\n" +
                            "o" +
                           "\n" +
                            " " +
                           "\n" +
                            "S" +
                           "\n" +
                            "w" +
                           "\n" +
                            "i" +
                           "\n" +
                            "p" +
                            "\n" +
                            "e";
                        lbly.HorizontalTextAlignment = TextAlignment.Center;
                        lbly.TextColor = WhiteSmoke;
                        lbly.VerticalTextAlignment = TextAlignment.Center;
                    }

                    lbly.VerticalOptions = LayoutOptions.EndAndExpand;
                    lblyDate.VerticalOptions = LayoutOptions.EndAndExpand;

                    stckChat.Children.Add(lbly);
                    stckChat.Padding = new Thickness(1, 2);

                    stckDate.Children.Add(lblyDate);
                    stckDate.Padding = new Thickness(1, 2);
                    lstLables.Add(lbly);

                    // Each bar is shifted down by its own height, pushing it out of view.
                    // ExcuteAnimation later slides it back to 0. Any exception from the
                    // translation is ignored.
                    if (!App.IsPowerModeOn())
                    {
                        try
                        {
                            lbly.TranslateTo(0, lbly.HeightRequest, 50);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                });
            }
        }

        /// <summary>
        /// Goes through the bars in record order. Each bar grows by 50 in height and is then slid
        /// back to its place over 500 ms. Each slide is awaited, so the bars rise one after
        /// another, taking about half a second per bar.
        /// </summary>
        private async Task ExcuteAnimation()
        {
            foreach (var item in lstLables)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    item.HeightRequest += 50;
                });
                await item.TranslateTo(0, 0, 500);

            }
        }

        void HorizontalstackYAxis_SizeChanged(object sender, EventArgs e)
        {
            var x = (StackLayout)sender;
            var yPosition = x.Y;
        }

        void Lblx_SizeChanged(object sender, EventArgs e)
        {
            var x = (Label)sender;
        }

        /// <summary>
        /// Focusing a DatePicker brings up its date selector, so tapping the start date field opens
        /// the start picker. Dispatching to the main thread keeps the focus call off other threads.
        /// </summary>
        void OnTappedStartDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                startDatePicker.Focus();
            });
        }

       /// <summary>
       /// Same as OnTappedStartDate, but for the end date picker.
       /// </summary>
       void OnTappedEndDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                endDatePicker.Focus();
            });
        }
    }
}
