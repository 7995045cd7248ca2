/*
 * Backs the work-from-home screens: it submits or cancels a request, fetches the employee's
 * request list for a date range, and loads the screen background. GetLocaltime, started by the
 * constructor, stores the server's current date in App.WFHCurrentDate, and GetWFHList compares
 * each request date with it to decide which entries can still be cancelled. RequestStatus chooses
 * between submit ("P") and cancel ("C") throughout: it goes into the request body built by SetWFH,
 * picks the mail type in SendMail and picks the failure message in ApplyWorkFromHome. Start date,
 * end date and comments are bound fields that the submit and mail steps read and then clear.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using JalveTo.ViewModels;
using JalveTo.Services;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using JalveTo.Models;
using JalveTo.Tasks;
using Plugin.SecureStorage;

namespace JalveTo
{
    public class WFHViewModel : BaseViewModel
    {

        /// <summary>
        /// Screen key for the background: it names the locally cached image and is also the
        /// secure-storage key for the icon colour passed to GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "20";
        #region PROPERTY
        WorkFromHomeDetail _WFHDetails = new WorkFromHomeDetail();
        WorkFromHomeDetail _C_WFHDetails = new WorkFromHomeDetail();
        ObservableCollection<WFHModel> _WFHList = new ObservableCollection<WFHModel>();
        ObservableCollection<WorkFromHomeDetail> _MyWFHList = new ObservableCollection<WorkFromHomeDetail>();
        private ImageSource _userphoto;
        private string _errormessage;
        private string _comments;
        private string _startdate;
        private string _reqdate;
        private string _enddate;
        private string _NoPendingImage;
        private string _from_Date;
        private string _date_oneday;
        private string _to_Date;
        private string _empid;
        private bool _isCountNull;
        private bool _Popenabled;
        private bool _CancelPopup;
        private bool _visibleControlfrom;
        private bool _doneview;
        private bool _ischecked;
        private bool _ischecked2;
        private bool _VisibleControlOneday;
        private bool _ColorVisible;
        private bool _visibleControlto;
        private ImageSource _background;
        private string _result;
        /// <summary>
        /// Starts empty rather than null; ApplyWorkFromHome resets it to empty on success and fills
        /// it only when a non-"P" (cancel) request fails.
        /// </summary>
        private string _result_c = string.Empty;
        private string _mailresult;
        private string _userName;
        private string _userId;
        /// <summary>
        /// Starts fully transparent (the leading 00 is the alpha byte in the 8-digit hex form); the
        /// list loaders switch it to grey when there are rows.
        /// </summary>
        private string _seperatercolor = "#00FFFFFF";
        /// <summary>
        /// Defaults to "P", so a new view model submits a request; setting it to "C" turns
        /// ApplyWorkFromHome and SendMail into the cancel flow.
        /// </summary>
        private string _RequestStatus = "P";
        public ImageSource UserPhoto
        {
            get
            {
                return _userphoto;
            }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }
        public string Startdate
        {
            get
            {
                return _startdate;
            }
            set
            {
                if (_startdate != value)
                {
                    _startdate = value;
                    OnPropertyChanged("Startdate");
                }
            }
        }

        public string Reqdate
        {
            get
            {
                return _reqdate;
            }
            set
            {
                if (_reqdate != value)
                {
                    _reqdate = value;
                    OnPropertyChanged("Reqdate");
                }
            }
        }
        public string Enddate
        {
            get
            {
                return _enddate;
            }
            set
            {
                if (_enddate != value)
                {
                    _enddate = value;
                    OnPropertyChanged("Enddate");
                }
            }
        }
        public string NoPendingImage
        {
            get
            {
                return _NoPendingImage;
            }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }
        public string From_Date
        {
            get
            {
                return _from_Date;
            }
            set
            {

                if (_from_Date != value)
                {
                    _from_Date = value;
                    OnPropertyChanged("From_Date");
                }

            }
        }
        public string Date_oneday
        {
            get
            {
                return _date_oneday;
            }
            set
            {

                if (_date_oneday != value)
                {
                    _date_oneday = value;
                    OnPropertyChanged("Date_oneday");
                }

            }
        }
        public string To_Date
        {
            get
            {
                return _to_Date;
            }
            set
            {

                if (_to_Date != value)
                {
                    _to_Date = value;
                    OnPropertyChanged("To_Date");
                }

            }
        }
        public string Empid
        {
            get
            {
                return _empid;
            }
            set
            {

                if (_empid != value)
                {
                    _empid = value;
                    OnPropertyChanged("Empid");
                }

            }
        }
        public bool IsCountNull
        {
            get
            {
                return _isCountNull;

            }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                    // Only a change to true recolours the separator; a change back to false leaves
                    // the last colour in place, so the list loaders set Seperatercolor themselves.
                    if (IsCountNull)
                    {
                        Seperatercolor = "#808080";
                    }
                }
            }
        }
        public bool Popenabled
        {
            get
            {
                return _Popenabled;
            }
            set
            {
                if (_Popenabled != value)
                {
                    _Popenabled = value;
                    OnPropertyChanged("Popenabled");
                }
            }
        }
        public bool CancelPopup
        {
            get
            {
                return _CancelPopup;
            }
            set
            {
                if (_CancelPopup != value)
                {
                    _CancelPopup = value;
                    OnPropertyChanged("CancelPopup");
                }
            }
        }


        public bool VisibleControlFrom
        {
            get
            {
                return _visibleControlfrom;
            }
            set
            {

                if (_visibleControlfrom != value)
                {
                    _visibleControlfrom = value;
                    OnPropertyChanged("VisibleControlFrom");
                }

            }
        }

        public bool Doneview
        {
            get
            {
                return _doneview;
            }
            set
            {

                if (_doneview != value)
                {
                    _doneview = value;
                    OnPropertyChanged("Doneview");
                }

            }
        }
        public bool IsChecked
        {
            get
            {
                return _ischecked;
            }
            set
            {
                if (_ischecked != value)
                {
                    _ischecked = value;
                    OnPropertyChanged("IsChecked");

                    // Keeps the two check boxes mutually exclusive: checking this one unchecks
                    // IsChecked2, and that nested setter then finds IsChecked2 false, so it stops
                    // without calling back here.
                    if (IsChecked2 && IsChecked)
                    {
                        IsChecked2 = false;
                    }
                }
            }
        }
        public bool IsChecked2
        {
            get
            {
                return _ischecked2;
            }
            set
            {
                if (_ischecked2 != value)
                {
                    _ischecked2 = value;
                    OnPropertyChanged("IsChecked2");

                    // Mirror of the rule in IsChecked: with IsChecked true, setting IsChecked2
                    // true ends with IsChecked false and IsChecked2 true.
                    if (IsChecked && IsChecked2)
                    {
                        IsChecked = false;
                    }
                }
            }
        }


        public bool VisibleControlOneday
        {
            get
            {
                return _VisibleControlOneday;
            }
            set
            {

                if (_VisibleControlOneday != value)
                {
                    _VisibleControlOneday = value;
                    OnPropertyChanged("VisibleControlOneday");
                }

            }
        }
        public bool ColorVisible
        {
            get
            {
                return _ColorVisible;
            }
            set
            {

                if (_ColorVisible != value)
                {
                    _ColorVisible = value;
                    OnPropertyChanged("ColorVisible");
                }

            }
        }

        public bool VisibleControlTo
        {
            get
            {
                return _visibleControlto;
            }
            set
            {

                if (_visibleControlto != value)
                {
                    _visibleControlto = value;
                    OnPropertyChanged("VisibleControlTo");
                }

            }
        }



        public ImageSource Background
        {
            get
            {
                return _background;
            }
            set
            {

                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }

            }
        }
        public WorkFromHomeDetail WFHDetails
        {
            get
            {
                return _WFHDetails;
            }
            set
            {
                if (_WFHDetails != value)
                {
                    _WFHDetails = value;
                    OnPropertyChanged("WFHDetails");
                }
            }
        }
        public WorkFromHomeDetail C_WFHDetails
        {
            get
            {
                return _C_WFHDetails;
            }
            set
            {
                if (_C_WFHDetails != value)
                {
                    _C_WFHDetails = value;
                    OnPropertyChanged("C_WFHDetails");
                }
            }
        }
        public ObservableCollection<WFHModel> WFHList
        {
            get
            {
                return _WFHList;
            }
            set
            {
                if (_WFHList != value)
                {
                    _WFHList = value;
                    OnPropertyChanged("WFHList");
                }
            }
        }
        public ObservableCollection<WorkFromHomeDetail> MyWFHList
        {
            get
            {
                return _MyWFHList;
            }
            set
            {
                if (_MyWFHList != value)
                {
                    _MyWFHList = value;
                    OnPropertyChanged("MyWFHList");
                }
            }
        }
        public string Result
        {
            get
            {
                return _result;
            }
            set
            {

                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }

            }
        }
        public string Result_C
        {
            get
            {
                return _result_c;
            }
            set
            {

                if (_result_c != value)
                {
                    _result_c = value;
                    OnPropertyChanged("Result_C");
                }

            }
        }
        public string Mailresult
        {
            get
            {
                return _mailresult;
            }
            set
            {

                if (_mailresult != value)
                {
                    _mailresult = value;
                    OnPropertyChanged("Mailresult");
                }

            }
        }
        public string UserName
        {

            get
            {
                return _userName;
            }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        public string Seperatercolor
        {
            get
            {
                return _seperatercolor;
            }
            set
            {
                if (_seperatercolor != value)
                {
                    _seperatercolor = value;
                    OnPropertyChanged("Seperatercolor");
                }
            }
        }

        public string UserId
        {

            get
            {
                return _userId;
            }
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        public string RequestStatus
        {
            get
            {
                return _RequestStatus;
            }
            set
            {
                if (_RequestStatus != value)
                {
                    _RequestStatus = value;
                    OnPropertyChanged("RequestStatus");
                }
            }
        }

        #endregion

        #region CONSTRUCTOR
        public WFHViewModel()
        {
            // SetImages and GetLocaltime both start asynchronous work that is not awaited, so
            // Background and App.WFHCurrentDate may be filled in after the constructor returns.
            SetImages();
            // User details come from the shared User object and are read once here.
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            NoPendingImage = CommonSettings.NoPendingRegImage;
            GetLocaltime();
        }
        #endregion

        #region MY WFH
        public async void Apply()
        {
            // Checks reachability first so an offline device gets an alert and no request is
            // posted; the string returned by ApplyWorkFromHome is not used here, since that method
            // already stores it in Result or Result_C.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No Internet available!", "OK");
            }
            else
            {
                await ApplyWorkFromHome();
            }
        }

        public async Task<string> ApplyWorkFromHome()
        {
            // Cleared at the start and set again only on a successful post, so App.WFHIsSubmit
            // reports whether the latest attempt succeeded.
            App.WFHIsSubmit = false;
            // Set back to false on every return path below, including the one inside the catch.
            OperationInProgress = true;
            string url = Config.GetMyWorkFromHome;

            StringBuilder message = new StringBuilder();

            // The body is the serialised SetWFH() request; any error text from the HTTP service is
            // written into message, which the failure branch copies to ErrorMessage.
            var data = await ServiceProvider.GetHttpService().PostAsync<EMP_WFH_Response>(System.Net.Http.HttpMethod.Post, Common.Serialise(SetWFH()), url, message, true);

            // A body lacking data.empWorkFromHomeResponse is treated as a failure.
            if (data != null && data.GetType() == typeof(EMP_WFH_Response) && data.empWorkFromHomeResponse != null && data.empWorkFromHomeResponse.status == "Success")
            {
                // SendMail builds its query from Startdate and Comments before its first await, so
                // it captures them while they are still filled; the returned task is not awaited,
                // so Result is set while the mail request may still be running.
                SendMail();
                // Clears any earlier cancel-failure message so only the new success message in
                // Result is shown.
                Result_C = string.Empty;
                App.WFHIsSubmit = true;
                Doneview = true;
                OperationInProgress = false;
                // The server message is both stored in Result and returned.
                return Result = data.empWorkFromHomeResponse.message;


            }
            else
            {
                // Failure also clears the entered dates and comments and sets Doneview, so the
                // form resets whether or not the post succeeded.
                ErrorMessage = message.ToString();
                Startdate = string.Empty;
                Enddate = string.Empty;
                Comments = string.Empty;
                Doneview = true;

                // For a submit, a server message containing "already exists" is shown as is, and
                // any other failure shows a fixed text. If data, its response or its message is
                // null, reading the message throws, and the catch turns that into an empty Result.
                if (RequestStatus == "P")
                {
                    OperationInProgress = false;
                    try
                    {
                        if (data.empWorkFromHomeResponse.message.Contains("already exists"))
                        {
                            return Result = data.empWorkFromHomeResponse.message;
                        }
                        return Result = "Submit failed";
                    }
                    catch (Exception)
                    {
                        return Result = "";
                    }
                }
                else
                {
                    // Any status other than "P" is handled as a cancel, so its failure text goes
                    // to Result_C instead of Result.
                    OperationInProgress = false;
                    return Result_C = "Unable to cancel the request, Please try again later";
                }

            }
        }

        public async Task SendMail()
        {
            // All work sits in a try whose catch swallows every exception, leaving the properties
            // unchanged on an error.
            try
            {

                // type is "Raised" for a new request and "cancel" when RequestStatus is "C"; any
                // other status also gets "Raised".
                String type = "Raised";
                if (RequestStatus == "C")
                {
                    type = "cancel";
                }
                string url = Config.SendWFHMail;

                // Supervisor id and name come from the cached EmpProfile.MyProfile, and reqDate
                // carries only the start date; the end date is not sent.
                string parameter = "?empId=" + Config.UserId + "&manId=" + EmpProfile.MyProfile.supervisorId + "&manName=" + EmpProfile.MyProfile.supervisorName + "&reqDate=" + Startdate + "&isCancel=" + type + "&empName=" + UserName + "&comments=" + Comments;

                StringBuilder message = new StringBuilder();

                var mailresp = await ServiceProvider.GetHttpService().GetAsync<Mail_Response>(parameter, url, message, true);
                // Success needs a non-null message and success set to true; then the bound form
                // fields are cleared, otherwise the HTTP service's error text becomes
                // ErrorMessage.
                if (mailresp != null && mailresp.GetType() == typeof(Mail_Response) && mailresp.message != null && mailresp.success)
                {
                    Startdate = string.Empty;
                    Enddate = string.Empty;
                    Comments = string.Empty;

                }
                else
                {
                    ErrorMessage = message.ToString();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void GetResult(EMP_WFH_Response WFHResponse)
        {
            // Assumes empWorkFromHomeResponse is set; a null response makes this line throw.
            Result = WFHResponse.empWorkFromHomeResponse.message;
        }

        public EMP_WFH_Request SetWFH()
        {
            try
            {
                // invoker is fixed to "M" and empId comes from Config.UserId, not Empid, so the
                // request is filed for the signed-in user with the current dates, comments and
                // status.
                EMP_WFH_Request obj = new EMP_WFH_Request()
                {
                    empWorkFromHomeRequest = new EmpWorkFromHomeRequest()
                    {
                        empId = Config.UserId,
                        startDate = Startdate,
                        endDate = Enddate,
                        comments = Comments,
                        invoker = "M",
                        requestStatus = RequestStatus
                    }

                };
                return obj;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region WIDGET DATA
        public async void OneWeekData(String sdate, String edate)
        {
            // OneWeekData and OneMonthDate only replace MyWFHList; unlike DateRangeData they leave
            // the empty-state flags and separator colour unchanged.
            MyWFHList = await GetWFHList(sdate, edate);
        }

        public async void OneMonthDate(String sdate, String edate)
        {
            MyWFHList = await GetWFHList(sdate, edate);
        }

        public async void DateRangeData(String sdate, String edate)
        {
            MyWFHList = await GetWFHList(sdate, edate);
            // An empty result is split by reachability: offline sets NoInternet, online sets
            // IsCountNull to show the no-data state.
            if (MyWFHList.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    Seperatercolor = "#00FFFFFF";
                    NoInternet = true;
                }
                else
                {
                    Seperatercolor = "#00FFFFFF";
                    NoInternet = false;
                    // Order matters here: the colour is set to transparent first, then IsCountNull
                    // turning true switches it to grey in its setter, so this path ends grey when
                    // IsCountNull was false before.
                    IsCountNull = true;
                }
            }
            else
            {
                Seperatercolor = "#808080";
                IsCountNull = false;
            }
        }

        public async void InitialiseViewModel(String SDate, String EDate)
        {
            MyWFHList = await GetWFHList(SDate, EDate);

            if (MyWFHList.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                    Seperatercolor = "#00FFFFFF";
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                    // Here the colour is set after IsCountNull, so this path ends transparent even
                    // though the IsCountNull setter chose grey.
                    Seperatercolor = "#00FFFFFF";
                }
            }
            else
            {
                IsCountNull = false;
                Seperatercolor = "#808080";
            }
        }

        public async Task<DateTime> GetLocaltime()
        {
            try
            {
                // Offset of the device time zone from UTC in hours, e.g. five and a half hours
                // gives 5.5, sent as "?offsettime=5.5" to the same endpoint used for the list.
                TimeSpan timeZoneOffset = System.TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                double hourDiff = timeZoneOffset.TotalHours;
                string url = Config.GetMyWorkFromHome;

                string parameterURL = "?offsettime=" + hourDiff;

                StringBuilder message = new StringBuilder();

                var data = await ServiceProvider.GetHttpService().GetAsync<WFHDateResponse>(parameterURL, url, message, true);

                if (data != null && data.GetType() == typeof(WFHDateResponse) && data.success)
                {
                    // Stored globally because GetWFHList compares request dates with this value
                    // when setting Cancel.
                    App.WFHCurrentDate = data.LocalDate;
                    return data.LocalDate;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    // On failure the device time is returned, but App.WFHCurrentDate keeps its
                    // previous value, so cancel checks go on using that.
                    return DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                // Any exception also yields the device time and leaves App.WFHCurrentDate
                // unchanged.
                return DateTime.Now;
            }
        }

        public async Task<ObservableCollection<WorkFromHomeDetail>> GetWFHList(string StartDate, string EndDate)
        {
            try
            {

                // The finally block resets this flag on every exit, including the early returns
                // and the catch.
                OperationInProgress = true;
                String empid;
                // A non-empty Empid selects another employee's list; otherwise the signed-in
                // user's id is used.
                if (!string.IsNullOrEmpty(Empid))
                {
                    empid = Empid;
                }
                else
                {
                    empid = Config.UserId;

                }

                string url = Config.GetMyWorkFromHome;
                string param = "?empId=" + empid + "&startDate=" + StartDate + "&endDate=" + EndDate;

                StringBuilder message = new StringBuilder();

                var data = await ServiceProvider.GetHttpService().GetAsync<WorkFromHomeDetailList>(param, url, message, true);

                if (data != null && data.GetType() == typeof(WorkFromHomeDetailList) && data.empWorkFromHomeResponse != null && data.empWorkFromHomeResponse.message == "Success")
                {
                    // A null workFromHomeDetails makes this constructor throw, which the catch
                    // turns into an empty collection.
                    ObservableCollection<WorkFromHomeDetail> wfhList = new ObservableCollection<WorkFromHomeDetail>(data?.empWorkFromHomeResponse?.workFromHomeDetails);
                    // Newest request first.
                    var sortedwFHList = wfhList.OrderByDescending(w => w.requestDate).ToList();
                    if (sortedwFHList.Count > 0)
                    {
                        // The loop walks the unsorted collection, but the sorted list holds the
                        // same objects, so the Cancel flags set here show up in what is returned.
                        foreach (var wfh in wfhList)
                        {
                            if (wfh.approvalStatus == "Submitted")
                            {
                                // Only the date parts are compared: a submitted request dated
                                // today or later by the server date gets Cancel true, e.g. one for
                                // tomorrow is cancellable and one for yesterday is not.
                                if (wfh.requestDate.Date >= App.WFHCurrentDate.Date)
                                {
                                    wfh.Cancel = true;
                                }
                                else
                                {
                                    wfh.Cancel = false;
                                }
                            }
                            else
                            {
                                // Requests in any other approval status are never cancellable.
                                wfh.Cancel = false;
                            }

                        }
                    }

                    return sortedwFHList.ToObservableCollection();
                }
                else
                {
                    // A failed call returns an empty collection, which the loaders show as no data
                    // unless the device is offline.
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<WorkFromHomeDetail>();
                }

            }
            catch (Exception)
            {
                return new ObservableCollection<WorkFromHomeDetail>();
            }
            finally
            { OperationInProgress = false; }

        }
        #endregion
        private async void SetImages()
        {
            try
            {

                // The cached local image is used only while no background is set yet.
                string bg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!String.IsNullOrEmpty(bg) && Background == null)
                {
                    Background = ImageSource.FromFile(bg);
                }

                // After the consistency check, the path from GetBackgroundImage replaces the
                // cached image whenever it is non-empty.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var bgLocation = await GetBackgroundImage(ScreenID_for_bg);
                if (!String.IsNullOrEmpty(bgLocation))
                {
                    Background = ImageSource.FromFile(bgLocation);
                }
            }
            catch (Exception) { }
        }
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // The icon colour is read from secure storage under the screen id; a missing key
                // gives an empty string.
                var iconColor = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // Requests the image at the fixed "320X" size; any exception falls back to
                // App.BgAppReport().
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, iconColor, "320X");
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }
    }
}
