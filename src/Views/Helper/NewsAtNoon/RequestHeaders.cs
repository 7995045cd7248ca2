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
    /// Headers of the News@Noon requests: the signed-in user and the sign-in's bearer token (the
    /// same token HttpService sends).
    /// </summary>
    public static class RequestHeaders
    {
        public const string UserNameHeader = "UserName";

        public static void AddUsernameToRequestHeaders(this HttpRequestMessage request)
        {
            request.Headers.Add(UserNameHeader, DependencyService.Get<IAppConfig>().GetUserId() ?? string.Empty);
        }

        public static Task AddAuthorizedRequestHeaders(this HttpRequestMessage request)
        {
            var token = CrossSecureStorage.Current.GetValue(HttpService.TokenKey, null);
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return Task.CompletedTask;
        }
    }

    public static class ListViewExtension
    {
        /// <summary>
        /// The lists act on taps, so a selection is cleared at once and the same row can be tapped
        /// again.
        /// </summary>
        public static void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is ListView listView && e.SelectedItem != null)
                listView.SelectedItem = null;
        }
    }
}
