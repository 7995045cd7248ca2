// Stand-in for the package Xamarin.Auth (not served by the registry here), a sign-in service
// client: there is no browser and no Google sign-in page on this machine, so the presenter does
// not open one. OAuthLoginPresenter.Login completes the authenticator at once with an Account
// whose properties come from the environment variable XAMARIN_AUTH_ACCOUNT, written as a query
// string (for example "access_token=TOKEN&token_type=Bearer"; a "username" entry becomes the
// Account's Username). When the variable is not set, the authenticator reports an error instead.
// OAuth2Request does a real HTTP request, with the account's access_token as a Bearer token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) => Account = account;
        public Account Account { get; }
        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message) => Message = message;
        public string Message { get; }
    }

    public class OAuth2Authenticator
    {
        public const string AccountSetting = "XAMARIN_AUTH_ACCOUNT";

        readonly string clientId, scope;
        readonly Uri authorizeUrl, redirectUrl;

        /// <summary>
        /// This stub ignores clientSecret, accessTokenUrl, getUsernameAsync and isUsingNativeUI,
        /// while the library uses the token URL to exchange the sign-in code for a token and
        /// getUsernameAsync to fill in the account's Username.
        /// </summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, Func<IDictionary<string, string>, Task<string>> getUsernameAsync, bool isUsingNativeUI)
        {
            this.clientId = clientId;
            this.scope = scope;
            this.authorizeUrl = authorizeUrl;
            this.redirectUrl = redirectUrl;
        }

        public bool ShowErrors { get; set; } = true;
        public bool ClearCookiesBeforeLogin { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        internal void SignIn()
        {
            Console.WriteLine($"Sign-in page: {authorizeUrl}?client_id={Uri.EscapeDataString(clientId ?? "")}" +
                $"&redirect_uri={Uri.EscapeDataString(redirectUrl?.ToString() ?? "")}&scope={Uri.EscapeDataString(scope ?? "")}");
            var setting = Environment.GetEnvironmentVariable(AccountSetting);
            if (string.IsNullOrWhiteSpace(setting))
            {
                Error?.Invoke(this, new AuthenticatorErrorEventArgs($"No account to sign in with: {AccountSetting} is not set"));
                return;
            }
            var account = new Account();
            foreach (var pair in setting.Split('&').Where(p => p.Length > 0))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                account.Properties[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
            account.Properties.TryGetValue("username", out var username);
            account.Username = username;
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }
    }

    public class OAuth2Request
    {
        static readonly HttpClient Client = new HttpClient();

        readonly string method;
        readonly Uri url;
        readonly IDictionary<string, string> parameters;
        readonly Account account;

        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            this.method = method;
            this.url = url;
            this.parameters = parameters;
            this.account = account;
        }

        public async Task<Response> GetResponseAsync()
        {
            var uri = url;
            if (parameters != null && parameters.Count > 0)
            {
                var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
                uri = new Uri(url + (string.IsNullOrEmpty(url.Query) ? "?" : "&") + query);
            }
            var request = new HttpRequestMessage(new HttpMethod(method), uri);
            if (account != null && account.Properties.TryGetValue("access_token", out var token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return new Response(await Client.SendAsync(request));
        }
    }

    public class Response
    {
        readonly HttpResponseMessage message;

        internal Response(HttpResponseMessage message) => this.message = message;

        public HttpStatusCode StatusCode => message.StatusCode;

        public Task<string> GetResponseTextAsync() => message.Content.ReadAsStringAsync();
    }
}

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        /// <summary>
        /// Here Completed or Error is raised before Login returns, while the library's presenter
        /// returns at once and raises them only after the user is done with the sign-in page.
        /// </summary>
        public void Login(OAuth2Authenticator authenticator) => authenticator.SignIn();
    }
}
