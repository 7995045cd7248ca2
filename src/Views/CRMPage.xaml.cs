/*
 * Shows a web view for a given URL with a loading spinner and a stack of navigation buttons around
 * it. The constructor sets the source, binds a view model built from the same arguments and starts
 * a two-second polling timer. The timer and the Navigated handler both hide the spinner and reveal
 * the buttons once loading ends. A back press steps back through web history before popping the
 * page, and the arrow buttons move the web view and then fade their icons back in.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CRMPage : ContentPage
    {
        CRMPageViewModel viewModel;

        public CRMPage(string title, PageType pageType, string crmUrl = "")
        {
            InitializeComponent();
            cstWebview.Source = crmUrl;
            BindingContext = viewModel = new CRMPageViewModel(title, pageType, crmUrl);
            NavigationPage.SetBackButtonTitle(this, "");
            // Marking the view as navigating up front makes the first timer tick keep the spinner
            // showing instead of treating the page as already loaded.
            cstWebview.IsNavigating = true;
            NavigateTimer();
        }

        double _leftScale, _rightScale;

        void CstWebview_Navigating1(object sender, WebNavigatingEventArgs e)
        {
            activityIndicator.IsRunning = true;
            activityIndicator.IsVisible = true;

            // When the view model reports no URL or no internet, the spinner is cleared straight
            // away rather than waiting for a load to finish.
            if (viewModel.NoURL || viewModel.NoInternet)
            {
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            }
        }

        void CstWebview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Only a successful load hides the spinner and shows the buttons; a failed or
            // cancelled one leaves the spinner as the Navigating handler set it.
            if (e.Result == WebNavigationResult.Success)
            {
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;

                stckButtons.IsVisible = true;
            }
        }

        void NavigateTimer()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => 
                {
                    // Returning false stops the timer and true re-arms it, so it polls every two
                    // seconds until navigation ends or the view model reports no URL or no
                    // internet.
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

            }
        }

        #region BACKWARD

        /// <summary>
        /// WebViewNavigation always returns true, so the platform's default back handling never
        /// runs and the queued main-thread work decides what happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return WebViewNavigation();
        }
        
        void Back_Clicked(object sender, EventArgs e)
        {
            WebViewNavigation(true);
        }

        void BackWeb_Clicked(object sender, EventArgs e)
        {
            if (cstWebview != null)
            {
                cstWebview.GoBack();
                LeftArrowAnimation();
            }
        }

        void Forward_Clicked(object sender, EventArgs e)
        {
            if (cstWebview != null)
            {
                cstWebview.GoForward();
                RightArrowAnimation();
            }
        }

        async void ShowRetryDialog()
        {
            var result = await DisplayAlert("Failed",
                    "Do you wan't to retry?", "Yes", "No");

            if (result)
            {
                // Assigning the current URL back to Source reloads the page; the cast requires
                // Source to be a UrlWebViewSource.
                cstWebview.Source = (cstWebview.Source as UrlWebViewSource).Url;
            }
        }

        /// <summary>
        /// With isNavBack false it goes back one step in web history if it can, otherwise it calls
        /// itself with true to leave the page. With true it hides the navigation stack and spinner
        /// and pops the page without animation.
        /// </summary>
        bool WebViewNavigation(bool isNavBack = false)
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                if (!isNavBack)
                {
                    if (cstWebview.CanGoBack)
                        cstWebview.GoBack();
                    else
                        WebViewNavigation(true);
                }
                else
                {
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
                // The arrow is hidden at once, then after a one-second delay it fades to full
                // opacity over two seconds; the method returns before the fade finishes because
                // the lambda is not awaited.
                ImgLeftArrow.Opacity = 0;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);
                    await ImgLeftArrow.FadeTo(1, 2000);
                });                
            }
            catch (Exception ex)
            {
                ImgLeftArrow.Opacity = 1;
            }
        }

        async Task RightArrowAnimation()
        {
            try
            {
                // Same sequence as the left arrow: hidden at once, then a one-second delay and a
                // two-second fade back to full opacity.
                ImgRightArrow.Opacity = 0;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);
                    await ImgRightArrow.FadeTo(1, 2000);
                });
            }
            catch (Exception ex)
            {
                ImgRightArrow.Opacity = 1;
            }
        }



        #endregion
    }
}
