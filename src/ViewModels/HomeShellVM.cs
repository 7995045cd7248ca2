/*
 * Backs the shell's flyout header and menu. On construction it copies the signed-in user's id and
 * name, builds the version label, and decides admin and testing visibility from Config. Sign-out
 * asks for confirmation, then unregisters the device for messages, clears cookies, cached
 * secure-storage entries and local storage, empties the navigation stack and swaps in a login
 * page. On the dev base URI a testing command shows a modal input page, replaces the user ids with
 * what was typed, reloads that profile and raises OnTestProfileUpdateEvent. A share command opens
 * the platform share sheet with fixed text.
 */
using FFImageLoading.Work;
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Auth;
using JalveTo.Models;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using Xamarin.Essentials;
using LayoutOptions = Xamarin.Forms.LayoutOptions;
using JalveTo.Tasks;
using System.Collections.ObjectModel;
using Microsoft.AppCenter.Crashes;
using System.Windows.Input;
using System.Threading.Tasks;
using JalveTo.Services;
using System.Runtime.CompilerServices;

namespace JalveTo.ViewModels
{
    public class HomeShellVM : BaseViewModel
    {
        /// <summary>
        /// Resolved through DependencyService in the constructor and used by sign-out to wipe all
        /// locally stored data.
        /// </summary>
        public ILocalStorage localStorage;

        private string _empId;
        private string empName;
        private string _appVersion;
        private bool isEnableAdmin;
        private bool isVisibleTesting;

        /// <summary>
        /// Static, so listeners get it from whichever instance ran SyncProfile. It is raised only
        /// after a test profile has been loaded and applied.
        /// </summary>
        public static event OnTestProfileUpdate OnTestProfileUpdateEvent;
        #region [Properties]

