/*
 * Loads and exposes the list of employees who report to the signed-in user for a swipe report
 * screen. The constructor copies the user's identity, records network reachability, and then
 * starts GetMyReportee without awaiting it, so ReporteeLists and the status flags fill in after
 * construction returns. GetMyReportee calls the HTTP service with the current user as supervisor,
 * sorts the reportees by name, and translates the outcome into the NoService, NoServMessage and
 * Noreportees flags the view binds to. OperationInProgress brackets the request and is cleared on
 * every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class SwipeReporteeReportVM : BaseViewModel
    {
        private List<ReporteeDetail> reporteeLists;

        public SwipeReporteeReportVM()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            NoreporteesImage = CommonSettings.Noreportees;
            Noreportees = false;
            // When offline, NoService and Noreportees are forced false so only the no-internet
            // state shows; the request below is still started either way.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
                Noreportees = false;
                NoService = false;
            }
            else
            {
                NoInternet = false;
            }

            // Not awaited: the constructor returns at once and the returned task, with its result,
            // is discarded.
            GetMyReportee();
        }

        #region Image Display
        public const string ScreenID_for_bg = "9";
        
        private string _errormessage;

        private ImageSource _userphoto;
        private string _reportOfUser;
        private string _username;
        private string _userid;
        private ImageSource _background;

        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged(nameof(UserPhoto));
                }
            }
        }

        public string UserName
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }

        public string UserId
        {
            get { return _userid; }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }

        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }

        public string ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        public string ReportOfUser
        {
            get { return _reportOfUser; }
            set
            {
                if (_reportOfUser != value)
                {
                    _reportOfUser = value;
                    OnPropertyChanged(nameof(ReportOfUser));
                }
            }
        }

        public List<ReporteeDetail> ReporteeLists
        {
            get { return reporteeLists; }
            set
            {
                if (reporteeLists != value)
                {
                    reporteeLists = value;
                    OnPropertyChanged(nameof(ReporteeLists));
                }
            }
        }



        private bool _noreportees;

        public bool Noreportees
        {
            get { return _noreportees; }
            set
            {
                if (_noreportees != value)
                {
                    _noreportees = value;
                    OnPropertyChanged(nameof(Noreportees));
                }
            }
        }


        private string _noreporteesImage;

        public string NoreporteesImage
        {
            get { return _noreporteesImage; }
            set
            {
                if (_noreporteesImage != value)
                {
                    _noreporteesImage = value;
                    OnPropertyChanged(nameof(NoreporteesImage));
                }
            }
        }

        private bool _noService;

        public bool NoService
        {
            get { return _noService; }
            set
            {
                if (_noService != value)
                {
                    _noService = value;
                    OnPropertyChanged(nameof(NoService));
                }
            }
        }

        private string _noSerMessage;

        public string NoServMessage
        {
            get { return _noSerMessage; }
            set
            {
                if (_noSerMessage != value)
                {
                    _noSerMessage = value;
                    OnPropertyChanged(nameof(NoServMessage));
                }
            }
        }

        /// <summary>
        /// Applies the locally stored background only if none is bound yet, then checks the cached
        /// copy and lets a non-empty downloaded path replace it; all exceptions are swallowed.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string img = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(img) && Background == null)
                {
                    Background = ImageSource.FromFile(img);

                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                //caches the screen bg img if available
                string img2 = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(img2))
                {
                    Background = ImageSource.FromFile(img2);
                }

            }
            catch (Exception) { }

        }

        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // A missing secure storage entry gives an empty version code, which GetImage
                // receives as is; any failure returns App.BgAppReport's value.
                string bg_versioncode = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                string img = await GetImageTask.GetImage(Models.Config.Appid, Models.Config.Version, screenid, bg_versioncode, Models.Config.Scale);
                return img;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }

        }
        #endregion

        public async Task<MyReportees> GetMyReportee()
        {
            // Clearing App.errorMessage first means any non-empty value read after the call below
            // was set after this point, not left over from an earlier request.
            App.errorMessage = "";
            NoServMessage = "";
            OperationInProgress = true;
            App.IsModuleServiceUp = true;
            try
            {
                var service = ServiceProvider.GetHttpService();
                string path = Config.getSwipeReporteeUrl;
                // Example: with Config.UserId "E7" the query string is "?supervisorId=E7".
                string queryParameter = "?supervisorId=" + Config.UserId;
                var message = new StringBuilder();
                // The StringBuilder is handed to the service; the failure branch below reads its
                // text into ErrorMessage.
                MyReportees myReportees = await service.GetAsync<MyReportees>(queryParameter, path, message);
                // The exact-type test sends an instance of a subclass of MyReportees to the
                // failure branch, just like null.
                if (myReportees != null && myReportees.GetType() == typeof(MyReportees))
                {
                    if (myReportees.reporteeDetails != null)
                    {
                        ReporteeLists = myReportees.reporteeDetails.reporteeDetail;
                        // Sorts ascending by empName with the default string comparer, e.g. names
                        // "beta", "alpha" become "alpha", "beta"; a null or empty list is kept as
                        // is.
                        ReporteeLists = ReporteeLists != null && ReporteeLists.Count > 0 ? ReporteeLists.OrderBy(o => o.empName).ToList() : ReporteeLists;
                    }

                    // A non-empty App.errorMessage takes precedence over the list: NoService is
                    // raised and Noreportees left as it was, even if reportees were returned.
                    if (App.errorMessage != "")
                    {
                        NoServMessage = App.errorMessage + "\n Error Occured. Please try later";
                       
                        NoService = true;
                    }
                    else if (ReporteeLists != null && ReporteeLists.Count > 0)
                    {
                        Noreportees = false;
                    }
                    else
                    {
                        // Reached with a null or empty list, which the view shows as the
                        // no-reportees state.
                        Noreportees = true;
                       
                    }

                    return myReportees;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    // Offline failures leave NoService false so the no-internet state is the one
                    // shown; online, the message text decides which notice appears.
                    if (!NoInternet)
                    {
                        NoService = true;
                        if (ErrorMessage.Contains("ServiceUnavailable"))
                        {
                            NoServMessage = "Back-end service not available. Please try later";
                        }
                        else
                        {
                            NoServMessage = "Some error occured.Please try later";
                        }
                    }

                    // Replaced with an empty list rather than null so bindings can enumerate it;
                    // null is returned to signal the failure.
                    ReporteeLists = new List<ReporteeDetail>();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and, unlike the failure branch above, leave NoService and
                // NoServMessage untouched.
                ReporteeLists = new List<ReporteeDetail>();
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeReporteeReport", "");
                return null;
            }
            finally
            {
                // Runs on success, failure and exception alike, so the busy indicator always
                // clears.
                OperationInProgress = false;
            }
        }
    }
}
