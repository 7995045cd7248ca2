/*
 * Shows one reportee's work-from-home requests for a chosen date range, both as a grouped list and
 * as a monthly bar chart. The constructor seeds a view model with the employee's name and id, sets
 * the range to the last 365 days and calls GetReporteeRecords. That method fetches the records
 * through the view model, drops other employees' and cancelled requests, and groups the rest by
 * month. The month groups are kept in ViewModel.FullDataList and drawn by ChatViewBar into
 * stckChat, stckDate and mainGrid. A popup with two date pickers and one-week and one-month
 * shortcuts lets the user pick a new range, which btnAlertSearch_Clicked validates and reloads
 * through the same path.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using JalveTo.Views.ViewUtilities;


namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WFHReportieDetails : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Created in the constructor and also set as the BindingContext; every load reads and
        /// writes its lists and flags.
        /// </summary>
        private WFHReporteeDetailVM ViewModel;
        /// <summary>
        /// Reused for each y-axis tick as ChatViewBar builds them, so after a draw it refers only
        /// to the last tick added.
        /// </summary>
        private Label lblyHours;
        /// <summary>
        /// Month groups drawn by ChatViewBar; ExcuteAnimation iterates it too, so it is null until
        /// ChatViewBar has run.
        /// </summary>
        private List<WFH_Bind> objSwip;
        /// <summary>
        /// Bar labels added by ChatViewBar, one per month, replaced with a new list on each draw.
        /// </summary>
        private List<Label> lstLables = new List<Label>();
        private double lableYaxistHeight = 0;

        public WFHReportieDetails(string empname, string empid)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Empid is what GetReporteeRecords compares each record's empId against to keep only
            // this employee's requests.
            var viewModel = new WFHReporteeDetailVM
            {
                UserName = empname,
                UserId = empid,
                Empid = empid
            };
            BindingContext = ViewModel = viewModel;


            DateTime now = DateTime.Now;
            // The default range runs from 365 days before today up to today; the yyyy-MM-dd
            // strings go to GetWFHList, while the pickers hold the same range as DateTime values.
            var newdate = now.Date.AddDays(-365);
            string StartDate = newdate.Date.ToString("yyyy'-'MM'-'dd");
            string EndDate = now.Date.ToString("yyyy'-'MM'-'dd");
            startDatePicker.Date = newdate;
            endDatePicker.Date = now.Date;
            // Built with the same formats btnAlertSearch_Clicked uses, so both paths show the
            // range alike.
            lblDateRange.Text = newdate.Date.ToString("dd'/'MM'/'yyyy") + " - " + now.Date.ToString("dd'-'MM'-'yyyy");
            // Called without await, so the constructor returns before the data arrives and the
            // page fills in once the fetch completes.
            GetReporteeRecords(StartDate, EndDate);
        }
    /// <summary>
    /// Loads records for a yyyy-MM-dd range and rebuilds both the list and the chart; every branch
    /// ends by clearing OperationInProgress, and NoData is set when the fetch is empty or no record
    /// survives the filter.
    /// </summary>
    private async void GetReporteeRecords(string SDate, string EDate)
        {
            // Old bars and month labels are removed first, so the previous range's chart is not
            // shown while the fetch runs.
            stckChat.Children.Clear();
            stckDate.Children.Clear();
            var History = await ViewModel.GetWFHList(SDate, EDate);
            ViewModel.Reporteedatalist = History;
            if (ViewModel.Reporteedatalist.Count > 0)
            {
                ViewModel.NoData = false;
                var LeaveRecord = ViewModel.Reporteedatalist;
                // Keeps only this employee's records and excludes those whose approvalStatus is
                // exactly "Cancelled"; the string comparison is case-sensitive.
                var NewHismodel = LeaveRecord.Where(et => (et.empId == ViewModel.Empid) && (et.approvalStatus != "Cancelled")).ToList();
                if (NewHismodel.Count > 0)
                {
                   List<WorkFromHomeDetail> consolidatedList = new List<WorkFromHomeDetail>();
                    // Sorting ascending before grouping makes the groups come out oldest month
                    // first, because GroupBy keeps the order in which keys first appear. The key
                    // pairs the month name with the year, so the same month in two different years
                    // forms two separate groups.
                    var monthYearResult = NewHismodel.OrderBy(x => x.requestDate).ToList().GroupBy(p => new { month = p.requestDate.ToString("MMMM"), shortmonth = p.requestDate.ToString("MMM"), year = p.requestDate.Year }, (key, g) => new { dt = string.Format("{0} {1}", key.month,key.year), count = g.Count(), p = g.ToList(),sm= key.shortmonth,ye=key.year});
                    var Listsss = monthYearResult.ToList();
                    // Each group becomes one WFH_Bind: MonthCount sets the bar height, ShortMonth
                    // and Year form its axis label, and lstWFH keeps the group's records.
                    List<WFH_Bind> items = monthYearResult.Select(item => new WFH_Bind
                    {
                        DisplayMonth = item.dt,
                        ShortMonth = item.sm,
                        Year = item.ye,
                        MonthCount= item.count
                        ,lstWFH= item.p
                    }).ToList();

                
                    // The list is grouped by reading this property through reflection, so the
                    // string must match a public property name on the record type exactly.
                    string groupingPropertyName = "MonthValue";
                    // The list view shows newest records first, while the chart runs oldest month
                    // first.
                    var LeaveRecord2 = NewHismodel.OrderByDescending(c => c.requestDate).ToList();
                    var LastMonth = LeaveRecord2.Last();
                    var items2 = LeaveRecord2.GroupBy(v => v.GetType().GetRuntimeProperty(groupingPropertyName).GetValue(v));
                    reporteeList.ItemsSource = items2;
                    ViewModel.FullDataList = items;
                    ViewModel.OperationInProgress = false;
                    // Chart building touches view elements, so it is queued on the main thread;
                    // the animation step runs 600 ms after the chart is built, and only when
                    // App.IsPowerModeOn is false.
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        ChatViewBar();
                        if (App.IsPowerModeOn()== false)
                        {
                            await Task.Delay(600);
                            await ExcuteAnimation();
                        }
                    });
                }
                else
                {
                    // Records exist, but none belong to this employee or all of them are
                    // cancelled; the list is reset so the previous range's items are not left
                    // showing.
                    ViewModel.NoData = true;
                    reporteeList.ItemsSource = new List<WorkFromHomeDetail>();
                    ViewModel.OperationInProgress = false;
                }
            }
            else
            {
                // The fetch returned no records for the range.
                ViewModel.NoData = true;
                reporteeList.ItemsSource = new List<WorkFromHomeDetail>();
                ViewModel.OperationInProgress = false;
            }
        }
        /// <summary>
        /// Opens the date range popup; the pickers keep whatever range was last set.
        /// </summary>
        private async void OnTappedCalender(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            AlertPopupView.IsVisible = true;


        }
        /// <summary>
        /// Focusing the picker opens its date dialog; the call is queued on the main thread once
        /// the tap effect finishes.
        /// </summary>
        private async void OnTappedStartDate(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            Device.BeginInvokeOnMainThread(() =>
           {
               startDatePicker.Focus();
           });
        }
        private async void OnTappedEndDate(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            Device.BeginInvokeOnMainThread(() =>
            {
                endDatePicker.Focus();
            });
        }
        /// <summary>
        /// Only moves the pickers to the last seven days and marks this button as the selected one;
        /// nothing is fetched until btnAlertSearch_Clicked runs.
        /// </summary>
        private async void btnOneWeek_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            this.btnOneWeek.TextColor = Color.FromHex("#636");
            this.btnOneMonth.TextColor = Color.Blue;
            DateTime now = DateTime.Now;
            var newdate = now.Date.AddDays(-7);
            startDatePicker.Date = newdate;
            endDatePicker.Date = now.Date;

        }
        /// <summary>
        /// Same as btnOneWeek_Clicked but goes 30 days back, with the two button colours swapped.
        /// </summary>
        private async void btnOneMonth_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            this.btnOneMonth.TextColor = Color.FromHex("#636");
            this.btnOneWeek.TextColor = Color.Blue;
            DateTime now = DateTime.Now;
            var newdate = now.Date.AddDays(-30);
            startDatePicker.Date = newdate;
            endDatePicker.Date = now.Date;
        }
        /// <summary>
        /// Hides the popup without changing the range or reloading.
        /// </summary>
        async void btnClose_Clicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            AlertPopupView.IsVisible = false;
        }
        private async void HistoryTappeed(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;

            // Clearing SelectedItem removes the highlight and lets the same row raise ItemTapped
            // again.
            reporteeList.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
        /// <summary>
        /// Validates the picker range and reloads; a start equal to the end is accepted, because
        /// only end earlier than start is rejected.
        /// </summary>
        async void btnAlertSearch_Clicked(object sender, EventArgs e)
        {

            await ViewEffects.ShowTapEffect(sender as View);
            var start = startDatePicker.Date;
            var end = endDatePicker.Date;
            var totaldays = (end - start).TotalDays;
            if (end < start)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "End Date should be greater than Start Date.", "OK");
            }
            else
            {
                string StartDate = start.Date.ToString("yyyy'-'MM'-'dd");
                string EnDdate = end.Date.ToString("yyyy'-'MM'-'dd");
                lblDateRange.Text = start.Date.ToString("dd'/'MM'/'yyyy") + " - " + end.Date.ToString("dd'-'MM'-'yyyy");
                // Not awaited, so the popup is hidden right away while the new records load.
                GetReporteeRecords(StartDate, EnDdate);
                AlertPopupView.IsVisible = false;

            }
        }
        /// <summary>
        /// Draws the monthly bar chart from ViewModel.FullDataList: a vertical tick scale added to
        /// mainGrid, one green bar per month in stckChat and one rotated month label per month in
        /// stckDate. Bar heights are scaled against stckChatbar's height at call time, so they
        /// depend on that view's current layout.
        /// </summary>
        private void ChatViewBar()
        {
            // The as cast gives null if FullDataList holds another type; GetReporteeRecords stores
            // a List<WFH_Bind> there.
            List<WFH_Bind> dataList = ViewModel.FullDataList as List<WFH_Bind>;
            objSwip = dataList;
            stckChat.Children.Clear();

            stckChat.WidthRequest = Application.Current.MainPage.Width;
            stckDate.WidthRequest = Application.Current.MainPage.Width;
            var horizontalstackYAxis = new StackLayout();
            horizontalstackYAxis.Orientation = StackOrientation.Vertical;
            horizontalstackYAxis.HorizontalOptions = LayoutOptions.StartAndExpand;
            horizontalstackYAxis.SizeChanged += HorizontalstackYAxis_SizeChanged;
            lblYaxis.SizeChanged += Lblx_SizeChanged;
            // One eleventh of this height is the unit used by the tablet ticks and by every bar,
            // so bars line up with the scale.
            this.ViewModel.yAxisLineItemHeight = this.stckChatbar.Height;
            horizontalstackYAxis.HeightRequest = this.stckChatbar.Height;
            // Phones show ticks from 10 down to 1 and tablets from 11 down to 1, added top to
            // bottom.
            int count = 11;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                //code for phone

                count = 10;
            }
            else
            {
                //code for tablet
                count = 11;

            }
            for (int i = count; 0 < i; i--)
            {
                lblyHours = new Label();
                // Two-digit ticks get one space before the dash and single digits get two, so the
                // dashes line up within the fixed 30-unit width.
                if (i == 11 || i == 10)
                {
                    lblyHours.Text = i.ToString() + "- ";
                }
                else
                {
                    lblyHours.Text = i.ToString() + "  - ";
                }
                lblyHours.WidthRequest = 30;
                // Phone ticks use fixed heights, a little smaller when the page is under 600 units
                // tall; tablets use the one-eleventh unit.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    //code for phone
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
                    //code for tablet
                    lblyHours.HeightRequest = ((this.ViewModel.yAxisLineItemHeight) / 11);
                    lblyHours.FontSize = 8;
                    lblyHours.Margin = new Thickness(-15, 0, 0, 0);

                }

                lblyHours.VerticalOptions = LayoutOptions.EndAndExpand;
                lblyHours.HorizontalOptions = LayoutOptions.Start;
                lblyHours.VerticalTextAlignment = TextAlignment.Start;
                lblyHours.TextColor = Color.WhiteSmoke;
                // Removing the handler before adding it keeps it attached only once per label.
                lblyHours.SizeChanged -= Lblx_SizeChanged;
                lblyHours.SizeChanged += Lblx_SizeChanged;
                horizontalstackYAxis.Children.Add(lblyHours);
            }
            
            mainGrid.Children.Add(horizontalstackYAxis);

            lstLables = new List<Label>();
            stckDate.Children.Clear();
            // Each month's labels are created in its own main-thread callback, and they are added
            // in objSwip order, oldest month first.
            foreach (var resp in objSwip)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Label lbly = new Label();
                   
                    
                    Label lblyDate = new Label();
                    lblyDate.Text = string.Format("{0} {1}", resp.ShortMonth, resp.Year.ToString());
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        //code for phone
                        lblyDate.Margin = new Thickness(8, 0, 1, 1);
                    }
                    else
                    {
                        //code for Tablet
                        lblyDate.Margin = new Thickness(20, 0, 1, 1);
                    }
                   

                    lblyDate.TextColor = Color.WhiteSmoke;
                    lblyDate.FontAttributes = FontAttributes.Bold;
                    lblyDate.HeightRequest = 60;
                    lblyDate.WidthRequest = 20;
                    // RelRotateTo turns the month label by 320 degrees relative to its current
                    // rotation over 500 ms, leaving it slanted.
                    lblyDate.RelRotateTo(320, 500);
                    lblyDate.FontSize = 6;
                    
                    lbly.TextColor = Color.Wheat;
                    lbly.FontSize = 8;
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        //code for phone
                        lbly.Margin = new Thickness(10, 0, 1, 1);
                        lbly.WidthRequest = 18;
                    }
                    else
                    {
                        //code for Tablet
                        lbly.Margin = new Thickness(20, 0, 1, 1);
                        lbly.WidthRequest = 20;
                    }
                    var finalcount = resp.MonthCount;
                    lbly.Text = $"{finalcount}";
                    lbly.TextColor = Color.White;
                    lbly.HorizontalTextAlignment = TextAlignment.Center;
                    lbly.BackgroundColor = Color.Green;
                    // Bar height is the month count times one eleventh of the chart height; for
                    // example, with stckChatbar 220 tall the unit is 20, so a month with 3
                    // requests gets a 60-unit bar.
                    lbly.HeightRequest = (finalcount) * ((this.ViewModel.yAxisLineItemHeight) / 11);
                    lbly.VerticalOptions = LayoutOptions.EndAndExpand;
                    lblyDate.VerticalOptions = LayoutOptions.EndAndExpand;
                    stckChat.Children.Add(lbly);
                    stckChat.Padding = new Thickness(1, 2);
                    stckDate.Children.Add(lblyDate);
                    stckDate.Padding = new Thickness(1, 2);
                    lstLables.Add(lbly);
                    // Exceptions from starting the move are caught and ignored, and the bar has
                    // already been added.
                    try
                    {
                        if (App.IsPowerModeOn() == false)
                        {
                            // Shifts the bar down by its own height over 50 ms, only when power
                            // saving is off.
                            lbly.TranslateTo(0, lbly.HeightRequest, 50);
                        }
                    }
                    catch (Exception ex)
                    { }

                });
            }
        }
        /// <summary>
        /// Walks objSwip, so it must be called after ChatViewBar has filled it, which is the order
        /// GetReporteeRecords uses.
        /// </summary>
        private Task ExcuteAnimation()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            double count = 0;
            foreach (var resp in objSwip)
            {
                count = count + 1;
                Device.BeginInvokeOnMainThread(() =>
                {
                    
                    
                });
            }

            return tcs.Task;
        }
        /// <summary>
        /// Handles SizeChanged on the tick stack built in ChatViewBar; it reads the stack's Y
        /// position and stores nothing.
        /// </summary>
        void HorizontalstackYAxis_SizeChanged(object sender, EventArgs e)
        {
            var horizontalstack = sender as StackLayout;
            double heightx = horizontalstack.Y;
            
        }
        /// <summary>
        /// Shared SizeChanged handler for lblYaxis and every tick label; it only casts the sender.
        /// </summary>
        void Lblx_SizeChanged(object sender, EventArgs e)
        {
            var objlblx = sender as Label;
        }
    }
}
