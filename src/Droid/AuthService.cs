/*
 * Signs users in through ADAL and signs them out by clearing tokens, app state and web cookies;
 * the Dependency attribute registers it with the Xamarin.Forms DependencyService as the Android
 * IAuthenticator.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;

using Android.Webkit;
using Android.Content;

using Microsoft.IdentityModel.Clients.ActiveDirectory;

using Xamarin.Forms;

using JalveTo.Droid;

using JalveTo.Services.AppSettingServices;
using JalveTo.Models;

[assembly: Xamarin.Forms.Dependency(typeof(AuthService))]
namespace JalveTo.Droid
{
    class AuthService : IAuthenticator
    {
        AuthenticationContext authContext;
        public async Task<AuthenticationResult> Authenticate(string authority, string resource, string clientId, string returnUri)
        {
            AuthenticationContext authContext = new AuthenticationContext(authority);
            var tokenCacheItems = authContext.TokenCache.ReadItems();
            // With cached tokens present, the context is rebuilt on the first cached item's
            // authority, so sign-in targets that authority instead of the argument.
            if (tokenCacheItems.Any())
            {
                authContext = new AuthenticationContext(tokenCacheItems.First().Authority);
            }
            var uri = new System.Uri(returnUri);
            // Needs the current Forms context to be an Activity; the cast throws otherwise.
            Microsoft.IdentityModel.Clients.ActiveDirectory.IPlatformParameters param = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters((Android.App.Activity)Forms.Context);

            return await authContext.AcquireTokenAsync(resource, clientId, uri, param);
        }

        public void ClearCookies(string authority)
        {
            try
            {
                AuthenticationContext authContext = new AuthenticationContext(authority);
                authContext.TokenCache.Clear();

                App.HomePageVM = null;
                App.AppStartUp = false;
                Config.UserId = "";
                Config.RemindMelater = false;

                DependencyService.Get<IAppSettingDependencyService>().UnRegisterNotifications();

                // An earlier failure jumps to the outer catch and skips every later sign-out step,
                // while a cookie failure here is caught on its own.
                try
                {
                    CookieManager.Instance.RemoveAllCookie();
                }
                catch
                {

                }


            }
            catch
            {

            }
        }
    }
}
