/*
 * Backs a page that requests a reporting-manager change for one employee. InitialiseViewModel
 * copies comments, change date, supervisor name and ID, and user ID from the shared RMDetailsSet
 * into bindable properties, and starts the background load. refresh simply reruns it.
 * UpdateReportingManager serializes GetRMChangeBody, which reads userId, SupervisorId and the date
 * through effectiveDateConverted. It posts this to Config.RMUrlNew, and FormatResult puts the
 * response message or the error text into RMChange. Setting Date writes back into RMDetailsSet, so
 * the date is shared state rather than local to this view model.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Services;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class RMDetailPageViewModel: BaseViewModel
    {
        #region Fields

        int _newrequests;
        ImageSource _background;
        int _pendingrequests;
        /// <summary>
        /// Same key as RMSearchViewModel.ScreenID_for_bg, so both pages use the same background
        /// image and stored version.
        /// </summary>
        public const string ScreenID_for_bg = "13";
        string _errormessage;
        string _comments;
        bool _buttonval;
        string _value;
        string _managerName;
        string _supervisorid;
        public rmchnageResponse _rmchangeutput;
        DateTime _date;
        string _convdate;
        string _userId;
        string _rmchange;


        reporteeList _RmDetailView = new reporteeList();
        #endregion

        #region Properties

        public Xamarin.Forms.ImageSource Background
        {
            get => _background;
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
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }
        public reporteeList RmDetailView
        {
            get => _RmDetailView;
            set
            {
                if (_RmDetailView != value)
                {
                    _RmDetailView = value;
                    OnPropertyChanged("RmDetailView");
                }
            }
        }

        public string Comments
        {
            get => _comments;
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }
        public bool ButtonVal
        {
            get => _buttonval;
            set
            {
                if (_buttonval != value)
                {
                    _buttonval = value;
                    OnPropertyChanged("ButtonVal");
                }
            }
        }
        public string Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public string ManagerName
        {
            get => _managerName;
            set
            {
                if (_managerName != value)
                {
                    _managerName = value;
                    OnPropertyChanged("ManagerName");
                }
            }
        }
        public string SupervisorId
        {
            get => _supervisorid;
            set
            {
                if (_supervisorid != value)
                {
                    _supervisorid = value;
                    OnPropertyChanged("SupervisorId");
                }
            }
        }
        public rmchnageResponse RMChangeOutput
        {
            get => _rmchangeutput;
            set
            {
                if (_rmchangeutput != value)
                {
                    _rmchangeutput = value;
                    OnPropertyChanged("RMChangeOutput");
                }
            }
        }
        public DateTime Date
        {
            get => _date;
            set
            {
                if (_date != value)
                {
                    _date = value;
                    // Kept where refresh reads it back, so the picked date outlives the manager search.
                    RMDetailsSet.Changedate = value;
                    // ConvertedDate takes the default, culture-dependent DateTime text.
                    // effectiveDateConverted parses that text back.
                    ConvertedDate = value.ToString();
                    OnPropertyChanged("Date");
                }
            }
        }

        public string ConvertedDate
        {
            get => _convdate;
            set
            {
                if (_convdate != value)
                {
                    _convdate = value;
                    OnPropertyChanged("ConvertedDate");
                }
            }
        }
        public string userId
        {
            get => _userId;
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    OnPropertyChanged("userId");
                }
            }
        }
        public void refresh()
        {

            InitialiseViewModel();
        }
        #endregion

        #region Constructor.

        public RMDetailPageViewModel()
        {
        }

        #endregion

        #region InitMethods

        /// <summary>
        /// SetImages sets ButtonVal synchronously before its first await, so the button state is
        /// ready when this method continues. The image itself arrives later.
        /// </summary>
        public void InitialiseViewModel()
        {
            SetImages();
            Comments = RMDetailsSet.comments;
            // Passes through the Date setter, which also refreshes ConvertedDate. That setter
            // skips everything when the date is unchanged, which is why the next line assigns
            // ConvertedDate directly.
            Date = RMDetailsSet.Changedate;

            ConvertedDate = Date.ToString();
            Value = "downarrow.ico";
            // Two leading spaces pad the name. A SupervisorName of a single space, which SetImages
            // also treats as no selection, produces three spaces and becomes the --Select--
            // placeholder.
            ManagerName = "  " + RMDetailsSet.SupervisorName;
            if (ManagerName == "   ")
            {
                ManagerName = "  --Select--";
            }
            SupervisorId = RMDetailsSet.SupervisorID;
            userId = RMDetailsSet.userID;


        }
        /// <summary>
        /// Returns yyyy-MM-dd when the text parses, for example a culture string for 5 March
        /// becomes "...-03-05". Otherwise it returns the first 10 characters. Null text gives null,
        /// and text shorter than 10 characters makes Substring throw.
        /// </summary>
        public string effectiveDateConverted
        {
            get
            {
                string cdate = ConvertedDate;
                DateTime date;
                if (DateTime.TryParse(cdate, out date))
                    return date.ToString("yyyy-MM-dd");
                else
                    return cdate?.Substring(0, 10);
            }
        }
        /// <summary>
        /// true picks the up arrow and false the down arrow. InitialiseViewModel resets it to the
        /// down arrow.
        /// </summary>
        public void SetValue(bool val)
        {
            if (val == false)
            {
                Value = "downarrow.ico";
            }
            else
            {
                Value = "uparrow.ico";
            }

        }
        #endregion
        #region Public Methods

        #region ImageUtilities

        /// <summary>
        /// ButtonVal is false when SupervisorName is null, empty or a single space, and true
        /// otherwise. The background load then follows the same two-stage order as the other detail
        /// pages.
        /// </summary>
        async void SetImages()
        {
            try
            {

                if (string.IsNullOrEmpty(RMDetailsSet.SupervisorName) || RMDetailsSet.SupervisorName == " ")
                {
                    ButtonVal = false;
                }
                else
                {
                    ButtonVal = true;
                }

                string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(image) && Background == null)
                {
                    Background = ImageSource.FromFile(image);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string img = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(img))
                {
                    Background = ImageSource.FromFile(img);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// OperationInProgress is raised only when no version is stored, which covers the first
        /// download for this screen. The finally block clears it on every exit, including calls
        /// that never raised it. Any exception returns App.BgAppReport().
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                string version = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                if (version == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var img = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, version, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return img;
            }
            catch (Exception e)
            {
                return App.BgAppReport();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion

        #region RMChange EndPoint

        public string RMChange
        {
            get => _rmchange;
            set
            {
                if (_rmchange != value)
                {
                    _rmchange = value;
                    OnPropertyChanged(nameof(RMChange));
                }
            }
        }

        /// <summary>
        /// Any exception while building the body returns null, for example a null SupervisorId or a
        /// date string shorter than 10 characters. requesterId comes from User.Id, not from userId.
        /// </summary>
        public rmchnage GetRMChangeBody()
        {
            try
            {
                return new rmchnage
                {
                    rmchnageRequest = new rmchnageRequest
                    {
                        consumer = "JalveTo",
                        employeeId = userId,
                        effectiveDate = effectiveDateConverted,
                        supervisorId = SupervisorId.ToString(),
                        requesterId = User.Id
                    }
                };
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// FormatResult runs before the null check, so RMChange is updated on success and failure
        /// alike. Callers get three outcomes: the parsed result, null (with ErrorMessage set), or a
        /// new empty RMresult when an exception was caught. The finally block clears the busy flag
        /// in all three.
        /// </summary>
        public async Task<RMresult> UpdateReportingManager()
        {
            OperationInProgress = true;

            try
            {

                String url = Config.RMUrlNew;

                var message = new StringBuilder();
                 RMresult result = await ServiceProvider.GetHttpService().PostAsync<RMresult>(HttpMethod.Post, Common.Serialise(GetRMChangeBody()), url, message, true, true);

                FormatResult(result, message.ToString());

                if (result != null && result.GetType() == typeof(RMresult) && result != null)
                {
                    return result;

                }
                else
                {
                    ErrorMessage = message.ToString();
                    return result;
                }

            }
            catch (Exception e)
            {
            }
            finally
            {
                OperationInProgress = false;
            }
            return new RMresult();

        }
        #endregion
        /// <summary>
        /// For a non-null result, RMChange takes the response message only when that message is
        /// non-null; otherwise it keeps its earlier value. A null rmchnageResult throws here and
        /// lands in UpdateReportingManager's catch. For a null result, RMChange shows the HTTP
        /// service's error text.
        /// </summary>
        private void FormatResult(RMresult result, string message)
        {
            if (result != null)
            {
                if (result.rmchnageResult.message != null)
                {
                    RMChange = result.rmchnageResult.message;

                }
            }
            else
            {
                RMChange = message;
                return;
            }


        }


        #endregion
    }
}
