using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Models;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace JalveTo.Services.HttpServices
{
    /// <summary>
    /// Calls the company's REST API. The typed calls return the answer read into T, or default(T)
    /// when the call is not run, the device is offline, the server answers with an error status,
    /// or the answer cannot be read; what went wrong is appended to the message builder. The
    /// timeout overloads return the raw answer as a ServiceResponse.
    /// </summary>
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Secure-storage key of the sign-in's access token, sent as the bearer token.
        /// </summary>
        public const string TokenKey = "token";
        public const string NoNetMessage = "Please Check Your Internet Connection";

        static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public async Task<T> GetAsync<T>(string query, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true, bool noAlertEvenIfOff = false, bool neglectTimezone = false)
        {
            if (!shouldrun || !IsOnline(message, noAlertEvenIfOff))
                return default(T);
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, url + query))
                {
                    var body = await SendAsync(request, shouldauth, message, CancellationToken.None);
                    return body == null ? default(T) : Read<T>(body, message, neglectTimezone);
                }
            }
            catch (Exception ex)
            {
                message?.Append(ex.Message);
                return default(T);
            }
        }

        public async Task<T> PostAsync<T>(HttpMethod method, StringContent content, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true)
        {
            if (!shouldrun || !IsOnline(message, false))
                return default(T);
            try
            {
                using (var request = new HttpRequestMessage(method, url) { Content = content })
                {
                    var body = await SendAsync(request, shouldauth, message, CancellationToken.None);
                    return body == null ? default(T) : Read<T>(body, message, false);
                }
            }
            catch (Exception ex)
            {
                message?.Append(ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Sends the request and hands back the server's response as it is; null when the call is
        /// not run, the device is offline or the request fails.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsyncAsString<T>(HttpMethod method, StringContent content, string url, StringBuilder message, bool shouldrun = true, bool shouldauth = true)
        {
            if (!shouldrun || !IsOnline(message, false))
                return null;
            try
            {
                var request = new HttpRequestMessage(method, url) { Content = content };
                if (shouldauth)
                    AddAuthorization(request);
                return await Client.SendAsync(request);
            }
            catch (Exception ex)
            {
                message?.Append(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The parameters are escaped and appended as the query.
        /// </summary>
        public Task<ServiceResponse> GetAsync(string serviceApi, TimeSpan apiTimeOut, CancellationToken cancellationToken, StringBuilder sb, Dictionary<string, string> parameters = null)
        {
            var query = parameters == null || parameters.Count == 0 ? string.Empty :
                "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            return SendAsync(() => new HttpRequestMessage(HttpMethod.Get, serviceApi + query), apiTimeOut, cancellationToken, sb);
        }

        /// <summary>
        /// inputData is posted as a JSON body.
        /// </summary>
        public Task<ServiceResponse> PostAsync(string serviceMethod, string inputData, TimeSpan apiTimeOut, CancellationToken cancellationToken, StringBuilder sb)
        {
            return SendAsync(() => new HttpRequestMessage(HttpMethod.Post, serviceMethod)
            {
                Content = new StringContent(inputData ?? string.Empty, Encoding.UTF8, "application/json")
            }, apiTimeOut, cancellationToken, sb);
        }

        async Task<ServiceResponse> SendAsync(Func<HttpRequestMessage> create, TimeSpan apiTimeOut, CancellationToken cancellationToken, StringBuilder sb)
        {
            if (!IsOnline(sb, false))
                return new ServiceResponse { IsSuccess = false };
            try
            {
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                using (var request = create())
                {
                    timeout.CancelAfter(apiTimeOut);
                    AddAuthorization(request);
                    using (var response = await Client.SendAsync(request, timeout.Token))
                    {
                        var body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                            sb?.Append((int)response.StatusCode + " " + response.ReasonPhrase);
                        return new ServiceResponse { IsSuccess = response.IsSuccessStatusCode, Response = body };
                    }
                }
            }
            catch (OperationCanceledException)
            {
                sb?.Append(cancellationToken.IsCancellationRequested ? "The request was cancelled." : "The request timed out.");
            }
            catch (Exception ex)
            {
                sb?.Append(ex.Message);
            }
            return new ServiceResponse { IsSuccess = false };
        }

        /// <summary>
        /// Returns the body of a successful answer, or null after noting the status in message.
        /// </summary>
        static async Task<string> SendAsync(HttpRequestMessage request, bool shouldauth, StringBuilder message, CancellationToken cancellationToken)
        {
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (shouldauth)
                AddAuthorization(request);
            using (var response = await Client.SendAsync(request, cancellationToken))
            {
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                    return body;
                message?.Append((int)response.StatusCode + " " + response.ReasonPhrase + (string.IsNullOrEmpty(body) ? "" : ": " + body));
                return null;
            }
        }

        /// <summary>
        /// A string answer that is not JSON text is the value itself (e.g. a token). With
        /// neglectTimezone, dates are kept as the server wrote them; otherwise they are read as
        /// local time.
        /// </summary>
        static T Read<T>(string body, StringBuilder message, bool neglectTimezone)
        {
            if (typeof(T) == typeof(string) && !body.TrimStart().StartsWith("\""))
                return (T)(object)body;
            try
            {
                return JsonConvert.DeserializeObject<T>(body, new JsonSerializerSettings
                {
                    DateTimeZoneHandling = neglectTimezone ? DateTimeZoneHandling.Unspecified : DateTimeZoneHandling.Local
                });
            }
            catch (JsonException ex)
            {
                message?.Append(ex.Message);
                return default(T);
            }
        }

        static void AddAuthorization(HttpRequestMessage request)
        {
            var token = CrossSecureStorage.Current.GetValue(TokenKey, null);
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        /// <summary>
        /// The device state decides, and raises the offline alert unless noAlertEvenIfOff.
        /// </summary>
        static bool IsOnline(StringBuilder message, bool noAlertEvenIfOff)
        {
            var deviceState = DependencyService.Get<IDeviceState>();
            if (deviceState == null || deviceState.isNetworkReachable(noAlertEvenIfOff))
                return true;
            message?.Append(NoNetMessage);
            return false;
        }
    }
}
