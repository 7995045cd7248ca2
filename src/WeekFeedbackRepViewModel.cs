/*
 * Shows one reportee's weekly feedback forms to the signed-in supervisor and keeps the form
 * statuses current. The constructor takes the reportee's id, photo, name and joining date, copies
 * the supervisor's name and id from User, and records network state. It then starts
 * GetSupervisorWeekForms without awaiting it; RefreshCommand runs the same load for
 * pull-to-refresh. GetSupervisorWeeklyFeedbackList first checks through IsValidToGenareteForms
 * that the joining date falls in the form period, then fetches the forms. When the Active forms
 * don't match the current weeks, UpdateRecords recomputes every status from today and the list is
 * sent back with an unawaited PUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class WeekFeedbackRepViewModel: BaseViewModel
    {
        public WeekFeedbackRepViewModel(SupervisorReportee supervisor)
        {
            // These values and EmpDOJ must be set before GetSupervisorWeekForms starts, because
            // the request query is built from them.
            EmployeeId = supervisor.EMP_ID;
            UserPhoto = supervisor.EMP_PHOTO;
            // The parts are joined with single spaces, so an empty or null middle name leaves a
            // double space: "A", "" and "B" give "A  B".
            UserName = supervisor.EMP_FIRST_NAME + " " + supervisor.EMP_MIDDLE_NAME + " " + supervisor.EMP_LAST_NAME;
            
            this.EmpDOJ = supervisor.EMP_DOJ;

            AssignDataToProperties();
            IsNetworkReachable();
            // Raised before the load starts; GetSupervisorWeekForms clears it in its finally
            // block.
            IsProgressing = true;
            _refreshCommand = new Command(PulltoRefresh);
            // This is an async void call, so the constructor returns before the forms arrive.
            GetSupervisorWeekForms();            
        }

        /// <summary>
        /// Screen id for the GetImageTask calls, and also the secure-storage key read in
        /// GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        /// <summary>
        /// Default empty-state text. GetSupervisorWeeklyFeedbackList replaces it with "No Data
        /// Found" when the service returns nothing, and nothing here restores the default.
        /// </summary>
        private string _message = "You don't have any weekly forms";
        private DateTime _empDOJ;
        private ImageSource _background = null;
        private ImageSource _userphoto;
        private string _username;
        private string _emplyeeId;
        private string _supervisorName;
        private string _supervisorEmployeeId;
        private string _selectedEmplyeeId;
        private string _selectedEmplyeeName;
        /// <summary>
        /// Stays "Transparent" until a non-empty result arrives, then becomes "Gray".
        /// </summary>
        private string _Seperatorcolor = "Transparent";
        private bool _imageoperations;
        private string _errormessage;
        private bool _isProgressing;
        private bool _isRefreshing;
        /// <summary>
        /// The load sets IsMainGrid and IsMessage as an opposite pair, switching the view between
        /// the list and Message.
        /// </summary>
        private bool _isMainGrid = true;
        private bool _isMessage;
        private Command _refreshCommand;

        /// <summary>
        /// Starts as an empty list so bindings have a collection before the first load completes.
        /// </summary>
        private List<SupervisorWeeklyFeedback> _supervisorWeeklyFeedbackItems = new List<SupervisorWeeklyFeedback>();

        /// <summary>
        /// List of SupervisorWeeklyFeedback items
        /// </summary>
        public List<SupervisorWeeklyFeedback> SupervisorWeeklyFeedbackItems
        {
            get
            {
                return _supervisorWeeklyFeedbackItems;
            }

            set
            {
                if (_supervisorWeeklyFeedbackItems != value)
                {
                    _supervisorWeeklyFeedbackItems = value;
                    OnPropertyChanged("SupervisorWeeklyFeedbackItems");
                }
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// EmployeeDOJ
        /// </summary>
        public DateTime EmpDOJ
        {
            get
            {
                return _empDOJ;
            }

            set
            {
                if (_empDOJ != value)
                {
                    _empDOJ = value;
                    this.OnPropertyChanged("EmpDOJ");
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
                    this.OnPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// UserPhoto
        /// </summary>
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
                    this.OnPropertyChanged("UserPhoto");
                }
            }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {
            get
            {
                return _username;
            }

            set
            {
                if (_username != value)
                {
                    _username = value;
                    this.OnPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// EmployeeId
        /// </summary>
        public string EmployeeId
        {
            get
            {
                return this._emplyeeId;
            }

            set
            {
                if (_emplyeeId != value)
                {
                    _emplyeeId = value;
                    this.OnPropertyChanged("EmployeeId");
                }
            }
        }

        /// <summary>
        /// SupervisorName
        /// </summary>
        public string SupervisorName
        {
            get
            {
                return _supervisorName;
            }

            set
            {
                if (_supervisorName != value)
                {
                    _supervisorName = value;
                    this.OnPropertyChanged("SupervisorName");
                }
            }
        }

        /// <summary>
        /// SupervisorEmployeeId
        /// </summary>
        public string SupervisorEmployeeId
        {
            get
            {
                return _supervisorEmployeeId;
            }

            set
            {
                if (_supervisorEmployeeId != value)
                {
                    _supervisorEmployeeId = value;
                    this.OnPropertyChanged("SupervisorEmployeeId");
                }
            }
        }

        /// <summary>
        /// SelectedEmployeeId
        /// </summary>
        public string SelectedEmployeeId
        {
            get
            {
                return this._selectedEmplyeeId;
            }

            set
            {
                if (_selectedEmplyeeId != value)
                {
                    _selectedEmplyeeId = value;
                    this.OnPropertyChanged("SelectedEmployeeId");
                }
            }
        }

        /// <summary>
        /// SelectedEmployeeName
        /// </summary>
        public string SelectedEmployeeName
        {
            get
            {
                return this._selectedEmplyeeName;
            }

            set
            {
                if (_selectedEmplyeeName != value)
                {
                    _selectedEmplyeeName = value;
                    this.OnPropertyChanged("SelectedEmployeeName");
                }
            }
        }

        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }

            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    this.OnPropertyChanged("ImageOperationInProgress");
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
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public string Seperatorcolor
        {
            get
            {
                return _Seperatorcolor;
            }

            set
            {
                if (_Seperatorcolor != value)
                {
                    _Seperatorcolor = value;
                    this.OnPropertyChanged("Seperatorcolor");
                }
            }
        }

        public bool IsProgressing
        {
            get
            {
                return _isProgressing;
            }

            set
            {
                if (_isProgressing != value)
                {
                    _isProgressing = value;
                    OnPropertyChanged("IsProgressing");
                }
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }

            set
            {
                if (_isRefreshing != value)
                {
                    _isRefreshing = value;
                    OnPropertyChanged("IsRefreshing");
                }
            }
        }

        public bool IsMainGrid
        {
            get
            {
                return _isMainGrid;
            }

            set
            {
                if (_isMainGrid != value)
                {
                    _isMainGrid = value;
                    OnPropertyChanged("IsMainGrid");
                }
            }
        }

        public bool IsMessage
        {
            get
            {
                return _isMessage;
            }

            set
            {
                if (_isMessage != value)
                {
                    _isMessage = value;
                    OnPropertyChanged("IsMessage");
                }
            }
        }

        public Command RefreshCommand
        {
            get { return _refreshCommand; }
        }

        private void AssignDataToProperties()
        {
            // The supervisor fields come from the signed-in User, while the constructor argument
            // supplies the reportee whose forms are listed.
            SupervisorName = User.Name;
            SupervisorEmployeeId = User.Id;

        }
        /// <summary>
        /// Passes pullrefresh true so OperationInProgress is not raised at the start, then clears
        /// IsRefreshing once the list has been replaced.
        /// </summary>
        private async void PulltoRefresh()
        {
            SupervisorWeeklyFeedbackItems = await GetSupervisorWeeklyFeedbackList(true);

            IsRefreshing = false;
        }

        /// <summary>
        /// GetSupervisorWeekForms
        /// </summary>
        public async void GetSupervisorWeekForms()
        {
            // The finally clears IsProgressing on success or failure. Because the method is async
            // void, a rethrown exception goes to the synchronization context rather than to a
            // caller.
            try
            {
                this.SupervisorWeeklyFeedbackItems = await GetSupervisorWeeklyFeedbackList();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                IsProgressing = false;
            }

        }

        /// <summary>
        /// A cached local image is used only while no background is set. The inconsistency check
        /// then runs, and a non-empty path from GetBackgroundImage replaces the background.
        /// Exceptions are caught and ignored.
        /// </summary>
        async void SetImages()
        {
            try
            {
                var localImagePath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(localImagePath))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(localImagePath);
                    }
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string staticbgimgpath = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(staticbgimgpath))
                {
                    Background = ImageSource.FromFile(staticbgimgpath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only records reachability; the constructor goes on to load forms whether or not the
        /// device is online.
        /// </summary>
        private void IsNetworkReachable()
        {
            if (!(DependencyService.Get<IDeviceState>().isNetworkReachable(false)))
            {
                NoInternet = true;
                return;
            }
            else
            {
                NoInternet = false;
            }

        }

        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // Records whether this call raised ImageOperationInProgress, so that on success
                // only that call clears it.
                bool running = false;
                string storedImageUrl = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // The progress flag is shown only on first download, when no image URL is stored
                // for this screen; a refresh of an existing image stays silent.
                if (storedImageUrl == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                var imagePath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storedImageUrl, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }

                return imagePath;
            }
            catch (Exception)
            {
                // Cleared unconditionally, even when this call did not raise the flag; the
                // fallback path comes from App.BgAppReport().
                ImageOperationInProgress = false;
                return App.BgAppReport();
            }
        }

        /// <summary>
        /// Returns true only when at least two Active forms exist and each starts exactly on this
        /// week's Monday or the Monday before. Otherwise the caller recomputes every status.
        /// </summary>
        private bool IsCurrentStatusValid(List<SupervisorWeeklyFeedback> activeList)
        {
            var today = DateTime.Today;

            // DayOfWeek counts Sunday as 0, so SundayToDate is the latest Sunday on or before
            // today and MondayToDate is the day after it. On a Wednesday (3), SundayToDate is
            // today minus 3 and MondayToDate is today minus 2. On a Sunday (0), MondayToDate is
            // tomorrow.
            int todayInt = (int)today.DayOfWeek;
            DateTime SundayToDate = today.AddDays(-todayInt);
            DateTime MondayToDate = SundayToDate.AddDays(1);

            // LastSundayStart holds the Monday seven days before MondayToDate, and LastMondayStart
            // is MondayToDate itself; these are the two starts treated as current.
            DateTime LastSundayStart = MondayToDate.AddDays(-7);
            DateTime LastMondayStart = MondayToDate.Date;
            DateTime NextMondayEnd = MondayToDate.AddDays(7);

            var newStatus = WorkStatus.Active.ToString();
            bool flag = true;
            // Fewer than two Active forms, including none, always counts as out of date.
            if (activeList.Count < 2) { flag = false; return flag; }
            foreach (var item in activeList)
            {

                // Exact equality, so a week_start_dt carrying a time of day never matches. On a
                // Wednesday, forms starting this Monday and last Monday give true; adding one from
                // two weeks back gives false.
                if (LastSundayStart.Date == item.week_start_dt || LastMondayStart.Date == item.week_start_dt) { newStatus = WorkStatus.Active.ToString(); }
                else { flag = false; }
            }
            return flag;
        }

        private List<SupervisorWeeklyFeedback> UpdateRecords(List<SupervisorWeeklyFeedback> items)
        {
            // Each record is rebuilt with all fields copied except form_status, which is
            // recomputed here, and modified_date, which is set to the current time.
            List<SupervisorWeeklyFeedback> updatedItems = new List<SupervisorWeeklyFeedback>();
            var today = DateTime.Today;
            int todayInt = (int)today.DayOfWeek;
            DateTime SundayToDate = today.AddDays(-todayInt);
            DateTime MondayToDate = SundayToDate.AddDays(1);

            DateTime LastSundayStart = MondayToDate.AddDays(-7);
            DateTime LastMondayStart = MondayToDate.Date;
            DateTime NextMondayEnd = MondayToDate.AddDays(7);

            var newStatus = WorkStatus.Active.ToString();
            foreach (var item in items)
            {
                // Checks run in this order. Completed stays Completed; a start on last or this
                // Monday becomes Active; a start on or after next Monday becomes Upcoming. Any
                // other start becomes Expired, including one between this Monday and next. On a
                // Wednesday, a non-Completed form that started three weeks ago becomes Expired.
                if (item.form_status == WorkStatus.Completed.ToString()) { newStatus = WorkStatus.Completed.ToString(); }
                else if (LastSundayStart.Date == item.week_start_dt || LastMondayStart.Date == item.week_start_dt) { newStatus = WorkStatus.Active.ToString(); }
                else if (NextMondayEnd.Date <= item.week_start_dt) { newStatus = WorkStatus.Upcoming.ToString(); }
                else { newStatus = WorkStatus.Expired.ToString(); }

                updatedItems.Add(new SupervisorWeeklyFeedback
                {
                    id = item.id,
                    employee_id = item.employee_id,
                    employee_name = item.employee_name,
                    week_start_dt = item.week_start_dt,
                    week_end_dt = item.week_end_dt,
                    week_desc = item.week_desc,
                    form_status = newStatus,
                    category = item.category,
                    created_date = item.created_date,
                    created_by = item.created_by,
                    modified_date = DateTime.Now,
                    modified_by = item.modified_by
                });
            }

            return updatedItems;

        }
        public async Task<List<SupervisorWeeklyFeedback>> GetSupervisorWeeklyFeedbackList(bool pullrefresh = false)
        {
            // A pull refresh skips raising OperationInProgress; the finally block clears it on
            // every path either way.
            if (!pullrefresh)
            {

                OperationInProgress = true;
            }
            try
            {
                if (!string.IsNullOrEmpty(EmpDOJ.ToString("yyyy/MM/dd")))
                {
                    // When the joining date is outside the form period, the view switches to
                    // Message and no request is made. Message still holds the default text unless
                    // an earlier load replaced it.
                    if (!IsValidToGenareteForms(EmpDOJ.Date))
                    {
                        IsMessage = true;
                        IsMainGrid = false;
                        return new List<SupervisorWeeklyFeedback>();
                    }
                    IsMessage = false;
                    IsMainGrid = true;
                    string url = Config.GetEmployeeWeeklyFeedbackReport;
                    // The query carries the reportee's id, display name, joining date formatted
                    // with "yyyy/MM/dd", and isFeedback=1.
                    string extAPIQueryString = "?employeeId=" + EmployeeId + "&employeeName=" + UserName + "&empDOJ=" + EmpDOJ.ToString("yyyy/MM/dd") + "&isFeedback=1";

                    System.Text.StringBuilder message = new System.Text.StringBuilder();

                    SupervisorWeeklyFeedbackList result = await ServiceProvider.GetHttpService().GetAsync<SupervisorWeeklyFeedbackList>(extAPIQueryString, url, message, true);

                    List<SupervisorWeeklyFeedback> filteredList = new List<SupervisorWeeklyFeedback>();

                    // Success needs an exact SupervisorWeeklyFeedbackList with at least one row. A
                    // null, wrongly typed or empty result falls to the No Data Found branch.
                    if (result != null && result.GetType() == typeof(SupervisorWeeklyFeedbackList) && result.jalveto_weekly_data != null && result.jalveto_weekly_data.Count > 0)
                    {
                        OperationInProgress = false;
                        Seperatorcolor = "Gray";
                        // Only rows whose status is exactly "Active" take part in the check.
                        var activeList = result.jalveto_weekly_data.Where(x => x.form_status == "Active").ToList();


                        // When the Active rows don't match the current weeks, statuses are
                        // recomputed and the corrected list is returned at once. The PUT is not
                        // awaited and neither its result nor UpdatedMessage is read, so the shown
                        // list does not depend on the server accepting it.
                        if (!IsCurrentStatusValid(activeList))
                        {
                            var updatedlist = UpdateRecords(result.jalveto_weekly_data);
                            StringBuilder UpdatedMessage = new StringBuilder();
                            ServiceProvider.GetHttpService().PostAsync<ResponseData>(System.Net.Http.HttpMethod.Put, Tasks.Common.Serialise(updatedlist), Config.UpdateEmployeeWeeklyFeedback, UpdatedMessage, true, true);
                            return updatedlist;
                        }
                        else { return result.jalveto_weekly_data; }
                    }
                    else
                    {

                        OperationInProgress = false;
                        Message = "No Data Found";
                        IsMessage = true;
                        IsMainGrid = false;
                    }

                    return new List<SupervisorWeeklyFeedback>();
                }
                else
                {
                    OperationInProgress = false;
                    IsMessage = true;
                    IsMainGrid = false;
                    return new List<SupervisorWeeklyFeedback>();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and the method returns an empty list;
                // IsMessage and IsMainGrid keep their previous values.
                Config.WriteLogInfo("Supervisor weekly feedback", ex.Message, "", "", "List", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new List<SupervisorWeeklyFeedback>();
        }

        private bool IsValidToGenareteForms(DateTime EmployeejoingDate)
        {

            // A joining date before Config.EffectiveDate never yields forms.
            if (EmployeejoingDate < Config.EffectiveDate)
            {
                Console.WriteLine("Condition:EmployeeJoined before Effectivedate");
                return false;
            }
            else
            {
                //First validate for how many months we need to show the forms
                var twomonthsback = EmployeejoingDate.AddMonths(Config.dateRange).AddDays(7);
                // The cutoff is Config.dateRange months plus seven days after joining. On the
                // cutoff day forms are still allowed, and from the following day they are not.
                if (twomonthsback.Date < DateTime.Now.Date)
                {
                    Console.WriteLine("Condition:EmployeeJoined and 2 months already over");
                    return false;
                }
                //till given monthBack duration,forms should be generated                
                var dayName = EmployeejoingDate.DayOfWeek.ToString();
                // offset is the number of days from the joining day to the following Monday:
                // Monday 7, Tuesday 6, and so on down to Sunday 1. The joining date plus offset is
                // always a later Monday; joining on a Wednesday gives 5.
                int offset = 0;
                switch (dayName)
                {
                    case "Monday":
                        offset = 7;
                        break;
                    case "Tuesday":
                        offset = 6;
                        break;
                    case "Wednesday":
                        offset = 5;
                        break;
                    case "Thursday":
                        offset = 4;
                        break;
                    case "Friday":
                        offset = 3;
                        break;
                    case "Saturday":
                        offset = 2;
                        break;
                    case "Sunday":
                        offset = 1;
                        break;
                    default:
                        offset = 0;
                        break;
                }
                //Validate the respective employee has completed the first week from the Joining to determine the effectivity of form
                if (EmployeejoingDate.AddDays(offset) > DateTime.Now)
                {
                    Console.WriteLine("Condition:1 week as not yet reached");
                    return false;
                }
            }
            // Reached only when joining is on or after EffectiveDate, the cutoff has not passed,
            // and the first Monday after joining has begun. Because the caller passes a midnight
            // date and the comparison uses DateTime.Now, this holds from the start of that Monday.
            return true;
        }
    }
}
