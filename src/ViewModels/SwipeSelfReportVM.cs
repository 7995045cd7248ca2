/*
 * Fetches and exposes swipe records for one employee over a date range. The one-argument
 * constructor shows the signed-in user's own report; the two-argument one shows a reportee with a
 * placeholder photo and sets ISSupervisor, which changes the query GetSwipeReport sends.
 * GetSwipeReport calls the HTTP service and sorts the returned records by swipe date into
 * SwipeDataRecordList. On failure it leaves an empty list and returns an empty report instead of
 * null. NoInternet is sampled once at construction, and OperationInProgress brackets each request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class SwipeSelfReportVM : BaseViewModel
    {
        /// <summary>
        /// Both collections start empty rather than null, so bindings can enumerate them before any
        /// report is loaded.
        /// </summary>
        private List<SwipeDataRecord> _swipeDataRecordList = new List<SwipeDataRecord>();
        private ObservableCollection<SwipeDataRecord> _obColSwipeDataRecord = new ObservableCollection<SwipeDataRecord>();

        public SwipeSelfReportVM(string reportUserPassed)
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            // ReportOfUser is the employee id used in the query; for this view it is whatever the
            // caller passes, not necessarily User.Id.
            ReportOfUser = reportUserPassed;
            ISSupervisor = false;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }

        public SwipeSelfReportVM(string reportUserPassed, string empName)
        {
            // The factory runs when the image is opened, so the base64 text is decoded lazily into
            // a new stream each time.
            UserPhoto = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(CommonSettings.anonymousImage)));
            UserName = empName;
            UserId = reportUserPassed;
            // Here the displayed id and the queried id are the same reportee id, and ISSupervisor
            // adds the viewer's own id to the query.
            ReportOfUser = reportUserPassed;
            ISSupervisor = true;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }


        #region Image Display
        /// <summary>
        /// Also the secure storage key for the cached background's version code; the other swipe
        /// view models use the same value and so share that entry.
        /// </summary>
        public const string ScreenID_for_bg = "9";

        private string _errormessage;

        private ImageSource _userphoto;
        private string _reportOfUser;
        private string _username;
        private bool _isSupervisor;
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

        public bool ISSupervisor
        {
            get { return _isSupervisor; }
            set
            {
                if (_isSupervisor != value)
                {
                    _isSupervisor = value;
                    OnPropertyChanged(nameof(ISSupervisor));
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

        public List<SwipeDataRecord> SwipeDataRecordList
        {
            get { return _swipeDataRecordList; }
            set
            {
                if (_swipeDataRecordList != value)
                {
                    _swipeDataRecordList = value;
                    OnPropertyChanged(nameof(SwipeDataRecordList));
                }
            }
        }

        public ObservableCollection<SwipeDataRecord> ObColSwipeDataRecordList
        {
            get { return _obColSwipeDataRecord; }
            set
            {
                if (_obColSwipeDataRecord != value)
                {
                    _obColSwipeDataRecord = value;
                    OnPropertyChanged(nameof(ObColSwipeDataRecordList));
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
        private double _yAxisLineItemHeight;
        /// <summary>
        /// Unlike the other properties, the setter raises a notification on every assignment, even
        /// when the value is unchanged, so bindings re-read it each time.
        /// </summary>
        public double yAxisLineItemHeight
        {
            get { return _yAxisLineItemHeight; }
            set
            {
                _yAxisLineItemHeight = value;
                OnPropertyChanged(nameof(yAxisLineItemHeight));
            }
        }


        /// <summary>
        /// Shows a local background only when none is bound, then lets a non-empty fetched path
        /// replace it; exceptions are swallowed.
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
                // No stored entry gives an empty version code, passed on to GetImage unchanged;
                // failures return App.BgAppReport's value.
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

        public async Task<SwipeEmpReport> GetSwipeReport(string stDate, string endDate)
        {
            OperationInProgress = true;
            App.IsModuleServiceUp = true;
            try
            {
                
                string path = Config.getSwipeReportUrl;
                string queryParameter = "";
                // Example: ReportOfUser "E2", stDate "s" and endDate "e" give
                // "?employeeId=E2&startDate=s&endDate=e"; as supervisor, "&empId=" plus
                // Config.UserId is appended. Date strings are inserted verbatim.
                if (ISSupervisor)
                {
                    queryParameter = "?employeeId=" + ReportOfUser + "&startDate=" + stDate + "&endDate=" + endDate + "&empId=" + Config.UserId;
                }
                else
                {
                    queryParameter = "?employeeId=" + ReportOfUser + "&startDate=" + stDate + "&endDate=" + endDate;
                }
                    var message = new StringBuilder();
                
                // The StringBuilder is handed to the service; the failure branch reads its text
                // into ErrorMessage.
                SwipeEmpReport swipeEmpResult = await ServiceProvider.GetHttpService().GetAsync<SwipeEmpReport>(queryParameter, path, message);
                // Success needs a non-null report, non-null swipeDataRecords and the exact
                // SwipeEmpReport type; anything else, including a subclass, goes to the failure
                // branch.
                if (swipeEmpResult != null && swipeEmpResult.swipeDataRecords != null && swipeEmpResult.GetType() == typeof(SwipeEmpReport))
                {
                  
                    SwipeDataRecordList = swipeEmpResult.swipeDataRecords.swipeDataRecord;
                    // Sorted ascending by swipeDate with its default comparer; a null or empty
                    // inner list is kept as returned, so SwipeDataRecordList can be null here.
                    SwipeDataRecordList = SwipeDataRecordList != null && SwipeDataRecordList.Count > 0 ? SwipeDataRecordList.OrderBy(o => o.swipeDate).ToList() : SwipeDataRecordList;
                    return swipeEmpResult;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    // Only a ServiceUnavailable text raises NoService here; other failures leave
                    // it and NoServMessage unchanged, while ErrorMessage still holds the text.
                    if (ErrorMessage.Contains("ServiceUnavailable"))
                    {
                        NoService = true;
                        NoServMessage = "Back-end service not available. Please try later"; 
                    }
                    // Returns an empty report with a fresh records container instead of null, so
                    // callers can read swipeDataRecords without a null check.
                    SwipeEmpReport swipeEmpReport = new SwipeEmpReport();
                    swipeEmpReport.swipeDataRecords = new SwipeDataRecords();
                    SwipeDataRecordList = new List<SwipeDataRecord>();
                    return swipeEmpReport;
                }
            }
            catch (Exception ex)
            {
                // After logging, the exception path returns the same empty report as the failure
                // branch but leaves ErrorMessage and NoService as they were.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "SwipeSelfReport", "");

                SwipeEmpReport swipeEmpReport = new SwipeEmpReport();
                swipeEmpReport.swipeDataRecords = new SwipeDataRecords();
                SwipeDataRecordList = new List<SwipeDataRecord>();
                return swipeEmpReport;
            }
            finally
            {
                // Clears the busy flag on every path.
                OperationInProgress = false;
            }
            
        }

    }
}
