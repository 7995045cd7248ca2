/*
 * Lets the user pick an image from the camera or from a file and sends its Base64 content to the
 * view model for scanning, showing a busy indicator and a sliding animation meanwhile. Both tap
 * handlers pass the content to CommonExcution, which switches the popups, starts the animation
 * unless power mode is on, checks the network, and then either flags no internet or awaits
 * RequestScan and restores the flags. The view model's IsRunning flag is shared state: it keeps
 * the animation loop going, and it is cleared when the scan ends or when there is no connection.
 * Button_Clicked re-checks connectivity and resets the view flags without scanning.
 */
using System;
using System.Threading.Tasks;

using JalveTo.Services;
using JalveTo.Views.ViewUtilities;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.VisitingCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitingCardPage : ContentPage
    {
        #region MEMBRS
        /// <summary>
        /// This is also the BindingContext, so the flags set on it here drive the XAML bindings.
        /// </summary>
        VisitingCardViewModel _viewModel;
        readonly FilePicker _filePicker;
        #endregion

        #region MEMBER-FUNC
        async void Handle_FromCameraTapped(object sender, EventArgs e)
        {
            var pickingResults= await _filePicker.PickFileAsync("Capture Image");
            // A null result or a missing Base64String ends the handler without any change to the
            // view.
            if (pickingResults?.Base64String != null)
            {
                CommonExcution(pickingResults.Base64String);
            }
        }
        /// <summary>
        /// Each pass moves imgscan 100 units left over 1000 ms, 100 units right over 1000 ms, and
        /// back to centre over 250 ms, so one cycle takes about 2.25 s.
        /// </summary>
        async Task ExcuteAnimation()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async ()=> 
                {
                    // IsRunning is checked once per cycle, so after it is cleared the current
                    // cycle still finishes.
                    while (_viewModel.IsRunning)
                    {
                        try
                        {
                            await imgscan.TranslateTo(-100, 0, 1000);
                        }
                        catch (Exception ex) { }


                        try
                        {
                            await imgscan.TranslateTo(100, 0, 1000);
                        }
                        catch (Exception ex) { }

                        try
                        {
                            await imgscan.TranslateTo(0, 0, 250);
                        }
                        catch (Exception ex) { _viewModel.IsRunning = false;  }
                    }

                });
            }
            catch (Exception ex) { }
        }
        async void Handle_FromFileTapped(object sender, EventArgs e)
        {
            var pickingResults = await _filePicker.PickFileAsync("Pick from file.");
            if (pickingResults?.Base64String != null)
            {
                var fileContent = String.Empty;
                fileContent = pickingResults.Base64String;
                CommonExcution(fileContent);
            }
        }
        void ShowErrorMessage(string title, string Message)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(title, Message, "Ok");
            });
        }
        /// <summary>
        /// The popup and indicator flags are set before the connectivity check. On the offline path
        /// only NoInternet, IsRunning and MainViewVisible change afterwards.
        /// </summary>
        async void CommonExcution(string fileContent)
        {
            _viewModel.IsEnableMainPopup = false;
            _viewModel.IsEnableSecondPopup = true;
            _viewModel.IsActiveIndicater = true;
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            _viewModel.IsRunning = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                // When power mode is on, the animation is skipped but the scan still runs.
                if (!App.IsPowerModeOn())
                {
                    ExcuteAnimation();
                }
            });

            var deviceState = DependencyService.Get<IDeviceState>();
            var isConnection = deviceState.isNetworkReachable(false);
            if (!isConnection)
            {
                _viewModel.NoInternet = true;
                _viewModel.IsRunning = false;
                this._viewModel.MainViewVisible = false;
            }
            else
            {
                this._viewModel.MainViewVisible = true;
                this._viewModel.NoInternet = false;

                await this._viewModel.RequestScan(fileContent);

                // Clearing IsRunning here stops the animation after its current cycle.
                _viewModel.IsRunning = false;
                _viewModel.IsEnableMainPopup = true;
                _viewModel.IsEnableSecondPopup = false;

                activityIndicator.IsVisible = false;
                _viewModel.IsActiveIndicater = false;
            }

        }
        void Handle_ScanCancelClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async ()=>
            {
                // Passing false pops the page without a transition animation.
                await Navigation.PopAsync(false);
            });
        }
        /// <summary>
        /// This restores the same end state as a finished scan when the network is reachable,
        /// without starting a scan.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            var deviceState = DependencyService.Get<IDeviceState>();
            var isConnection = deviceState.isNetworkReachable(false);
            if (!isConnection)
            {
                _viewModel.NoInternet = true;
                this._viewModel.MainViewVisible = false;
            }
            else
            {
                this._viewModel.MainViewVisible = true;
                this._viewModel.NoInternet = false;
                _viewModel.IsEnableMainPopup = true;
                _viewModel.IsEnableSecondPopup = false;

                activityIndicator.IsVisible = false;
                _viewModel.IsActiveIndicater = false;
            }
        }
        #endregion

        public VisitingCardPage()
        {
            InitializeComponent();
            this._filePicker= new FilePicker();
            // One chained assignment makes the field and the binding context refer to the same
            // view model.
            BindingContext = _viewModel = new VisitingCardViewModel();
        }
        async void BackTapped(Page obj)
        {
            // This pops with the default animation, unlike the cancel handler.
            await Navigation.PopAsync();
        }
    }
}
