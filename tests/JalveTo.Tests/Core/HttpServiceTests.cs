/*
 * Runs HttpService against an HttpListener on a free loopback port. It checks the request sent
 * (path, query, method, body, content type and Authorization header) and the result callers get on
 * success, an error status, unreadable JSON, no network and a timeout. The background loop answers
 * with the status, body and delay held in fields and records the last request and its body. Each
 * test therefore sets those fields before calling and asserts on what was recorded afterwards. A
 * sign-in token is put into secure storage in the constructor and removed in Dispose.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.HttpServices;
using Plugin.SecureStorage;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Core
{
    /// <summary>
    /// HttpService against a listener of its own on 127.0.0.1: what it sends, and what callers get
    /// back when the server fails, the answer is not readable, the device is offline or the call
    /// times out.
    /// </summary>
    public class HttpServiceTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string url;
        /// <summary>
        /// Last request the listener took; it stays null until a request arrives, which the offline
        /// test relies on.
        /// </summary>
        HttpListenerRequest request;
        string requestBody;
        int status = 200;
        string answer = "{}";
        /// <summary>
        /// Milliseconds Serve waits before answering; the timeout check sets it well above the
        /// call's timeout.
        /// </summary>
        int delay;

        public HttpServiceTests()
        {
            HostPlatform.Init();
            // Binding to port 0 lets the system pick a free port, which is read, released and then
            // handed to the HttpListener as its prefix.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serve is started without being awaited and keeps answering until Dispose closes the
            // listener.
            Task.Run(Serve);
            // The token that authenticated calls are expected to send as "Bearer sign-in-token".
            CrossSecureStorage.Current.SetValue(HttpService.TokenKey, "sign-in-token");
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed; returning ends the loop.
                try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                request = context.Request;
                requestBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                await Task.Delay(delay);
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(answer);
                // Writing can fail when the client has already stopped waiting, as in the timeout
                // case; the error is ignored so the loop goes on serving.
                try { context.Response.OutputStream.Write(bytes, 0, bytes.Length); context.Response.Close(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            listener.Close();
            CrossSecureStorage.Current.DeleteKey(HttpService.TokenKey);
        }

        /// <summary>
        /// Target type for the JSON answers; its lowercase property names match the answer's keys.
        /// </summary>
        class Leave { public string type { get; set; } public double balance { get; set; } }

        /// <summary>
        /// Reports no network. Registered with DependencyService in the offline test so HttpService
        /// sees the device as unreachable.
        /// </summary>
        internal class Offline : IDeviceState
        {
            public bool isNetworkReachable(bool noAlertIfOff = false) => false;
            public bool Is_slow() => false;
            public bool IsAnimationsDisabled() => false;
        }

        [Fact]
        public async Task GetAppendsTheQuerySendsTheSignInTokenAndReadsTheAnswer()
        {
            answer = "{\"type\":\"Casual\",\"balance\":4.5}";

            var leave = await new HttpService().GetAsync<Leave>("?UID=u1&year=2021", url + "api/LeaveBalance", new StringBuilder());

            Assert.Equal("Casual", leave.type);
            Assert.Equal(4.5, leave.balance);
            // The query argument is appended to the URL as given, so path and query arrive
            // unchanged in RawUrl.
            Assert.Equal("/api/LeaveBalance?UID=u1&year=2021", request.RawUrl);
            Assert.Equal("Bearer sign-in-token", request.Headers["Authorization"]);
        }

        [Fact]
        public async Task PostSendsTheBodyWithoutTokenWhenNotAuthenticatedAndReturnsATextAnswerAsIs()
        {
            answer = "eyJhbGciOi.jwt";

            // With the arguments true, false the call goes out without an Authorization header.
            // With string as the type, the answer text comes back unparsed.
            var token = await new HttpService().PostAsync<string>(HttpMethod.Post, new StringContent("{\"id\":1}", Encoding.UTF8, "application/json"), url + "api/JwtTokenkeyiOS", new StringBuilder(), true, false);

            Assert.Equal("eyJhbGciOi.jwt", token);
            Assert.Equal("POST", request.HttpMethod);
            Assert.Equal("{\"id\":1}", requestBody);
            Assert.Null(request.Headers["Authorization"]);
        }

        [Theory]
        [InlineData(500, "{\"error\":\"down\"}", "500")]
        [InlineData(200, "<html>not json</html>", "Unexpected character")]
        public async Task AFailedOrUnreadableAnswerGivesNullAndSaysWhy(int code, string body, string why)
        {
            status = code;
            answer = body;
            var message = new StringBuilder();

            var leave = await new HttpService().GetAsync<Leave>("", url + "api/LeaveBalance", message);

            Assert.Null(leave);
            Assert.Contains(why, message.ToString());
        }

        [Fact]
        public async Task OfflineNothingIsSentAndTheNoNetworkMessageIsGiven()
        {
            // This registration replaces the device state for the whole app, so the finally block
            // puts the host's DeviceState back for later tests.
            DependencyService.Register<IDeviceState, Offline>();
            try
            {
                var message = new StringBuilder();
                var leave = await new HttpService().GetAsync<Leave>("", url + "api/LeaveBalance", message);
                var response = await new HttpService().GetAsync(url + "api/LeaveBalance", TimeSpan.FromSeconds(5), CancellationToken.None, new StringBuilder());

                Assert.Null(leave);
                Assert.False(response.IsSuccess);
                Assert.Equal(HttpService.NoNetMessage, message.ToString());
                // request is still null, so neither overload reached the listener.
                Assert.Null(request);
            }
            finally
            {
                DependencyService.Register<IDeviceState, JalveTo.Host.DeviceState>();
            }
        }

        [Fact]
        public async Task TheTimeoutOverloadsEscapeTheParametersPostJsonAndReportErrors()
        {
            answer = "{\"rate\":83.2}";
            var get = await new HttpService().GetAsync(url + "api/ExpenseExchangeRate", TimeSpan.FromSeconds(5), CancellationToken.None, new StringBuilder(),
                new System.Collections.Generic.Dictionary<string, string> { { "currency", "US D" }, { "date", "05/03/2021" } });
            Assert.True(get.IsSuccess);
            Assert.Equal("{\"rate\":83.2}", get.Response);
            // Query values are escaped: the space becomes %20 and each slash becomes %2F.
            Assert.Equal("/api/ExpenseExchangeRate?currency=US%20D&date=05%2F03%2F2021", request.RawUrl);

            status = 400;
            answer = "{\"Error\":\"bad sheet\"}";
            var sb = new StringBuilder();
            // The string body goes out as UTF-8 application/json. On a 400 the error body is kept
            // in Response and the message begins with the status code.
            var post = await new HttpService().PostAsync(url + "api/CreateExpense", "{\"SheetId\":\"1\"}", TimeSpan.FromSeconds(5), CancellationToken.None, sb);
            Assert.False(post.IsSuccess);
            Assert.Equal("{\"Error\":\"bad sheet\"}", post.Response);
            Assert.Equal("{\"SheetId\":\"1\"}", requestBody);
            Assert.Equal("application/json; charset=utf-8", request.ContentType);
            Assert.StartsWith("400", sb.ToString());

            status = 200;
            // The server waits 2000 ms against a 200 ms timeout, so the call gives up with no
            // response and the timeout message.
            delay = 2000;
            sb.Clear();
            var late = await new HttpService().GetAsync(url + "api/ExpenseExchangeRate", TimeSpan.FromMilliseconds(200), CancellationToken.None, sb);
            Assert.False(late.IsSuccess);
            Assert.Null(late.Response);
            Assert.Equal("The request timed out.", sb.ToString());
        }
    }
}
