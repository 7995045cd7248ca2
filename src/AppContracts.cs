/*
 * Shared code and the platform projects meet on these contracts: navigation modes with web view
 * navigation handlers, page, popup and theme enums, and work statuses. They also cover an
 * authenticator that returns an ADAL AuthenticationResult and clears cookies per authority, and a
 * local store for the profile and Xamarin.Auth accounts.
 */
using System;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Xamarin.Auth;
using JalveTo.Models.EmpProfile;

namespace JalveTo
{
    public enum CookieNavigationMode
    {
        Back,
        Forward,
        New,
        Refresh,
        Reset
    }

    public delegate void HistoryPageEnable();

    public delegate void HomePageThemeUpdate(AppTheme theme);

    public interface IAuthenticator
    {
        /// <summary>
        /// The authority, resource, client id and return URI arrive as separate strings, and the
        /// call completes with the ADAL token result.
        /// </summary>
        Task<AuthenticationResult> Authenticate(string authority, string resource, string clientId, string returnUri);
        void ClearCookies(string authority);
    }

    public interface ILocalStorage
    {
        /// <summary>
        /// The store raises this Action when its profile cache changes.
        /// </summary>
        event Action OnProfileCacheUpdated;
        Task<bool> SaveProfile(Profile profile);
        Task<Profile> GetProfile();
        bool DeleteProfile();
        Task<Account> GetGoogleData();
        Task<bool> SaveGoogleData(Account account);
        bool DeleteGoogleData();
        Task<Account> GetOBLELINLoginData();
        Task<bool> SaveOblelinData(Account account);
        bool DeleteOblelinLoginData();
        /// <summary>
        /// DeleteAll and the per-item deletes are synchronous and report success as a bool, while
        /// the saves and reads are async.
        /// </summary>
        bool DeleteAll();
    }

    public enum PageType
    {
        CRM,
        Fusion,
        CRMMenu
    }

    public enum PopTypes
    {
        CancelRequest,
        SubmitRequest
    }

    public enum AppTheme
    {
        Light,
        Dark
    }

    public delegate void WebViewNavigatedHandler(object sender, CookieNavigatedEventArgs args);

    public delegate void WebViewNavigatingHandler(object sender, CookieNavigationEventArgs args);

    public enum WorkStatus
    {
        Active,
        Completed,
        Expired,
        Upcoming
    }
}
