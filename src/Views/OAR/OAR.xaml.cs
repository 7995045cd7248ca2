/*
 * Code-behind for a page with two tabs: a new-request form with a start/end date range, and a
 * history list of OfficeAccessHistory rows, both driven by an OARVM created here as the
 * BindingContext. Tab buttons and the view model's EventForHistory event switch tabs by recoloring
 * the buttons and flipping visibility and opacity flags on the view model. Row taps and swipes
 * pass the chosen row to the view model to open details or a cancel prompt. Date pickers keep the
 * view model's date strings and error flags in step, and a web view's navigation events clear
 * loaders or show a toast when offline.
 */
using System;
using System.Linq;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.OAR
{
    /// <summary>
    /// Defines the <see cref="OAR" />
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OAR : ContentPage
    {
        /// <summary>
        /// Defines the vm
        /// </summary>
        OARVM vm;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAR"/> class.
        /// </summary>
        public OAR ()
        {

            // The cell templates are assigned after InitializeComponent because the list views
            // come from the XAML; the declaration template gets this page as its root.
            InitializeComponent();
            OARHistoryView.ItemTemplate = new DataTemplate(LoadHistoryCell);
            DeclarationView.ItemTemplate = new DataTemplate(new DeclarationTemplate { root = this }.LoadDataTemplate);
            // The view model is created before the pickers are set, so the date strings below land
            // on the instance the bindings use.
            BindingContext = vm = new OARVM();
            btnHistory.BackgroundColor = Color.Transparent;
            startDatePicker.Date = DateTime.Today;
            endDatePicker.Date = DateTime.Today;
            // Both dates start as today in "yyyy-MM-dd" form, so the range begins valid and
            // neither error flag needs setting.
            vm.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
            vm.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
            // Each handler is removed before it is added, so the web view and view model hold at
            // most one subscription of each handler.
            webviewForLink.Navigated -= WebviewNorviRel_Navigated;
            webviewForLink.Navigated += WebviewNorviRel_Navigated;
            webviewForLink.Navigating -= WebviewNorviRel_Navigating;
            webviewForLink.Navigating += WebviewNorviRel_Navigating;
            vm.EventForHistory -= Vm_EventForHistory;
            vm.EventForHistory += Vm_EventForHistory;

        }

        #region Private Method
        /// <summary>
        /// The Vm_EventForHistory
        /// </summary>
        private void Vm_EventForHistory()
        {
            // Lets the view model switch the page to the history tab by raising EventForHistory.
            TapHistoryView();
        }
        #endregion

        #region To Manage UI

        /// <summary>
        /// Defines the Button_MyRequest
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void Button_MyRequest(object sender, EventArgs e)
        {
            // Mirror of TapHistoryView: the active tab gets the theme's PageSecondaryColor and
            // full opacity, the other goes transparent at half opacity.
            btnNewRequest.BackgroundColor = (Color)Application.Current.Resources["PageSecondaryColor"];
            btnHistory.BackgroundColor = Color.Transparent;
            vm.OpacityHistoryNumber = 0.5;
            vm.OpacityNewReqNumber = 1;
            vm.IsMyRequestVisible = true;
            vm.IsMyHistoryVisible = false;
        }


        /// <summary>
        /// Defines the History_Clicked
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void History_Clicked(object sender, EventArgs e)
        {
            // The tab switches first; history is fetched only when the list is null or empty, so
            // later visits reuse the loaded rows.
            TapHistoryView();
            if (vm.OARHistoryList == null || vm.OARHistoryList.Count <= 0)
            {
                vm.GetOARHistory(true);
            }
        }

        /// <summary>
        /// The TapHistoryView
        /// </summary>
        private void TapHistoryView()
        {
            btnNewRequest.BackgroundColor = Color.Transparent;
            btnHistory.BackgroundColor = (Color)Application.Current.Resources["PageSecondaryColor"];
            vm.IsMyRequestVisible = false;
            vm.IsMyHistoryVisible = true;
            vm.OpacityHistoryNumber = 1;
            vm.OpacityNewReqNumber = 0.5;
            // Leaving the request tab also clears IsPolicy.
            vm.IsPolicy = false;
        }

        /// <summary>
        /// The AnimationForLable
        /// </summary>
        private void AnimationForLable()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });

        }

        /// <summary>
        /// Defines the Cancel_Clicked
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            // Expects the sender to be a SwipeItem whose BindingContext is the history row; the
            // row is stored before IsCancelRequest is raised so the cancel prompt refers to it.
            OfficeAccessHistory rowItem = (sender as SwipeItem).BindingContext as OfficeAccessHistory;
            vm.SelectedOARHistory = rowItem;
            vm.IsCancelRequest = true;
        }

        private void Cancel_Tapped(object sender, EventArgs e)
        {
            // Same outcome as Cancel_Clicked, but the row comes from the tap gesture's
            // CommandParameter instead of a binding context.
            OfficeAccessHistory rowItem = (e as TappedEventArgs).Parameter as OfficeAccessHistory;
            vm.SelectedOARHistory = rowItem;
            vm.IsCancelRequest = true;
        }

        /// <summary>
        /// Defines the Swipe_Tapped
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void Swipe_Tapped(object sender, EventArgs e)
        {
            // Tapping the swipe container opens the detail view for its row.
            OfficeAccessHistory rowItem = (sender as SwipeView).BindingContext as OfficeAccessHistory;
            vm.IsMyHistoryViewVisible = true;
            vm.SelectedOARHistory = rowItem;
        }

        /// <summary>
        /// Defines the OARHistory_Tapped
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="ItemTappedEventArgs"/></param>
        private void OARHistory_Tapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            // SelectedItem is cleared above so the row does not stay highlighted; the tapped item
            // then opens the same detail view as Swipe_Tapped.
            OfficeAccessHistory rowItem = e.Item as OfficeAccessHistory;
            vm.IsMyHistoryViewVisible = true;
            vm.SelectedOARHistory = rowItem;
        }

        #endregion To Manage UI
        /// <summary>
        /// The OnTappedStartDate
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnTappedStartDate(object sender, EventArgs e)
        {
            // Focusing a DatePicker opens its dialog; the call is queued on the main thread
            // because it touches the UI.
            Device.BeginInvokeOnMainThread(() =>
            {

                startDatePicker.Focus();
            });
        }

        /// <summary>
        /// The OnTappedEndDate
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnTappedEndDate(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                endDatePicker.Focus();
            });
        }

        /// <summary>
        /// The StartDateSelected
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="DateChangedEventArgs"/></param>
        private async void StartDateSelected(object sender, DateChangedEventArgs e)
        {
            // This handler only clears errors once the range is in order; the errors themselves
            // are set in EndDateSelected.
            if (startDatePicker.Date <= endDatePicker.Date)
            {
                vm.IsErrorStartDate = false;
            }

            // ActualStartDate keeps the DateTime while StartDate keeps the "yyyy-MM-dd" text.
            vm.ActualStartDate = startDatePicker.Date;
            vm.StartDate = startDatePicker.Date.ToString("yyyy-MM-dd");
            // Moving the start back to or before the end also clears a stale end-date error.
            if (endDatePicker.Date >= startDatePicker.Date)
            {
                vm.IsErrorEndDate = false;
            }
        }

        /// <summary>
        /// The EndDateSelected
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="DateChangedEventArgs"/></param>
        private async void EndDateSelected(object sender, DateChangedEventArgs e)
        {
            // Equal dates are accepted; only an end earlier than the start raises the error.
            if (endDatePicker.Date >= startDatePicker.Date)

            {
                vm.IsErrorEndDate = false;
            }
            else
            {
                vm.IsErrorEndDate = true;
                vm.ErrorEndDate = "End date should be greater than or equal to start date";
            }
            vm.ActualEndDate = endDatePicker.Date;
            vm.EndDate = endDatePicker.Date.ToString("yyyy-MM-dd");
            // Both flags are recomputed here, so after any end change the start and end errors
            // agree: both false when start <= end, both true otherwise.
            if (startDatePicker.Date <= endDatePicker.Date)
            {
                vm.IsErrorStartDate = false;
            }
            else
            {
                vm.IsErrorStartDate = true;
                vm.ErrorStartDate = "Start date should be less than or equal to end date";
            }
        }

        /// <summary>
        /// The WebviewNorviRel_Navigated
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="WebNavigatedEventArgs"/></param>
        private void WebviewNorviRel_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // A finished navigation hides both loading indicators.
            vm.Loadingprogress = false;
            vm.IsLoader = false;
            
        }
        private async void WebviewNorviRel_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Each navigation first checks the network; when it is down, the loaders are hidden
            // and a toast is shown.
            if (!await DependencyService.Get<INetworkHelper>().IsNetworkAvailable())
            {
                vm.Loadingprogress = false;
                vm.IsLoader = false;
                DependencyService.Get<IToastService>().ShowToastAsync("Network Unavailable. Please check your network connection.", true);
            }
        }
        /// <summary>
        /// The OnDisappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            // The view model's events are released when the page leaves the screen; the null check
            // guards a page whose view model was never set.
            base.OnDisappearing();
            if (vm != null)
            {
                vm.DestroyEvents();
            }
        }
    }
}
