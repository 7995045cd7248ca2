/*
 * Loads the signed-in employee's weekly feedback forms for a list page and keeps the page's state
 * flags in step with each load. The constructor copies user details, checks connectivity, raises
 * IsProgressing and starts GetCandidateWorkReport, which awaits GetEmployeeWeeklyReportList;
 * RefreshCommand runs the same fetch for pull-to-refresh. The fetch first checks the hire date
 * with IsValidToGenareteForms, then calls the service. When the Active forms do not match the
 * previous and current week, it recomputes every status with UpdateRecords, starts a PUT of that
 * list and shows it. Week boundaries come from the device's date, with weeks starting on Monday,
 * and IsMessage and IsMainGrid are always set as opposites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class EmpWeeklyReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Screen key passed to the secure-storage lookup and the image calls in GetBackgroundImage
        /// and SetImages.
        /// </summary>
        public const string ScreenID_for_bg = "9";

        private ImageSource _background;
        private ImageSource _userphoto;
        private string _username;
        private string _emplyeeId;
        private string _selectedEmplyeeId;
        private string _selectedEmplyeeName;
        private bool _imageoperations;
        private string _errormessage;
        private bool _isProgressing = false;
        private bool _isRefreshing = false;
        private bool _isMessage = false;
        private bool _isMainGrid = true;
        private Command _refreshCommand;
        /// <summary>
        /// Default text for the message panel: the hire-date paths leave it unchanged, while an
        /// empty or failed service reply replaces it with "No Data Found".
        /// </summary>
        private string _message = "You don't have any weekly forms";
        /// <summary>
        /// Set to "Gray" only when the service returns at least one form, and not set back on later
        /// empty loads.
        /// </summary>
        private string _Seperatorcolor = "Transparent";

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
                    OnPropertyChanged("UserName");
                }
            }
        }

        public string EmployeeId
        {
            get
            {
                return _emplyeeId;
            }
            set
            {
                if (_emplyeeId != value)
                {
                    _emplyeeId = value;
                    OnPropertyChanged("EmployeeId");
                }
            }
        }
        public string SelectedEmployeeId
        {
            get
            {
                return _selectedEmplyeeId;
            }
            set
            {
                if (_selectedEmplyeeId != value)
                {
                    _selectedEmplyeeId = value;
                    OnPropertyChanged("SelectedEmployeeId");
                }
            }
        }
        public string SelectedEmployeeName
        {
            get
            {
                return _selectedEmplyeeName;
            }
            set
            {
                if (_selectedEmplyeeName != value)
                {
                    _selectedEmplyeeName = value;
                    OnPropertyChanged("SelectedEmployeeName");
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
                    OnPropertyChanged("ImageOperationInProgress");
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

        /// <summary>
        /// Every load assigns a new list instead of editing this one, so the setter always raises
        /// EmployeeWeeklyReportItems when results arrive.
        /// </summary>
        private List<EmployeeWeeklyReport> _employeeWeeklyReportItems = new List<EmployeeWeeklyReport>();

        public bool IsProgressing
        {
            get { return _isProgressing; }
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
            get { return _isRefreshing; }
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
            get { return _isMainGrid; }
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
        public string Seperatorcolor {
            get
            {
                return _Seperatorcolor;
            }
            set
            {
                if (_Seperatorcolor != value)
                {
                    _Seperatorcolor = value;
                    OnPropertyChanged("Seperatorcolor");
                }
            }
        }

        /// <summary>
        /// Runs PulltoRefresh; it is created in the constructor, so it is not null once
        /// construction ends.
        /// </summary>
        public Command RefreshCommand
        {
            get { return _refreshCommand; }
        }


        /// <summary>
        /// Loading starts in the constructor, so the list fills in asynchronously after the page
        /// binds; IsProgressing is cleared once the load ends.
        /// </summary>
        public EmpWeeklyReportViewModel()
        {
            AssignDataToProperties();
            // Sets NoInternet from the device-state service, but the load below still runs when
            // the device is offline.
            IsNetworkReachable();
            IsProgressing = true;
            _refreshCommand = new Command(PulltoRefresh);
            GetCandidateWorkReport();
        }

        public List<EmployeeWeeklyReport> EmployeeWeeklyReportItems
        {
            get
            {
                return _employeeWeeklyReportItems;
            }
            set
            {
                if (_employeeWeeklyReportItems != value)
                {
                    _employeeWeeklyReportItems = value;
                    OnPropertyChanged("EmployeeWeeklyReportItems");
                }
            }
        }

        /// <summary>
        /// Copies image, name and id from User; EmployeeId is later written as created_by and
        /// modified_by in GetWeeks.
        /// </summary>
        void AssignDataToProperties()
        {
            this.UserPhoto = User.Image;
            this.UserName = User.Name;
            this.EmployeeId = User.Id;
        }

        /// <summary>
        /// Passes true so the shared OperationInProgress flag is not raised at the start, leaving
        /// IsRefreshing as the indicator. The fetch's catch turns errors inside its try block into
        /// an empty list, so IsRefreshing is cleared after such a failure too.
        /// </summary>
        async void PulltoRefresh()
        {
            EmployeeWeeklyReportItems = await GetEmployeeWeeklyReportList(true);
            IsRefreshing = false;
        }
        /// <summary>
        /// Initial load started by the constructor: it logs and rethrows any exception from the
        /// fetch, and the finally block clears IsProgressing in both cases.
        /// </summary>
        public async void GetCandidateWorkReport()
        {
            try
            {

                EmployeeWeeklyReportItems = await GetEmployeeWeeklyReportList();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Survey Employee weekly Report", ex.Message, "", "", "GetCandidateWorkReport", "");
                throw;
            }
            finally
            {
                IsProgressing = false;
            }

        }

        /// <summary>
        /// Shows the locally stored background first, but only when none is set yet, then runs the
        /// consistency check. It replaces the background with the path from GetBackgroundImage when
        /// that path is non-empty; exceptions are swallowed, so the current background stays.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string localbg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(localbg) && Background == null)
                {
                    Background = ImageSource.FromFile(localbg);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string src = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(src))
                {
                    Background = ImageSource.FromFile(src);
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Sets NoInternet to the inverse of the reachability result, once, from the constructor.
        /// </summary>
        private void IsNetworkReachable()
        {
            //Check Internet connectivity
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                NoInternet = true;
            else
                NoInternet = false;
        }

        /// <summary>
        /// Reads the stored image path for the screen id from secure storage, using "" when the key
        /// is absent, and passes it to GetImageTask.GetImage. ImageOperationInProgress is raised
        /// only when no path was stored and is lowered after the call. On any exception the flag is
        /// cleared and App.BgAppReportDetails() supplies the path instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                Boolean running = false;
                // A key that holds an empty string is treated the same as a missing key by the
                // check below.
                string path = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (path == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                string path1 = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, path, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return path1;
            }
            catch (Exception)
            {
                ImageOperationInProgress = false;
                return App.BgAppReportDetails();
            }
        }
        /// <summary>
        /// True only when there are at least two Active forms and every one starts on the previous
        /// or the current Monday. Example, with current Monday M: forms starting M-7 and M pass;
        /// forms starting M and M-14 fail, and so does a single form starting M. An empty list
        /// fails, so a reply with no Active form leads to UpdateRecords.
        /// </summary>
        bool IsCurrentStatusValid(List<EmployeeWeeklyReport> activeList)
        {
            DateTime today = DateTime.Today;
            // DayOfWeek counts Sunday as 0, so this steps back to the Sunday on or before today,
            // and the next line adds one day. Example: on a Wednesday (3) it goes back 3 days to
            // Sunday, then forward to Monday. On a Sunday (0) it does not move, so the Monday used
            // is tomorrow.
            int offsetToMonday = (int)today.DayOfWeek;
            DateTime monday1 = today.AddDays(-offsetToMonday);
            DateTime monday = monday1.AddDays(+1);

            // These Mondays are built from DateTime.Today and so fall at midnight; a week_start_dt
            // carrying a time of day never equals them.
            DateTime Prev_monday = monday.AddDays(-7);
            DateTime th_monday = monday.Date;
            DateTime next_monday = monday.AddDays(+7);

            string completestatus = WorkStatus.Active.ToString();
            Boolean isvalid = true;

            if (activeList.Count < 2)
            {
                isvalid = false;
                return isvalid;
            }
            foreach (EmployeeWeeklyReport item in activeList)
            {
                // A single form outside the two-week window makes the result false. The loop runs
                // on, but later matches cannot set it back to true.
                if (Prev_monday.Date == item.week_start_dt || th_monday.Date == item.week_start_dt)
                {
                    completestatus = WorkStatus.Active.ToString();
                    continue;
                }
                else
                    isvalid = false;
            }
            return isvalid;
        }

        /// <summary>
        /// Recomputes form_status for every record and returns new copies in the same order,
        /// leaving the input list unchanged. The checks run in order: Completed stays Completed, a
        /// start on the previous or current Monday gives Active, a start on or after next Monday
        /// gives Upcoming, and anything else gives Expired. Example, with current Monday M: M-7
        /// gives Active, M+7 gives Upcoming and M-14 gives Expired. M+3 also gives Expired, because
        /// it neither equals a window Monday nor reaches M+7.
        /// </summary>
        private List<EmployeeWeeklyReport> UpdateRecords(List<EmployeeWeeklyReport> items)
        {
            List<EmployeeWeeklyReport> model = new List<EmployeeWeeklyReport>();

            // Same Monday arithmetic as IsCurrentStatusValid: on a Sunday the current Monday is
            // the following day.
            DateTime today = DateTime.Today;
            int offsetToMonday = (int)today.DayOfWeek;
            DateTime monday1 = today.AddDays(-offsetToMonday);
            DateTime monday = monday1.AddDays(+1);

            DateTime Prev_monday = monday.AddDays(-7);
            DateTime th_monday = monday.Date;
            DateTime next_monday = monday.AddDays(+7);

            string completestatus = WorkStatus.Active.ToString();

            foreach (EmployeeWeeklyReport item in items)
            {

                // Completed is checked first, so a finished form keeps its status even when its
                // week falls in the Active window.
                if (item.form_status == WorkStatus.Completed.ToString())
                {
                    completestatus = WorkStatus.Completed.ToString();
                }
                else if (Prev_monday.Date == item.week_start_dt || th_monday.Date == item.week_start_dt)
                {
                    completestatus = WorkStatus.Active.ToString();
                }
                else if (next_monday.Date <= item.week_start_dt)
                {
                    completestatus = WorkStatus.Upcoming.ToString();
                }
                else
                {
                    completestatus = WorkStatus.Expired.ToString();
                }

                // week_desc is kept from the incoming record, and modified_date is stamped with the
                // device clock.
                model.Add(new EmployeeWeeklyReport
                {
                    id = item.id,
                    employee_id = item.employee_id,
                    employee_name = item.employee_name,
                    week_start_dt = item.week_start_dt,
                    week_end_dt = item.week_end_dt,
                    week_desc = item.week_desc,
                    form_status = completestatus,
                    category = item.category,
                    created_date = item.created_date,
                    created_by = item.created_by,
                    modified_date = DateTime.Now,
                    modified_by = item.modified_by
                });
            }
            return model;
        }

        /// <summary>
        /// Fetches the employee's forms and sets the page flags for each outcome, returning an
        /// empty list whenever nothing is shown. The steps are: stop when hiredDate is empty, stop
        /// when the hire date rules out forms, call the service, then return either the server list
        /// or the statuses recomputed by UpdateRecords. Errors inside the try, such as a hiredDate
        /// that cannot be parsed, are swallowed and give an empty list, with IsMessage and
        /// IsMainGrid left as they were.
        /// </summary>
        public async Task<List<EmployeeWeeklyReport>> GetEmployeeWeeklyReportList(Boolean pullrefresh = false)
        {
            // Pull-to-refresh relies on IsRefreshing instead, so the shared flag is raised only
            // for other loads; the finally block lowers it either way.
            if (!pullrefresh)
            {
                OperationInProgress = true;
            }

            string _EmployeeId = User.Id;
            try
            {
                if (!string.IsNullOrEmpty(EmpProfile.MyProfile.hiredDate))
                {
                    // Convert.ToDateTime parses with the current culture, so the stored hiredDate
                    // string must be in a format that culture accepts.
                    if (!IsValidToGenareteForms(Convert.ToDateTime(EmpProfile.MyProfile.hiredDate)))
                    {
                        IsMessage = true;
                        IsMainGrid = false;
                        return new List<EmployeeWeeklyReport>();
                    }
                    else
                    {
                        IsMessage = false;
                        IsMainGrid = true;
                    }

                    string path = Config.GetEmployeeWeeklyFeedbackReport;

                    // employeeId comes from Config.UserId, while employeeName is the UserName
                    // copied from User in the constructor.
                    string getrpt = "?employeeId="
                        + Config.UserId
                        + "&employeeName=" + UserName
                       + "&empDOJ=" + EmpProfile.MyProfile.hiredDate;

                    System.Text.StringBuilder message = new System.Text.StringBuilder();
                    EmployeeWeeklyReportList l = await ServiceProvider.GetHttpService().GetAsync<EmployeeWeeklyReportList>(getrpt, path, message, true, true, false, false);
                    List<EmployeeWeeklyReport> currentWeeklyFeedback = new List<EmployeeWeeklyReport>();

                    // The exact type check means a null reply, or a reply of any other type, takes
                    // the "No Data Found" branch.
                    if (l != null && l.GetType() == typeof(EmployeeWeeklyReportList))
                    {
                        if (l.jalveto_weekly_data != null && l.jalveto_weekly_data.Count > 0)
                        {
                            OperationInProgress = false;
                            Seperatorcolor = "Gray";

                            // The literal "Active" equals WorkStatus.Active.ToString(), so this
                            // selects the same status that UpdateRecords writes.
                            List<EmployeeWeeklyReport> activeList = l.jalveto_weekly_data.Where(x => x.form_status == "Active").ToList();
                            if (!IsCurrentStatusValid(activeList))
                            {
                                List<EmployeeWeeklyReport> updateList = UpdateRecords(l.jalveto_weekly_data);


                                System.Text.StringBuilder build = new System.Text.StringBuilder();
                                // The request is started without being awaited; the recomputed
                                // list is returned at once and does not depend on the server's
                                // reply.
                                Task<ResponseData> task = ServiceProvider.GetHttpService().PostAsync<ResponseData>(
                                    HttpMethod.Put, Tasks.Common.Serialise(updateList), Config.UpdateEmployeeWeeklyFeedback, build, true, true);

                                return updateList;
                            }
                            else
                                return l.jalveto_weekly_data;
                        }
                        else
                        {
                            OperationInProgress = false;
                            Message = "No Data Found";
                            IsMessage = true;
                            IsMainGrid = false;
                            return new List<EmployeeWeeklyReport>();
                        }
                    }
                    else
                    {
                        OperationInProgress = false;
                        Message = "No Data Found";
                        IsMessage = true;
                        IsMainGrid = false;
                        return new List<EmployeeWeeklyReport>();
                    }
                }
                else
                {
                    // Without a hire date no request is made, and the current Message is shown in
                    // place of the list.
                    OperationInProgress = false;
                    IsMessage = true;
                    IsMainGrid = false;
                    return new List<EmployeeWeeklyReport>();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return new List<EmployeeWeeklyReport>();
        }

        /// <summary>
        /// All three checks must pass. It fails when joining is before Config.EffectiveDate, when
        /// the window of Config.dateRange months plus 7 days after joining ended before today, or
        /// when the first Monday after joining is still in the future.
        /// </summary>
        bool IsValidToGenareteForms(DateTime EmployeejoingDate)
        {
            if (EmployeejoingDate < Config.EffectiveDate)
                return false;

            //Get to the end date limit
            DateTime endDate = EmployeejoingDate.AddMonths(Config.dateRange);
            // Example: with a range of 3 months, joining on the 10th keeps the window open until
            // the 10th three months later, plus 7 days.
            endDate = endDate.AddDays(7);
            if (endDate.Date < DateTime.Now.Date)
                return false;

            // These offsets land on the next Monday strictly after the date: Monday adds 7,
            // Tuesday 6, through to Sunday, which adds 1. Example: joining on a Wednesday adds 5
            // and reaches the following Monday, so someone who joins on a Monday waits a full
            // week.
            string day = EmployeejoingDate.DayOfWeek.ToString();
            int sundayOfferset;
            switch (day)
            {
                case "Monday":
                    sundayOfferset = 7;
                    break;
                case "Tuesday":
                    sundayOfferset = 6;
                    break;
                case "Wednesday":
                    sundayOfferset = 5;
                    break;
                case "Thursday":
                    sundayOfferset = 4;
                    break;
                case "Friday":
                    sundayOfferset = 3;
                    break;
                case "Saturday":
                    sundayOfferset = 2;
                    break;
                case "Sunday":
                    sundayOfferset = 1;
                    break;
                default:
                    sundayOfferset = 0;
                    break;
            }

            // Compares against the current time, not only today's date, unlike the end-of-window
            // check above.
            if (EmployeejoingDate.AddDays(sundayOfferset) > DateTime.Now)
                return false;

            return true;
        }
        /// <summary>
        /// Builds one week record per Monday-to-Friday span, starting with the first Monday after
        /// joining and stopping once a span's Friday is at or after now. The records are new (id
        /// 0), carry the selected employee and the signed-in EmployeeId as creator, and are
        /// labelled "Week 1", "Week 2" and so on. Because the loop is do-while, at least one week
        /// is added even when the joining date is in the future.
        /// </summary>
        private List<EmployeeWeeklyReport> GetWeeks(DateTime EmployeejoingDate)
        {

            DateTime joiningdate = EmployeejoingDate;

            DateTime betweenDate = joiningdate;
            DateTime currDate = joiningdate;
            DateTime today = DateTime.Now;

            List<EmployeeWeeklyReport> items = new List<EmployeeWeeklyReport>();
            int weeks = 0;
            do
            {
                // Each pass starts from the previous Monday, or from the joining date on the first
                // pass, so the offset below always moves on to the next Monday.
                currDate = betweenDate;

                string day = currDate.DayOfWeek.ToString();
                int sundayOfferset;
                switch (day)
                {
                    case "Monday":
                        sundayOfferset = 7;
                        break;
                    case "Tuesday":
                        sundayOfferset = 6;
                        break;
                    case "Wednesday":
                        sundayOfferset = 5;
                        break;
                    case "Thursday":
                        sundayOfferset = 4;
                        break;
                    case "Friday":
                        sundayOfferset = 3;
                        break;
                    case "Saturday":
                        sundayOfferset = 2;
                        break;
                    case "Sunday":
                        sundayOfferset = 1;
                        break;
                    default:
                        sundayOfferset = 0;
                        break;
                }
                weeks++;
                // Example: joining on a Wednesday makes Week 1 run from the next Monday to that
                // Friday; the next pass starts from that Monday and adds 7 to make Week 2.
                betweenDate = currDate.AddDays(sundayOfferset);
                currDate = betweenDate.AddDays(4);

                DateTime thisday = DateTime.Today;
                int offsetToMonday = (int)thisday.DayOfWeek;
                DateTime monday1 = thisday.AddDays(-offsetToMonday);
                DateTime monday = monday1.AddDays(+1);

                DateTime Prev_monday = monday.AddDays(-7);
                DateTime th_monday = monday.Date;
                DateTime next_monday = monday.AddDays(+7);

                string weekday = "Week " + weeks;
                string status = WorkStatus.Active.ToString();

                // Unlike UpdateRecords there is no Completed branch here, so generated weeks are
                // only Active, Upcoming or Expired.
                if (Prev_monday.Date == betweenDate.Date || th_monday.Date == betweenDate.Date)
                {
                    status = WorkStatus.Active.ToString();
                }
                else if (next_monday.Date <= betweenDate.Date)
                {
                    status = WorkStatus.Upcoming.ToString();
                }
                else
                {
                    status = WorkStatus.Expired.ToString();
                }

                items.Add(new EmployeeWeeklyReport
                {
                    id = 0,
                    employee_id = SelectedEmployeeId,
                    employee_name = SelectedEmployeeName,
                    week_start_dt = betweenDate.Date,
                    week_end_dt = currDate.Date,
                    week_desc = weekday,
                    form_status = status,
                    category = "",
                    created_date = DateTime.Now,
                    created_by = EmployeeId,
                    modified_date = DateTime.Now,
                    modified_by = EmployeeId,
                });
            }
            while (currDate < today);
            // Enumerable.OrderByDescending is stable and each call becomes the new primary key, so
            // the last call decides the order. Active weeks come first, then Completed, then
            // Expired, then the rest (Upcoming), and each group keeps week order.
            return items.OrderByDescending(item => item.form_status == WorkStatus.Expired.ToString()).OrderByDescending(item => item.form_status == WorkStatus.Completed.ToString()).OrderByDescending(item => item.form_status == WorkStatus.Active.ToString()).ToList();

        }


    }
}
