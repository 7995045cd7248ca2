// Stand-in for src/Droid's AuthService, the company directory sign-in (a sign-in service is not
// rebuilt here): it signs in the user that its setting names, with no password, and hands back the
// token result that AuthCaller reads. Setting: Authenticator.User, by default $JALVETO_USER or
// U00001@company.example (empty: the sign-in fails); the name shown is $JALVETO_USER_NAME or "Test User".
using System;
using System.Reflection;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.AppSettingServices;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.Authenticator))]

namespace JalveTo.Host
{
    public class Authenticator : IAuthenticator
    {
        public static string User { get; set; } = Environment.GetEnvironmentVariable("JALVETO_USER") ?? "U00001@company.example";
        public static string UserName { get; set; } = Environment.GetEnvironmentVariable("JALVETO_USER_NAME") ?? "Test User";

        public Task<AuthenticationResult> Authenticate(string authority, string resource, string clientId, string returnUri)
        {
            if (string.IsNullOrEmpty(User))
                return Task.FromResult<AuthenticationResult>(null);
            // ADAL makes its results only inside itself, so they are made through its own constructors.
            const BindingFlags inside = BindingFlags.Instance | BindingFlags.NonPublic;
            var adal = typeof(AuthenticationResult).Assembly;
            var token = Activator.CreateInstance(adal.GetType("Microsoft.Identity.Core.Cache.AdalResult"), inside, null,
                new object[] { "Bearer", "stand-in-token-" + User, DateTimeOffset.UtcNow.AddHours(1) }, null);
            var result = (AuthenticationResult)Activator.CreateInstance(typeof(AuthenticationResult), inside, null, new[] { token }, null);
            var names = UserName.Split(' ', 2);
            var user = (UserInfo)Activator.CreateInstance(typeof(UserInfo), inside, null,
                new object[] { User, User, names[0], names.Length > 1 ? names[1] : "", "stand-in", null, null }, null);
            typeof(AuthenticationResult).GetProperty(nameof(AuthenticationResult.UserInfo)).SetValue(result, user);
            return Task.FromResult(result);
        }

        /// <summary>Signs out as the phone does: resets the app's sign-in state and stops push registration.</summary>
        public void ClearCookies(string authority)
        {
            App.HomePageVM = null;
            App.AppStartUp = false;
            Config.UserId = "";
            Config.RemindMelater = false;
            DependencyService.Get<IAppSettingDependencyService>().UnRegisterNotifications();
        }
    }
}
