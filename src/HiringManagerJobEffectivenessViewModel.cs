/*
 * Backs a feedback screen for one employee, where the signed-in supervisor either fills in an
 * overall feedback form or sees that feedback was already given. The constructor stores the
 * employee id and name, hides the form, then starts AssignDataToProperties. That method copies the
 * signed-in user's details and asks the server, through GetFeedbackSubmitted, whether feedback
 * exists, and the answer sets SubmittedMsg and IsFormVisible as a pair. AddOverallFeedbakc posts
 * the filled-in list and reports the outcome as text in Result. SetImages and GetBackgroundImage
 * load the screen background, first from a local copy and then from the server.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class HiringManagerJobEffectivenessViewModel : BaseViewModel
    {
        #region Constructor
        public HiringManagerJobEffectivenessViewModel(string empid, string empname)
        {
            // Must be set before AssignDataToProperties runs, because the submitted check puts
            // F_EmpID into its query string.
            F_EmpID = empid;
            F_EmpName = empname;
            // Hides the form while the submitted check is in flight, overriding the field's
            // initial true; without this the form would be visible for feedback that was already
            // given.
            IsFormVisible = false;
            // Not awaited, so the constructor returns before the server answers and the visibility
            // flags change later.
            AssignDataToProperties();
            // Within this class NoInternet is set only here, once, at construction.
            IsNetworkReachable();
                
        }
        #endregion

        #region Constants

        /// <summary>
        /// Screen key for the background image; it is passed to the image lookups and used by
        /// GetBackgroundImage as the secure-storage key for the stored image version.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        /// <summary>
        /// Local folder that GetImageLocal searches for a cached background.
        /// </summary>
        const string Folder_name = "Images";

        #endregion

        #region Properties

        ImageSource _background;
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

        ImageSource _userphoto;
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
        string _username;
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
        string _emplyeeId;
        public string EmployeeId
        {
            get { return _emplyeeId; }
            set
            {
                if (_emplyeeId != value)
                {
                    _emplyeeId = value;
                    OnPropertyChanged(nameof(EmployeeId));
                }
            }
        }
        /// <summary>
        /// Spinner flag for the background download, kept apart from OperationInProgress; only
        /// GetBackgroundImage sets it, and only on a first download.
        /// </summary>
        bool _imageoperations;
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged(nameof(ImageOperationInProgress));
                }
            }
        }
        string _errormessage;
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
        string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }
    
        string _result;
        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        private bool _isFormVisible=true;

        public bool IsFormVisible
        {
            get { return _isFormVisible; }
            set
            {
                if (_isFormVisible != value)
                {
                    _isFormVisible = value;
                    OnPropertyChanged(nameof(IsFormVisible));
                }
            }
        }

        /// <summary>
        /// True when the server reports this employee's feedback as already submitted; it is set as
        /// the opposite of IsFormVisible.
        /// </summary>
        bool _submittedmsg;
        public bool SubmittedMsg
        {
            get { return _submittedmsg; }
            set
            {
                if (_submittedmsg != value)
                {
                    _submittedmsg = value;
                    OnPropertyChanged(nameof(SubmittedMsg));
                }
            }
        }


        /// <summary>
        /// Employee being reviewed; sent as employeeId in the submitted check.
        /// </summary>
        string _empid;
        public string F_EmpID
        {
            get { return _empid; }
            set
            {
                if (_empid != value)
                {
                    _empid = value;
                    OnPropertyChanged(nameof(F_EmpID));
                }
            }
        }

        string _empname;
        public string F_EmpName
        {
            get { return _empname; }
            set
            {
                if (_empname != value)
                {
                    _empname = value;
                    OnPropertyChanged(nameof(F_EmpName));
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Copies the signed-in user's photo, name and id, then sets SubmittedMsg and IsFormVisible
        /// as opposites from the server check. GetFeedbackSubmitted catches its own errors and
        /// returns false on any failure, so a failed or offline check shows the form rather than
        /// the submitted message.
        /// </summary>
        async void AssignDataToProperties()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            EmployeeId = User.Id;

            var result = await GetFeedbackSubmitted();

            if(result == true)
            {
                SubmittedMsg = true;
                IsFormVisible = false;
            }
            else
            {
                SubmittedMsg = false;
                IsFormVisible = true;

            }
        }

        /// <summary>
        /// Posts the whole feedback list as one serialised body and turns the reply into
        /// user-facing text in Result. A ResponseData reply gives the success text when successflag
        /// is true and the generic error text otherwise. An exception is logged and leaves Result
        /// unchanged. OperationInProgress is cleared afterwards on both the normal path and the
        /// logged path.
        /// </summary>
        public async System.Threading.Tasks.Task AddOverallFeedbakc(List<SupervisorFeedback> OverallFeedback)
        {
            try
            {
                OperationInProgress = true;
                var Url = Config.InsertOverallFeedback;
                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(HttpMethod.Post, Common.Serialise(OverallFeedback), Url, message, true, true);
                if (response != null && response.GetType() == typeof(ResponseData))
                {
                    if (response != null)
                    {
                        if (response.successflag)
                        {
                            Result = "Form submitted successfully";
                        }
                        else
                        {
                            Result = "Some error occured. Please check later!";
                        }
                    }
                }
                else
                {
                    // Reached only when response is null or of another type; a null response
                    // gets the generic error text.
                    Message = response != null ? response.message : "Some error occured. Please check later!";
                    Result = Message;
                }
            }
            catch (System.Exception ex)
            {
                Models.Config.WriteLogInfo("Supervisor overall feedback", ex.Message, "", "", "AddingOverallFeedbakc", "");
            }
            OperationInProgress = false;
        }

        /// <summary>
        /// Asks the server whether this supervisor already gave feedback for F_EmpID. Returns true
        /// only when a reply arrives with successflag set; a null reply, a false flag or any
        /// exception all return false. The finally block clears OperationInProgress on every exit,
        /// including the early returns.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetFeedbackSubmitted()
        {
            try
            {
                OperationInProgress = true;
                var Url = Config.GetFeedbackSubmit;
                // Example: F_EmpID "E1" and Config.UserId "S1" give
                // "?employeeId=E1&supervisorId=S1"; the values are not encoded here.
                string parameters = string.Concat("?employeeId=", F_EmpID, "&supervisorId=",Config.UserId);


                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<ResponseData>(parameters, Url, message, true, true);
                if (response != null && response.successflag == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        /// <summary>
        /// Shows a locally cached background first, but only if none is set yet. It then runs the
        /// consistency check and replaces the image with the server one when a non-empty path comes
        /// back. Any exception is swallowed, leaving Background as it was.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string src = await GetImageTask.GetImageLocal(ScreenID_for_bg, Folder_name);
                if (!string.IsNullOrEmpty(src) && Background == null)
                {
                    Background = ImageSource.FromFile(src);

                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var imgsrc = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(imgsrc))
                {
                    Background = ImageSource.FromFile(imgsrc);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// NoInternet becomes true when the device reports no network and false otherwise; the
        /// early return keeps the two assignments exclusive.
        /// </summary>
        private void IsNetworkReachable()
        {
            var networkalert = DependencyService.Get<IDeviceState>();
            if (!networkalert.isNetworkReachable(false))
            {
                NoInternet = true;
                return;
            }
            NoInternet = false;
        }

        /// <summary>
        /// Fetches the background for screenid, passing the version stored under that key in secure
        /// storage, or an empty string when there is none. Only when no version is stored is the
        /// download treated as first-time and ImageOperationInProgress raised. On any exception the
        /// spinner is cleared and App.BgAppReport() is returned as the fallback.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool Operation = false;
                var OldVersion = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (OldVersion == string.Empty)
                {
                    ImageOperationInProgress = true;
                    Operation = true;
                }
                var src = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, OldVersion, Config.Scale);
                // The spinner is only cleared if it was set here; the catch clears it too.
                if (Operation)
                {
                    ImageOperationInProgress = false;
                }
                return src;
            }
            catch (System.Exception)
            {
                ImageOperationInProgress = false;
                return App.BgAppReport();

            }
        }
        #endregion
    }
}
