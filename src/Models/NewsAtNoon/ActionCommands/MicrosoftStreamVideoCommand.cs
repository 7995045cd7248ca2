/*
 * Opens the video attached to an article. When the article has a video and the network is up, it
 * takes the shared navigation mutex and tries to open the video in the Stream app. If that fails,
 * it asks the user whether to install the app or continue in a browser. The browser path asks the
 * Stream oEmbed endpoint for an embed URL, reads it from the Rootobject response and opens it. Any
 * exception ends the attempt silently, and the mutex is released on every exit after it was taken.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Services;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalveTo.Models.NewsAtNoon.ActionCommands
{
    public class MicrosoftStreamVideoCommand
    {
        private readonly Article _article;

        public MicrosoftStreamVideoCommand(Article article)
        {
            _article = article;
        }
        public async Task Load()
        {
            if (_article.HasVideo)
            {
                if (!await DependencyService.Get<INetworkHelper>().IsNetworkAvailable())
                {
                    DependencyService.Get<IToastService>().ShowToastAsync("Network Unavailable. Please check your network connection.", false);
                    return;
                }
                try
                {
                    await NavigationStackHelper.GetNavigationMutex().WaitAsync();
                    var appId = string.Empty;
                    // Android identifies the app by its package name and other platforms by its
                    // URL scheme; either one goes to IOpenAppService.Launch along with the video
                    // URL.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        appId = "com.microsoft.stream";
                    }
                    else
                    {
                        appId = "ms-stream-auth://";
                    }

                    var res = await DependencyService.Get<IOpenAppService>()
                        .Launch(_article.VideoUrl, appId);

                    if (!res)
                    {
                        var decision =
                            await Application.Current.MainPage.DisplayAlert("Alert",
                                "For seamless experience, we recommend you to install Microsoft stream app to view video.",
                                "Yes,install",
                                "Proceed in browser");
                        // decision is true for the install button. The store page is opened on the
                        // main thread, and the method returns without opening the video.
                        if (decision)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.microsoft.stream"));
                                }
                                else
                                {
                                    Device.OpenUri(new Uri("https://apps.apple.com/in/app/microsoft-stream/id1401013624"));
                                }
                            });
                            return;
                        }
                        // The video URL is encoded so that it survives as the url query parameter
                        // of the oEmbed request.
                        var encoded = WebUtility.UrlEncode(_article.VideoUrl);
                        var embedUrl = "https://web.microsoftstream.com/oembed?url=" + encoded;
                        var result = JsonConvert.DeserializeObject<Rootobject>(await new HttpClient().GetStringAsync(embedUrl));
                        var microsoftStreamVideoEmbedUrl = result?.embed_url;

                        if (microsoftStreamVideoEmbedUrl != null && !string.IsNullOrWhiteSpace(microsoftStreamVideoEmbedUrl))
                        {
                            await Browser.OpenAsync(microsoftStreamVideoEmbedUrl);
                        }

                    }
                    return;
                }
                catch (Exception)
                {
                    // Failures here, such as a failed HTTP request or JSON that cannot be read,
                    // end the attempt without any message to the user.
                    return;
                }
                finally
                {
                    NavigationStackHelper.GetNavigationMutex().Release();
                }
            }
        }
    }

    /// <summary>
    /// Shape of the oEmbed JSON response, with property names that match its keys; the command
    /// reads embed_url from it.
    /// </summary>
    public class Rootobject
    {
        public string type { get; set; }
        public string version { get; set; }
        public string title { get; set; }
        public string provider_name { get; set; }
        public string provider_url { get; set; }
        public string embed_url { get; set; }
        public string html { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public string thumbnail_url { get; set; }
    }
}
