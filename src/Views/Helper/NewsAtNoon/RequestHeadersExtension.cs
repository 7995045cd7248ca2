/*
 * Adds the News@Noon headers to an outgoing request: the user id from the registered IAppConfig,
 * and a bearer token read from secure storage under HttpService.TokenKey.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using JalveTo.Services.HttpServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace JalveTo.Views.Helper.NewsAtNoon
{
    /// <summary>
    /// Headers of the News@Noon service requests: who asks, and the sign-in's bearer token that
    /// HttpService sends too.
    /// </summary>
    public static class RequestHeadersExtension
    {
        public static void AddUsernameToRequestHeaders(this HttpRequestMessage request)
        {
            // A null user id is sent as an empty value, so the UserName header is always present.
            request.Headers.Add("UserName", DependencyService.Get<IAppConfig>().GetUserId() ?? string.Empty);
        }

        public static Task AddAuthorizedRequestHeaders(this HttpRequestMessage request)
        {
            var token = CrossSecureStorage.Current.GetValue(HttpService.TokenKey, null);
            // With no stored token the request goes out without an Authorization header; the work
            // is synchronous, hence the completed task.
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            return Task.CompletedTask;
        }
    }
}
