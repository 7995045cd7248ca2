using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using JalveTo.Services.HttpServices;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Essentials;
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
            request.Headers.Add("Username", DependencyService.Get<IAppConfig>().GetUserId());
        }

        public static async Task AddAuthorizedRequestHeaders(this HttpRequestMessage request)
        {
            var token = await SecureStorage.GetAsync(HttpService.TokenKey);
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
        }
    }
}
