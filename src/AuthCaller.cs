/*
 * Gets an access token for a resource from the platform's IAuthenticator. It checks that the
 * network is reachable and that the app is not in Google sign-in mode before asking. When a token
 * comes back, it records the account's user ID and name on static model fields. For any resource
 * other than Power BI, it also puts the token in secure storage. ClearCookies passes the same
 * authority to the authenticator, and any exception in either method is caught and not passed on.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalveTo.Services;

namespace JalveTo
{
    public static class AuthCaller
    {
        /// <summary>
        /// These settings are public static fields, so any code can change them before the next
        /// sign-in call; graphResourceUri is used whenever the caller passes no resource.
        /// </summary>
        public static string clientId = "<client-id>";

        public static string authority = "https://login.windows.net/<tenant-id>";
        public static string returnUri = "https://timeapp.example/.auth/login/done";
        private const string graphResourceUri = "https://timeapp.example";

        public static string LoggedInEmpID { get; set; }
        /// <summary>
        /// Returns null when offline, in Google mode, when the authenticator returns no result or
        /// token, or on any exception, so callers must treat null as not signed in.
        /// </summary>
        public static async Task<string> GetAccessTokenByAuth(string graph_ResourceUri = AuthCaller.graphResourceUri)
        {
            string token = null;
            try
            {
                // The check runs first, so no sign-in prompt is started while offline; the alert
                // is awaited before returning only when App.IsAlertToBeShown is set.
                if(!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    if (App.IsAlertToBeShown)
                        await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");
                    return null;

                }

                if(App.isGoogleLogin)
                {
                    return null;
                }

                var result = await DependencyService.Get<IAuthenticator>().Authenticate(authority, graph_ResourceUri, clientId, returnUri);
                if (result != null)
                {
                    token = result.AccessToken;
                }
                else
                {
                    token = null;
                }

                if (token != null)
                {
                    var idValue = result.UserInfo.DisplayableId;
                    // Keeps the text before the first '@', e.g. "name@domain" gives "name"; with
                    // no '@', IndexOf gives -1, Substring throws, and the catch returns null even
                    // though a token was obtained.
                    string UserID = idValue.Substring(0, idValue.IndexOf('@'));
                    // In testing mode Config.UserId and User.ADuserId keep their current values,
                    // but the display name below is still overwritten.
                    if (!Models.Config.iSTestingEnabled)
                    {
                        Models.Config.UserId = UserID;
                        Models.User.ADuserId = UserID;
                    }
                    Models.User.ADUserName = result.UserInfo.GivenName + " " + result.UserInfo.FamilyName;
                    // The sign-in's token (not a Power BI one) is the bearer token HttpService sends.
                    if (graph_ResourceUri != Models.Config.PowerBiResourceURL)
                        Plugin.SecureStorage.CrossSecureStorage.Current.SetValue(Services.HttpServices.HttpService.TokenKey, token);
                }
                return token;
            }
            catch (Exception )
            {
                token = null;
               
                return token;
            }
        }

        public static void ClearCookies()
        {
            try
            {
                // If no IAuthenticator is registered, Get returns null and the resulting exception
                // is swallowed, so the call just returns.
                DependencyService.Get<IAuthenticator>().ClearCookies(authority);
            }
            catch (Exception)
            {
                
            }
        }
    }
}
