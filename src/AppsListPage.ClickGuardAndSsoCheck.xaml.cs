/*
 * Adds a click debouncer, a home-visit log call and an iOS-only prompt to log in again to the
 * page. SingleClickHandle wraps a handler so that repeated clicks are ignored until a delayed
 * reset clears its flag. CheckSSO reads the app version and a cached login flag on the main
 * thread; only for version "5.9.5" without the "isSaveCookies" flag does it ask the user, and
 * either answer stores that flag. Exceptions in both page methods are swallowed.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using static JalveTo.AppsListPage;

namespace JalveTo
{
    public partial class AppsListPage : ContentPage
    {
        public class SingleClickHandle
        {
            /// <summary>
            /// Set after the wrapped handler runs; while true, clicks are dropped.
            /// </summary>
            private bool hasClicked;

            private Action<object, EventArgs> _setClick;

            public SingleClickHandle(Action<object, EventArgs> setClick)
            {
                _setClick = setClick;
            }

            /// <summary>
            /// Every click, even a dropped one, starts its own reset, so the first reset re-enables
            /// clicks: a click at 0 ms runs, one at 500 ms is dropped, and one at 800 ms or later
            /// runs again.
            /// </summary>
            public void Click(object s,EventArgs e)
            {
                if (!hasClicked)
                {
                    _setClick(s,e);
                    hasClicked = true;
                }
                Reset();
            }

            private async void Reset()
            {
                await Task.Delay(800);

                await Task.Run(() => { hasClicked = false; });
            }
        }

        private async Task LogHomeVisit()
        {
            try
            {
                // Contains no await, so it runs synchronously and any failure is discarded.
                Config.NewsNoonLog("U&OBLELIN_Home", "", "U&OBLELIN", "Category", "Page", "Version", "");
            }
            catch (Exception)
            {
            }
        }

        private async void CheckSSO()
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var version = DependencyService.Get<IAppVersion>().GetVersion();
                        var isLoginSSO = await DependencyService.Get<IMenuCache>().GetIsLoginSSO();
                        if (version == "5.9.5" && isLoginSSO != "isSaveCookies")//For Launch with auto login after first launch
                        {                            
                            var goLogin = await Application.Current.MainPage.DisplayAlert("Alert", "You may have to login again for enabling SSO feature in CRM", "Proceed", "Cancel");

                            if (goLogin)
                            {
                                // Clears cookies and auto-login state before showing LoginPage,
                                // then stores the flag.
                                AuthCaller.ClearCookies();
                                Config.AutoLogin = false;
                                App.isLoginSucess = false;
                                DependencyService.Get<INotificationHelper>().ClearBadgeCount();
                                Application.Current.MainPage = new LoginPage();
                                DependencyService.Get<IMenuCache>().SaveLogin("isSaveCookies");
                            }
                            else
                            {
                                DependencyService.Get<IMenuCache>().SaveLogin("isSaveCookies");
                            }                       
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
