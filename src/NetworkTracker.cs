/*
 * Shows "please wait" toasts on Android while a request named by a service key is still
 * outstanding. The constructor starts a polling loop, then subscribes to an HttpService message
 * whose name is that key. That message clears keeptracking, and the loop ends after its current
 * delay.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using JalveTo.Services.HttpServices;
using JalveTo.Services;

namespace JalveTo
{
    public class NetworkTracker
    {
        private NetworkTracker tracker;
        /// <summary>
        /// Counts 100 ms ticks, not seconds, so a toast is shown every 100 ticks, about every 10
        /// seconds.
        /// </summary>
        private int delay_in_seconds = 0;
        public string for_service;
        private bool keeptracking = true;

        public NetworkTracker(string uri)
        {
            tracker = this;
            for_service = uri;
            StartTracker();
            Subscribe();
        }

        private void Subscribe()
        {
            // Every tracker subscribed with the same key stops when one HttpService message with
            // that name is sent.
            MessagingCenter.Subscribe<HttpService>(this.tracker, for_service, (HttpService sender) => {
                keeptracking = false;
                return;
            });
        }

        /// <summary>
        /// The method is async void, so the constructor does not wait for it; the loop keeps
        /// ticking on every platform but only shows toasts on Android.
        /// </summary>
        private async void StartTracker()
        {
            while (keeptracking)
            {
                await Task.Delay(100);
                delay_in_seconds += 1;
                if ((delay_in_seconds % 100) == 0)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (DependencyService.Get<IDeviceState>().Is_slow())
                        {
                            DependencyService.Get<IToastService>().ShowToast("Its taking too long time, please wait...");
                        }
                        else
                        {
                            DependencyService.Get<IToastService>().ShowToast("please wait...");
                        }
                    }
                }
            }
        }
    }
}
