/*
 * Runs two sign-in paths for the app's first screen: an OBLELIN sign-in that gets an access token
 * through AuthCaller, and a Google OAuth sign-in through Xamarin.Auth. When the page appears, it
 * reads any saved Google and OBLELIN accounts from the view model's local storage and picks a
 * path: a saved OBLELIN account or an existing profile leads to ADALLogin, a saved Google account
 * is reused by GoogleLoginSSO, and otherwise both buttons are shown. A Google success saves the
 * account and replaces MainPage with GoogleHomePage, while an OBLELIN success saves an account
 * named by Config.UserId and replaces MainPage with HomeShellPage. Each path writes
 * App.isGoogleLogin, App.AppStartUp and the view model's visibility and progress flags, and
 * failures bring the buttons back.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Rest;
using JalveTo.Auth;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.AppSettingServices;
using JalveTo.Services.DependencyServices;
using JalveTo.Views.Google;
using JalveTo.Views.Home;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using User = JalveTo.Auth.User;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Same instance as BindingContext, so the IsLoginVisible, IsLoginGoogleVisible and
        /// OperationInProgress flags set in code reach the page's bindings.
        /// </summary>
        public LoginPageViewModel viewModel;
        /// <summary>
        /// Google account read from storage when an interactive sign-in starts; OnAuthCompleted
        /// deletes saved data when it is set, then stores the new account here.
        /// </summary>
        Account account;
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new LoginPageViewModel();
            FetchImages();
            SetLabels();
        }
        /// <summary>
        /// An async void override: the storage reads finish after OnAppearing returns, so the page
        /// first shows with both login buttons hidden.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            viewModel.IsLoginGoogleVisible = false;
            viewModel.IsLoginVisible = false;
            Account AppLoginOAuth = await viewModel.localStorage.GetGoogleData();
            Account _oblelinAccount = await viewModel.localStorage.GetOBLELINLoginData();
            // The OBLELIN branch is tested before the Google branch, so when both accounts are
            // saved the OBLELIN path wins.
            if (AppLoginOAuth == null && _oblelinAccount == null)
            {
                // With nothing saved, an existing profile leads to the OBLELIN flow with the
                // Google button hidden; without a profile both buttons are offered.
                if (await viewModel.IsProfileExist())
                {
                    App.isGoogleLogin = false;
                    ADALLogin();
                    viewModel.IsLoginGoogleVisible = false;
                }
                else
                {
                    App.isGoogleLogin = true;
                    viewModel.IsLoginVisible = true;
                    viewModel.IsLoginGoogleVisible = true;
                }
            }
            else if (_oblelinAccount != null)
            {
                viewModel.IsLoginVisible = true;
                App.isGoogleLogin = false;
                ADALLogin();
            }
            else if (AppLoginOAuth != null)
            {
                // Only the saved-Google path checks the network first; when offline it alerts and
                // returns with both buttons still hidden.
                var isNetOn = DependencyService.Get<IDeviceState>().isNetworkReachable();
                if (!isNetOn)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", App.NoNetMessage, "Cancel");
                    return;
                }
                App.isGoogleLogin = true;
                viewModel.IsLoginGoogleVisible = true;
                viewModel.IsLoginVisible = false;
                GoogleLoginSSO(AppLoginOAuth);
            }
        }
        /// <summary>
        /// Signs in without a tap only on the first appearance after start-up and only when
        /// Config.AutoLogin is set; clearing AppStartUp makes later calls just show the OBLELIN
        /// button. Callers do not await it.
        /// </summary>
        private async void ADALLogin()
        {
            App.isGoogleLogin = false;
            spinerGrid.IsVisible = true;
            viewModel.IsLoginGoogleVisible = false;
            if (App.AppStartUp)
            {
                App.AppStartUp = false;
                if (Config.AutoLogin)
                {
                    await ValidateAndLogin();
                    viewModel.OperationInProgress = false;
                }
                else
                {
                    viewModel.OperationInProgress = false;
                    viewModel.IsLoginVisible = true;
                    spinerGrid.IsVisible = false;
                }

            }
            else
            {
                viewModel.OperationInProgress = false;
                viewModel.IsLoginVisible = true;
            }
            // The native theme is reapplied only on Android and UWP.
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "UWP")
                DependencyService.Get<INativeThemeServices>().OnThemeChanged(ThemeManager.SelectedTheme);
        }
        /// <summary>
        /// Shows the overlay and starts the Google flow, which runs on without being awaited.
        /// </summary>
        async void LgnGoogleButton_Clicked(object sender, System.EventArgs e)
        {
            App.isGoogleLogin = true;
            spinerGrid.IsVisible = true;
            GoogleClickEvent();
        }
        private async void GoogleClickEvent()
        {
            string clientId = null;
            string redirectUri = null;
            viewModel.IsLoginVisible = false;
            viewModel.IsLoginGoogleVisible = false;
            viewModel.OperationInProgress = true;
            // The client id and redirect URI depend on the platform.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    clientId = Config.iOSClientId;
                    redirectUri = Config.iOSRedirectUrl;
                    break;

                case Device.Android:
                    clientId = Config.AndroidClientId;
                    redirectUri = Config.AndroidRedirectUrl;
                    break;

                // Google sign-in has a client id and redirect only for iOS and Android; elsewhere
                // the buttons come back, as after a failed sign-in.
                default:
                    ShowLoginAgain();
                    return;
            }
            // The stored account is kept so OnAuthCompleted can tell whether old Google data must
            // be deleted before the new account is saved.
            account = await viewModel.localStorage.GetGoogleData();

            // No client secret and no username callback are passed; the final true asks
            // Xamarin.Auth for its native sign-in UI.
            var authenticator = new OAuth2Authenticator(
                   clientId,
                   null,
                   Config.Scope,
                   new Uri(Config.AuthorizeUrl),
                   new Uri(redirectUri),
                   new Uri(Config.AccessTokenUrl),
                   null,
                   true);
            // With ShowErrors off, failures reach the user only through OnAuthError; clearing
            // cookies keeps an earlier browser session from signing in silently.
            authenticator.ShowErrors = false;
            authenticator.ClearCookiesBeforeLogin = true;
            authenticator.Completed += OnAuthCompleted;
            authenticator.Error += OnAuthError;

            // The authenticator is stored on AuthenticationState before the presenter opens the
            // sign-in UI.
            AuthenticationState.Authenticator = authenticator;
            var presenter = new OAuthLoginPresenter();
            presenter.Login(authenticator);
        }
        /// <summary>
        /// Handles the end of an interactive Google sign-in, either by moving to GoogleHomePage or
        /// by restoring the buttons.
        /// </summary>
        private async void OnAuthCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            var authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                // Both handlers are detached first so this authenticator cannot call back into the
                // page again.
                authenticator.Completed -= OnAuthCompleted;
                authenticator.Error -= OnAuthError;
            }

            User user = null;
            if (e.IsAuthenticated)
            {
                viewModel.OperationInProgress = true;
                viewModel.IsLoginVisible = false;
                viewModel.IsLoginGoogleVisible = false;
                // If the user is authenticated, request their basic user data from Google
                var request = new OAuth2Request("GET", new Uri(Config.UserInfoUrl), null, e.Account);
                // If the user-info request throws, the error is logged and the buttons come back,
                // and the new account is not saved.
                try
                {
                    var response = await request.GetResponseAsync();
                    if (response != null)
                    {
                        string userJson = await response.GetResponseTextAsync();
                        user = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(userJson);
                    }
                }
                catch (Exception ex)
                {
                    Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "LoginPage", "");
                    ShowLoginAgain();
                    return;
                }

                // Old Google data is removed before saving; the assignment inside the call also
                // updates the field to the new account.
                if (account != null)
                {
                    viewModel.localStorage.DeleteGoogleData();
                }

                await viewModel.localStorage.SaveGoogleData(account = e.Account);
                // Replacing MainPage leaves the login page for the Google home page.
                Application.Current.MainPage = new GoogleHomePage(user);
                viewModel.OperationInProgress = false;
                App.AppStartUp = false;
            }
            else
            {
                ShowLoginAgain();
            }
        }
        /// <summary>
        /// Reuses a saved Google token. An OK response whose user has an email goes home; an OK
        /// response without an email, or any other response, deletes the saved data and starts a
        /// fresh interactive sign-in. Exceptions restore the buttons.
        /// </summary>
        async void GoogleLoginSSO(Account account)
        {
            try
            {
                viewModel.OperationInProgress = true;
                viewModel.IsLoginVisible = false;
                viewModel.IsLoginGoogleVisible = false;
                User user = null;
                var request = new OAuth2Request("GET", new Uri(Config.UserInfoUrl), null, account);
                var response = await request.GetResponseAsync();
                // Only an HTTP 200 response counts as a valid saved token.
                if (response != null && response.StatusCode ==System.Net.HttpStatusCode.OK)
                {
                    string userJson = await response.GetResponseTextAsync();
                    user = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(userJson);
                    viewModel.OperationInProgress = false;
                    // A non-empty email is what shows the token still identifies a user.
                    if (user != null && !string.IsNullOrEmpty(user.Email))
                    {
                        Application.Current.MainPage = new GoogleHomePage(user);
                        App.AppStartUp = false;
                    }
                    else
                    {
                        if (account != null)
                        {
                            viewModel.localStorage.DeleteGoogleData();
                        }
                        GoogleClickEvent();
                    }


                }
                else
                {

                    if (account != null)
                    {
                        viewModel.localStorage.DeleteGoogleData();
                    }
                    GoogleClickEvent();
                }
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "LoginPage", "");
                ShowLoginAgain();
            }
        }
        /// <summary>
        /// A sign-in that did not finish offers both login buttons again, with the progress overlay
        /// hidden.
        /// </summary>
        void ShowLoginAgain()
        {
            viewModel.IsLoginVisible = true;
            viewModel.IsLoginGoogleVisible = true;
            viewModel.OperationInProgress = false;
            lblprogressText.IsVisible = false;
            Spinner.IsRunning = false;
            Spinner.IsVisible = false;
            spinerGrid.IsVisible = false;
        }
        /// <summary>
        /// Detaches both handlers and resets the same flags as ShowLoginAgain, except that
        /// Spinner.IsVisible is left unchanged.
        /// </summary>
        async void OnAuthError(object sender, AuthenticatorErrorEventArgs e)
        {
            var authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                authenticator.Completed -= OnAuthCompleted;
                authenticator.Error -= OnAuthError;
            }
            viewModel.IsLoginVisible = true;
            viewModel.IsLoginGoogleVisible = true;
            viewModel.OperationInProgress = false;
            lblprogressText.IsVisible = false;
            Spinner.IsRunning = false;
            spinerGrid.IsVisible = false;
        }
        void FetchImages()
        {
            BackgroundImage = "";
        }
        void SetLabels()
        {
            LgnButton.Text = "Login With OBLELIN";
        }
        /// <summary>
        /// Manual OBLELIN sign-in; RemindMelater is cleared only after ValidateAndLogin has
        /// finished.
        /// </summary>
        async void LgnButton_Clicked(object sender, System.EventArgs e)
        {
            App.isGoogleLogin = false;
            spinerGrid.IsVisible = true;
            App.IsNetOn = true;
            await ValidateAndLogin();
            viewModel.OperationInProgress = false;
            Config.RemindMelater = false;
        }
        /// <summary>
        /// Gets an OBLELIN access token; on success it saves the account, updates the view model
        /// and goes to HomeShellPage, and on failure it restores the buttons that fit the profile
        /// state.
        /// </summary>
        private async Task ValidateAndLogin()
        {
            try
            {
                App.IsNetOn = true;
                App.isGoogleLogin = false;
                viewModel.IsLoginVisible = false;
                viewModel.OperationInProgress = true;
                // A null or empty token is treated as a failed sign-in.
                var accessToken = await AuthCaller.GetAccessTokenByAuth("https://login-resource.example");
                if (!string.IsNullOrEmpty(accessToken))
                {
                    viewModel.IsLoginVisible = false;
                    App.isLoginSucess = true;

                    // The saved account holds only the username, which is enough for the next
                    // OnAppearing to take the OBLELIN path.
                    Account _AppLoginOAuth = new Account();
                    _AppLoginOAuth.Username = Config.UserId;
                    await viewModel.localStorage.SaveOblelinData(_AppLoginOAuth);
                    await viewModel.Update();
                    // Failures in app settings or notification registration are only logged, so
                    // navigation still happens.
                    try
                    {
                        DependencyService.Get<IAppSettingService>().GetAppSetting();
                        DependencyService.Get<IAppSettingDependencyService>().RegisterNotifications();
                    }
                    catch (Exception ex)
                    { Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "LoginPage", ""); }
                    Application.Current.MainPage = new HomeShellPage();

                    App.AppStartUp = false;
                    // Queued on the main thread after the MainPage swap: it forwards any Android
                    // shortcut segment, then starts the feedback-config fetch without awaiting it,
                    // then loads menus.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!string.IsNullOrWhiteSpace(App.AndroidIntentDataLastPathSegment))
                            MessagingCenter.Send(string.Empty, "DroidAppShortcutInvoked", App.AndroidIntentDataLastPathSegment);
                        GetFdbkConfig();
                        App.GetMenus();
                    });
                    return;
                }
                else
                {
                    // The failure alert appears only when the network is reachable and
                    // App.IsAlertToBeShown is set; an offline failure shows no message.
                    if (DependencyService.Get<IDeviceState>().isNetworkReachable())
                    {
                        if (App.IsAlertToBeShown)
                        {
                            await DisplayAlert("Sorry", viewModel.ErrorMessage, "OK");
                            viewModel.IsLoginVisible = true;
                        }
                    }
                    // Both branches show the OBLELIN button; the Google button is added only when
                    // no profile exists.
                    if (await viewModel.IsProfileExist())
                    {
                        viewModel.IsLoginVisible = true;
                        App.AppStartUp = false;
                    }
                    else
                    {
                        App.AppStartUp = false;
                        viewModel.IsLoginVisible = true;
                        viewModel.IsLoginGoogleVisible = true;
                        viewModel.OperationInProgress = false;
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "LoginPage", "");
            }
            finally
            {
                // Runs after either return as well, so OperationInProgress and isGoogleLogin are
                // cleared on every path, success included.
                viewModel.OperationInProgress = false;
                App.isGoogleLogin = false;
            }
        }

        /// <summary>
        /// Fetches feedback form settings with an empty token and copies the first entry into
        /// Config; a null result or an empty list leaves Config unchanged, and exceptions are only
        /// logged.
        /// </summary>
        public async Task GetFdbkConfig()
        {
            try
            {
                string url1 = Config.GetFeedbackBasicValues;
                string token = "";
                StringBuilder responseJson = new StringBuilder();
                var fdbkConfiguration = await ServiceProvider.GetHttpService().GetAsync<Forms_configurationInfoList>(token, url1, responseJson);
                if (fdbkConfiguration != null && fdbkConfiguration.jalveto_forms_configuration.Count > 0)
                {
                    // Only entry 0 is read, and .Date drops its time of day, so a value like 10:30
                    // on some day becomes midnight of that day.
                    Config.EffectiveDate = fdbkConfiguration.jalveto_forms_configuration[0].effective_date.Date;
                    Config.dateRange = fdbkConfiguration.jalveto_forms_configuration[0].date_range_in_months;
                    Config.Enable_onboard_days = fdbkConfiguration.jalveto_forms_configuration[0].enable_onboard_days;
                    Config.Supervisor_enable_months = fdbkConfiguration.jalveto_forms_configuration[0].supervisor_enable_months;
                    Config.Expire_onboard_months = fdbkConfiguration.jalveto_forms_configuration[0].expire_onboard_months;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "LoginPage", "");
            }
        }
    }
}
