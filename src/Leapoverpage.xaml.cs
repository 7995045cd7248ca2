/*
 * A Xamarin.Forms page wraps the leapoverWebSso web view with a loading indicator, a button stack,
 * and back/forward arrows. The constructor binds a view model and subscribes to the web view's
 * navigation events. Navigating shows the loader, and a successful Navigated hides it again. The
 * arrow buttons move through the web history and replay a fade on their arrow image. Back_Clicked
 * closes the page.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Leapoverpage : ContentPage
	{
		LeapoverViewmodel viewModel;
		private double _leftScale = 0;
		private double _rightScale = 0;
		
        public Leapoverpage()
		{
			InitializeComponent();
			// The field and BindingContext hold the same instance, so later writes through
			// viewModel go to the bound object.
			BindingContext = viewModel = new LeapoverViewmodel();
			leapoverWebSso.Navigating += LeapoverWeb_Navigating;
            leapoverWebSso.Navigated += LeapoverWeb_Navigated;
            // When ISMainView is false, the loader first appears on the first Navigating event
            // instead.
            if (viewModel.ISMainView)
            {
                Loader.IsRunning = true;
                Loader.IsVisible = true;
            }
        }

        private void LeapoverWeb_Navigated(object sender, WebNavigatedEventArgs e)
        {
             // On any other result the loader stays as Navigating left it.
             if (e.Result == WebNavigationResult.Success)
             {
                Loader.IsRunning = false;
                Loader.IsVisible = false;
				// The button stack first appears after a page loads successfully.
				stckButtons.IsVisible = true;
			}
        }

        private void LeapoverWeb_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Loader.IsRunning = true;
            Loader.IsVisible = true;
        }

        private void Back_Clicked(object sender, EventArgs e)
        {
            // Passing true skips the web history and goes straight to closing the page.
            WebViewNavigation(isNavBack: true);
        }
        private void Forward_Clicked(object sender, EventArgs e)
        {
            if(leapoverWebSso != null)
            {
                leapoverWebSso.GoForward();
                RightArrowAnimation();
            }
        }

        private void BackWeb_Clicked(object sender, EventArgs e)
        {
            if (leapoverWebSso != null)
            {
                leapoverWebSso.GoBack();
                LeftArrowAnimation();
            }
        }

        /// <summary>
        /// With isNavBack false it steps back in web history if it can, otherwise it calls itself
        /// with true to close the page. The work is queued to the main thread, so the true it
        /// returns says nothing about the outcome.
        /// </summary>
        private bool WebViewNavigation(bool isNavBack = false)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!isNavBack)
                {
                    if (leapoverWebSso.CanGoBack)
                    {
                        leapoverWebSso.GoBack();
                    }
                    else
                        WebViewNavigation(true);
                }
                else
                {
                    viewModel.IsVisibleStackNavigation = false; 
                    Loader.IsRunning = false;
                    Loader.IsVisible = false;
                    // The page is popped without animation, and the call is not awaited.
                    Navigation.PopAsync(false);
                }
            });
            return true;
        }
        private async Task LeftArrowAnimation()
        {
            try
            {
                // The arrow vanishes at once, waits 1000 ms, then fades back to full opacity over
                // 2000 ms.
                ImgLeftArrow.Opacity = 0;
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(1000);
                   await ImgLeftArrow.FadeTo(1, 2000);
                });            
            }
            catch (Exception ex)
            {
                ImgLeftArrow.Opacity = 1;
            }           
        }
        private async Task RightArrowAnimation()
        {
            try
            {
                // Same timing as the left arrow: hidden at once, then a 1000 ms delay and a 2000
                // ms fade-in.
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
    }
}
