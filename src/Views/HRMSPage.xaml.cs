/*
 * Shows the given address in a web view with a loading indicator, web back/forward buttons, and a
 * way to leave the page. The constructor binds a new view model, sets the source, marks the view
 * as navigating and starts a two-second poll that shows the button stack once navigation ends, or
 * hides the indicator if the view model reports no URL or no internet. Navigated events hide the
 * indicator on success and offer a retry on failure. Hardware back and the back button share
 * WebViewNavigation, which steps back through web history while it can and otherwise pops the
 * page.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRMSPage : ContentPage
    {
        /// <summary>
        /// The same instance is the binding context and is read by the poll and by the back logic.
        /// </summary>
        CRMPageViewModel viewModel;
        double _leftScale;
        double _rightScale;

        public HRMSPage(string title, PageType pageType, string hrms = "")
        {
            InitializeComponent();

            BindingContext = viewModel = new CRMPageViewModel(title, pageType, hrms);
            this.cstWebview.Source = hrms;
            NavigationPage.SetBackButtonTitle(this, "");
            // Set before the poll starts so its first tick keeps polling instead of stopping at
            // once and revealing the buttons.
            cstWebview.IsNavigating = true;
            NavigateTimer();        
        }

        #region Events

        /// <summary>
        /// Polls the navigation state and updates the loading indicator.
        /// </summary>
        void NavigateTimer()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Returning true repeats the callback every two seconds and returning false
                    // stops the timer, so the poll ends on the first tick that sees navigation
                    // finished or a missing URL or connection.
                    Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                    {
                        if (!cstWebview.IsNavigating)
                        {
                            activityIndicator.IsRunning = false;
                            activityIndicator.IsVisible = false;
                            stckButtons.IsVisible = true;
                            return false;
                        }
                        else
                        {
                            activityIndicator.IsRunning = true;
                            activityIndicator.IsVisible = true;

                            // In this branch polling stops but the button stack stays hidden,
                            // unlike the finished-navigation branch.
                            if (viewModel.NoURL || viewModel.NoInternet)
                            {
                                activityIndicator.IsRunning = false;
                                activityIndicator.IsVisible = false;
                                return false;
                            }

                            return true;
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while scheduling reach here, because the timer callback
                // runs later, outside this try.
                Models.Config.WriteLogInfo("HRMS", ex.Message, "", "", "Timer", "");
            }
        }

        /// <summary>
        /// Webview Navigated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Webview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // On success the forward arrow's visibility is refreshed from CanGoForward; any other
            // result asks whether to reload.
            if (e.Result == WebNavigationResult.Success)
            {
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
                cstWebview.IsVisible = true;

                if (cstWebview.CanGoForward)
                    imgForward.IsVisible = true;
                else
                    imgForward.IsVisible = false;
            }
            else
                ShowRetryDialog();
        }

        /// <summary>
        ///Overridden - hardware back button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // WebViewNavigation always returns true, so the default back behaviour never runs and
            // this page decides whether to go back in history or pop.
            return WebViewNavigation();
        }

        /// <summary>
        /// Back Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Back_Clicked(object sender, EventArgs e)
        {
            WebViewNavigation(true);
        }

        /// <summary>
        /// Webview Back CLick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BackWeb_Clicked(object sender, EventArgs e)
        {
            if(cstWebview != null)
            {
                cstWebview.GoBack();
                LeftArrowAnimation();
            }
        }

        /// <summary>
        /// Webview Forward Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Forward_Clicked(object sender, EventArgs e)
        {
            if (cstWebview != null)
            {
                cstWebview.GoForward();
                RightArrowAnimation();
            }
        }

        /// <summary>
        /// Retry dialog
        /// </summary>
        async void ShowRetryDialog()
        {
            if (await DisplayAlert("Failed", "Do you wan't to retry?", "Yes", "No"))
                cstWebview.Source = (cstWebview.Source as UrlWebViewSource).Url;
        }

        /// <summary>
        /// Webview navigation logic
        /// </summary>
        /// <param name="isNavBack"></param>
        /// <returns></returns>
        bool WebViewNavigation(bool isNavBack = false)
        {
            // The work is posted to the main thread, so the caller gets true before any navigation
            // happens.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!isNavBack)
                {
                    // With no history left, the call recurses with isNavBack set, which posts a
                    // second action that closes the page.
                    if (cstWebview.CanGoBack)
                        cstWebview.GoBack();
                    else
                        WebViewNavigation(true);
                }
                else
                {
                    // The navigation stack and indicator are hidden before the page is popped
                    // without animation.
                    viewModel.IsVisibleStackNavigation = false;
                    activityIndicator.IsRunning = false;
                    activityIndicator.IsVisible = false;
                    Navigation.PopAsync(false);
                }
            });

            
            return true;
        }

        async Task LeftArrowAnimation()
        {
            try
            {
                // Opacity drops to zero at once, then the posted action waits one second and fades
                // back to full over two, so the whole effect takes about three seconds after the
                // tap.
                ImgLeftArrow.Opacity = 0;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);
                    await ImgLeftArrow.FadeTo(1, 2000);
                });
            }
            catch (Exception)
            {
                ImgLeftArrow.Opacity = 1;
            }
        }

        /// <summary>
        /// Mirrors LeftArrowAnimation for the forward arrow; callers do not await either method.
        /// </summary>
        async Task RightArrowAnimation()
        {
            try
            {
                ImgRightArrow.Opacity = 0;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);
                    await ImgRightArrow.FadeTo(1, 2000);
                });
            }
            catch (Exception)
            {
                ImgRightArrow.Opacity = 1;
            }
        }

        #endregion

    }
}
