/*
 * Lets the signed-in user raise an incident ticket. The constructor sets the network flag, the
 * user's photo, name and id, and the seat location, each with a fallback, and then starts loading
 * the background. GetModules reads incident-creation data from the service with a GET.
 * GetIncidentDetails posts a new incident to the same address, taking the map id from Incident and
 * the other fields from its arguments, and reports the outcome in Message. OperationInProgress is
 * shared by these calls and by the background download.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;


namespace JalveTo
{
    public class IncidentViewModel : BaseViewModel
    {
        #region Constants

        public const string ScreenID_for_bg = "22";
        const string Folder_name = "Images";

        #endregion

        #region Constructor
        public IncidentViewModel()
        {
            var networkalert = DependencyService.Get<IDeviceState>();
            if (!networkalert.isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
                
            }
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            // When User.Name is null, User.ADUserName is used instead; an empty-string name is
            // kept as it is.
            if (UserName == null)
            {
                UserName = User.ADUserName;

            }
            // Null and empty seat locations both fall back to the placeholder text "Seat
            // Location".
            SeatLoc = EmpProfile.MyProfile.seatLocation;
            if ((SeatLoc == null) || (SeatLoc == ""))
            {
                SeatLoc = "Seat Location";
            }
            // Not awaited, so construction finishes before the background appears.
            SetImages();
        }
        #endregion
        #region Properties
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
        string _userid;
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

        string _SeatLoc;
        public string SeatLoc
        {
            get { return _SeatLoc; }
            set
            {
                if (_SeatLoc != value)
                {
                    _SeatLoc = value;
                    OnPropertyChanged(nameof(SeatLoc));
                }
            }
        }

        ImageSource _background;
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
                    OnPropertyChanged(nameof(Background));
                }
            }
        }
        /// <summary>
        /// Selected ticket detail; GetIncidentDetails reads its MapId when submitting.
        /// </summary>
        private IsolveTktDetail _Incident = new IsolveTktDetail();
        public IsolveTktDetail Incident
        {
            get
            {
                return _Incident;
            }
            set
            {
                if (_Incident != value)
                {
                    _Incident = value;
                    OnPropertyChanged(nameof(Incident));
                }
            }
        }
        /// <summary>
        /// Outcome text set by GetIncidentDetails on both success and failure.
        /// </summary>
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
        #endregion
        #region Methods

        /// <summary>
        /// Sends a GET with an empty parameter string to the incident-creation address and returns
        /// the reply as it is, including null when the service gives nothing back. There is no
        /// catch, so exceptions reach the caller, but the finally block still clears
        /// OperationInProgress.
        /// </summary>
        public async System.Threading.Tasks.Task<IncidentCreation> GetModules()
        {
            OperationInProgress = true;
            try
            {
                var Url = Config.getIsolveIncidentCreate;

                string parameters = "";


                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<IncidentCreation>(parameters, Url, message, true, true, false, false);
                if (response != null && response.GetType() == typeof(IncidentCreation) && response.IsolveTktDetailsResp != null && response.IsolveTktDetailsResp.IsolveTktDetails != null)
                {
                    int count = response.IsolveTktDetailsResp.IsolveTktDetails.Count;
                    return response;
                }
                return response;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Builds an IncidentInput from the arguments plus Incident.MapId as a string, then posts
        /// it serialised. MapId is read before the try, outside its error handling. For an incident
        /// value INC1, Message becomes "Your incident INC1 has been created". A null reply or any
        /// exception gives "Please try again later". OperationInProgress is raised only after the
        /// input is built and is cleared after the try/catch.
        /// </summary>
        public async System.Threading.Tasks.Task GetIncidentDetails(string consumer, string CallerId, string SeatNumber, string MachineId, string Description)
        {
            int id = Incident.MapId;
            string mapid = id.ToString();
            try
            {
                IncidentInput input = new IncidentInput();
                input.IS = new IS
                {
                    consumer = consumer,
                    CallerId = CallerId,
                    MapId = mapid,
                    SeatNumber = SeatNumber,
                    MachineId = MachineId,
                    Description = Description

                };
                OperationInProgress = true;
                // Same address that GetModules reads from, used here with POST.
                var Url = Config.getIsolveIncidentCreate;
                var message = new StringBuilder();
                var response= await ServiceProvider.GetHttpService().PostAsync<IncidentOutput>(HttpMethod.Post,Tasks.Common.Serialise(input), Url, message, true, true);
                if (response != null)
                    {

                        // Assumes ISolveIncident is present; if not, the exception is logged and
                        // Message asks the user to try again.
                        string SubmittedIncidentValue = response.ISolveIncident.ISolveIncidentValue;
                        Message = "Your incident " + SubmittedIncidentValue + " has been created";
                    }
                    else
                    {
                        Message = "Please try again later";

                    
                    }
                
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetIncidentDetails", ex.Message, "", "", "IncidentViewModel", "");
                Message = "Please try again later";

            }
            OperationInProgress = false;
        }

        /// <summary>
        /// Shows a locally cached background only if none is set yet, then runs the consistency
        /// check and replaces it with the server image when one comes back. Exceptions are logged.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string src = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg, Folder_name);
                if (!string.IsNullOrEmpty(src) && Background == null)
                {
                    Background = ImageSource.FromFile(src);

                }
                await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var imgsrc = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(imgsrc))
                {
                    Background = ImageSource.FromFile(imgsrc);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("SetImages", ex.Message, "", "", "IncidentViewModel", "");
            }
        }

        /// <summary>
        /// Raises OperationInProgress only when secure storage holds no version for screenid, which
        /// marks a first download. The finally block clears OperationInProgress on every exit, even
        /// when this call did not raise it. An exception is logged and App.BgAppReport() is
        /// returned.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool Operation = false;
                var OldVersion = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                if (OldVersion == string.Empty)
                {
                    OperationInProgress = true;
                    Operation = true;
                }
                var src = await Tasks.GetImageTask.GetImage(Config.Appid, Config.Version, screenid, OldVersion, Config.Scale);
                if (Operation)
                {
                    OperationInProgress = false;
                }
                return src;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetBackgroundImage", ex.Message, "", "", "IncidentViewModel", "");
                return App.BgAppReport();

            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion
    }
}