        /// <summary>
        /// Each setter in this region raises PropertyChanged only when the new value differs, so
        /// assigning the same value causes no binding refresh.
        /// </summary>
        public string EmpId
        {
            get { return _empId; }
            set
            {
                if (_empId != value)
                {
                    _empId = value;
                    OnPropertyChanged("EmpId");
                }
            }
        }
        public string EmpName
        {
            get { return empName; }
            set
            {
                if (empName != value)
                {
                    empName = value;
                    OnPropertyChanged("EmpName");
                }
            }
        }
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                if (_appVersion != value)
                {
                    _appVersion = value;
                    OnPropertyChanged("AppVersion");
                }
            }
        }
        public bool IsEnableAdmin
        {
            get { return isEnableAdmin; }
            set
            {
                if (isEnableAdmin != value)
                {
                    isEnableAdmin = value;
                    OnPropertyChanged("IsEnableAdmin");
                }
            }
        }
        public bool IsVisibleTesting
        {
            get { return isVisibleTesting; }
            set
            {
                if (isVisibleTesting != value)
                {
                    isVisibleTesting = value;
                    OnPropertyChanged("IsVisibleTesting");
                }
            }
        }
        #endregion
        /// <summary>
        /// The field initializer runs before the constructor body, so the menu list already exists
        /// when bindings first read GetFlyoutItems.
        /// </summary>
        private ObservableCollection<FlyoutItems> getFlyoutItems = DataService.FlyoutItems();
        #region [HomeShellVM]
        /// <summary>
        /// The order of steps matters: the admin flag is first set from the user list, and then the
        /// dev-URI check can force it to true. On the dev base URI, admin is enabled even for a
        /// user who is not in the list.
        /// </summary>
        public HomeShellVM(INavigation navigation)
        {
            this.Navigation = navigation;
            localStorage = DependencyService.Get<ILocalStorage>();
            EmpId = User.Id;
            EmpName = User.Name;
            GetVersion();
            if (Config.EnableAdminMenuUserList(Config.UserId))
            {
                IsEnableAdmin = true;
            }
            else
            {
                IsEnableAdmin = false;
            }
            // This also shows the testing entry, and it overrides the admin decision made above.
            if (Config.BaseUri == "dev-api.example")
            {
                IsVisibleTesting = true;
                IsEnableAdmin = true;
            }
            else
            {
                IsVisibleTesting = false;
            }

        }
        #endregion
        /// <summary>
        /// Takes the version from the platform IAppVersion service and adds a suffix on the dev
        /// base URI, so a version "2.0" is shown as "2.0 (Dev)".
        /// </summary>
        public void GetVersion()
        {
            if (Config.BaseUri == "dev-api.example")
            {
                AppVersion = DependencyService.Get<IAppVersion>().GetVersion() + " (Dev)";
            }
            else
            {
                AppVersion = DependencyService.Get<IAppVersion>().GetVersion();
            }
        }
        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged even when the same collection
        /// is assigned again.
        /// </summary>
        public ObservableCollection<FlyoutItems> GetFlyoutItems
        {
            get { return getFlyoutItems; }
            set { getFlyoutItems = value; OnPropertyChanged("GetFlyoutItems"); }
        }

        //[Clear data before logout]

        void SignOutClicked()
        {
            // Runs on the main thread because DisplayAlert and the page replacement touch the UI.
            // Every cleanup step below runs only when the user answers Yes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var Logoutconfirmation = await Application.Current.MainPage.DisplayAlert("Signout", "Are you sure you want to signout?", "Yes", "No");
                if (Logoutconfirmation == true)
                {
                    // Unregistering happens only when a device id is stored. A failure is logged
                    // and sent to App Center, but it does not stop the local cleanup that follows.
                    try
                    {
                        if (!string.IsNullOrEmpty(Config.JalveToDeviceId))
                        {
                            MeassageAdminViewmodel mavm = new MeassageAdminViewmodel();
                            await mavm.UnregisterUser(Config.UserId, Config.JalveToDeviceId);
                        }
                    }
                    catch (Exception ex)
                    {
                        Config.WriteLogInfo("HomeSheelVM", ex.Message, "", "", "HomeShell", "");
                        Crashes.TrackError(ex);
                    }
                    AuthCaller.ClearCookies();
                    App.HomePageVM = null;
                    Config.AutoLogin = false;
                    App.isLoginSucess = false;
                    // Each cached entry is checked with HasKey before DeleteKey, so keys that were
                    // never written are skipped.
                    if (CrossSecureStorage.Current.HasKey("profile"))
                    {
                        CrossSecureStorage.Current.DeleteKey("profile");
                    }
                    if (CrossSecureStorage.Current.HasKey("pendingtickets"))
                    {
                        CrossSecureStorage.Current.DeleteKey("pendingtickets");
                    }
                    if (CrossSecureStorage.Current.HasKey("tmprojects"))
                    {
                        CrossSecureStorage.Current.DeleteKey("tmprojects");
                    }
                    if (CrossSecureStorage.Current.HasKey("tmprojectcat"))
                    {
                        CrossSecureStorage.Current.DeleteKey("tmprojectcat");
                    }
                    if (CrossSecureStorage.Current.HasKey("tsapprv"))
                    {
                        CrossSecureStorage.Current.DeleteKey("tsapprv");
                    }
                    Config.RemoveCRMCache();
                    DependencyService.Get<Helper.INotificationHelper>().ClearBadgeCount();
                    localStorage.DeleteAll();
                    // ToList takes a snapshot first, because RemovePage changes NavigationStack,
                    // which would otherwise be the collection being enumerated.
                    foreach (var page in Navigation.NavigationStack.ToList())
                    {
                        if (page != null)
                        {
                            Navigation.RemovePage(page);
                        }
                    }
                    // Closes the flyout before MainPage is replaced by the login page, so the next
                    // user does not start on an open menu.
                    Shell.Current.FlyoutIsPresented = false;
                    Application.Current.MainPage = new LoginPage();
                    GC.Collect();
                }
            });
        }
        /// <summary>
        /// A new Command is created on every read, and the string parameter is ignored.
        /// </summary>
        public ICommand SignOutCommand
        {
            get
            {
                return new Command<string>((string query) =>
                {
                    SignOutClicked();
                });
            }
        }

        /// <summary>
        /// Builds a modal entry page in code and returns a task that stays pending until a button
        /// is tapped. Ok completes it with the upper-cased text, and Cancel completes it with null.
        /// </summary>
        public static Task<string> InputBox(INavigation navigation)
        {
            // wait in this proc, until user did input  
            var tcs = new TaskCompletionSource<string>();
            var closing = false;

            var lblTitle = new Label
            {
                Text = "OBLELIN Development Purpose",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            var lbl = new Label { Text = "Enter OBLELIN:" };
            var txtInput = new Entry { Text = "" };
            var btnOk = new Button
            {
                Text = "Ok",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };
            btnOk.Clicked += async (s, e) =>
            {
                // The closing flag makes sure only the first tap completes the task. A second
                // SetResult on the same TaskCompletionSource would throw.
                if (closing) return;
                closing = true;
                // close page  
                var result = txtInput.Text.ToUpper();
                // The modal is popped before the result is set, so the awaiting caller resumes
                // after the page is gone.
                await navigation.PopModalAsync();
                // pass result  
                tcs.SetResult(result);
            };
            var btnCancel = new Button
            {
                Text = "Cancel",
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };
            btnCancel.Clicked += async (s, e) =>
            {
                if (closing) return;
                closing = true;
                // close page  
                await navigation.PopModalAsync();
                // pass empty result  
                tcs.SetResult(null);
            };

            var slButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { btnOk, btnCancel },
            };

            var layout = new StackLayout
            {
                Padding = new Thickness(0, 40, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { lblTitle, lbl, txtInput, slButtons },
            };

            // create and show page  
            var page = new ContentPage();
            page.Content = layout;
            // The push is not awaited, so the method returns the still-pending task at once.
            navigation.PushModalAsync(page);
            // open keyboard  
            txtInput.Focus();

            // code is waiting her, until result is passed with tcs.SetResul() in btn-Clicked  
            // then proc returns the result  
            return tcs.Task;
        }
        /// <summary>
        /// Only non-empty input takes effect, so Cancel (null) changes nothing. Otherwise testing
        /// mode is turned on, Config.UserId, User.Id and User.ADuserId all become the typed value,
        /// and that profile is fetched.
        /// </summary>
        public ICommand TestingCommand
        {
            get
            {
                return new Command<string>((string query) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        string res = await InputBox(Navigation);
                        if (!string.IsNullOrEmpty(res))
                        {
                            Config.iSTestingEnabled = true;
                            Config.UserId = res;
                            User.Id = res;
                            User.ADuserId = res;
                            await SyncProfile();
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Requests the profile for the current User.Id; an id "AB12" gives the query
        /// "?employeeId=AB12". Success requires a non-null profile with EmployeeProfile and Details
        /// set. In that case the user data is rebuilt through UserTask, listeners are notified and
        /// a confirmation is shown. Any other outcome shows a generic failure alert, and the
        /// collected errors are not displayed.
        /// </summary>
        public async Task SyncProfile()
        {
            string Uri = Config.GetEmpProfileUrl;
            StringBuilder errors = new StringBuilder();
            string queryString = "?employeeId=" + User.Id;
            var empProfileItem = await ServiceProvider.GetHttpService().GetAsync<Models.EmpProfile.Profile>(queryString, Uri, errors);
            if (empProfileItem != null && empProfileItem.GetType() == typeof(Models.EmpProfile.Profile) && empProfileItem.EmployeeProfile != null && empProfileItem.EmployeeProfile.Details != null)
            {
                UserTask.SyncEmpBasicInfo(true, true);
                UserTask.GetUser(empProfileItem);
                OnTestProfileUpdateEvent?.Invoke();
                // The alert is posted to the UI thread because the code after the await may be
                // running on another thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.DisplayAlert("", "Updated Profile Data", "Ok");
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.DisplayAlert("Failed", "Failed Profile Data", "Ok");
                });
            }
        }

        /// <summary>
        /// Shares a fixed test message, and the command parameter is ignored.
        /// </summary>
        public ICommand ShareCommand
        {
            get
            {
                return new Command<string>((string query) =>
                {
                    ShareText("Test message from U&OBLELIN app");
                });
            }
        }

        /// <summary>
        /// Null or empty text returns without opening the share sheet.
        /// </summary>
        public async Task ShareText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            await Share.RequestAsync(new ShareTextRequest
            {
                Text = text,
                Title = "Share U&OBLELIN Text"
            });
        }
    }
}
