/*
 * Backs the comp-off screens. It loads the signed-in employee's comp-off history and turns it into
 * a date-sorted list plus pending and approved counts. It also supplies the fixed menu and tab
 * labels, fetches eligible dates and posts new requests. Each of the three comp-off requests
 * targets Config.GetCompoffUrl, raises OperationInProgress while it runs, and on failure copies
 * the HTTP service's message into ErrorMessage. The constructor records user details and network
 * state once and starts the background image load without waiting. Callers then await
 * InitialiseViewModel, or refresh, to fill Historydata, data and the counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LiteDB;
using Plugin.SecureStorage;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Compoffhistory = JalveTo.Models.Compoffhistory;
using Hrmsresponse = JalveTo.Models.Hrmsresponse;


namespace JalveTo.ViewModels
{
    public class CompOffViewModel : BaseViewModel
    {
        #region --Public properties--
        /// <summary>
        /// Screen key passed to the image helpers; GetBackgroundImage also uses it as the
        /// secure-storage key for the stored background version.
        /// </summary>
        public const string ScreenID_for_bg = "20";
        private List<Compoffdetails> lstItems = new List<Compoffdetails>();
        private ImageSource _userphoto;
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
        private string _username;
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
        private string _userid;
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

        private bool _SeperatorVisible;
        public bool SeperatorVisible
        {
            get { return _SeperatorVisible; }
            set
            {
                if (_SeperatorVisible != value)
                {
                    _SeperatorVisible = value;
                    OnPropertyChanged(nameof(SeperatorVisible));
                }
            }
        }

        private ImageSource _background;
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

        private ObservableCollection<CompOff> _CompOff;
        public ObservableCollection<CompOff> CompOff
        {
            get { return _CompOff; }
            set
            {
                if (_CompOff != value)
                {
                    _CompOff = value;
                    OnPropertyChanged(nameof(CompOff));
                }
            }
        }

        private ObservableCollection<CompOff> _CompOffDetails;
        public ObservableCollection<CompOff> CompOffDetails
        {
            get { return _CompOffDetails; }
            set
            {
                if (_CompOffDetails != value)
                {
                    _CompOffDetails = value;
                    OnPropertyChanged(nameof(CompOffDetails));
                }
            }
        }
        private string _errormessage;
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

        private bool _operations;
        public bool OperationInProgress
        {
            get { return _operations; }
            set
            {
                if (_operations != value)
                {
                    _operations = value;
                    OnPropertyChanged(nameof(OperationInProgress));
                }
            }
        }
        private string _MyTextColor;



        private ObservableCollection<Compoffhistory> _Historydata;
        private List<Compoffhistory> _data;

        private string _PendingCount;
        private string _ApprovedCount;




        /// <summary>
        /// The network check runs only here, so NoInternet keeps the state seen at construction.
        /// SetImages is async void and is not awaited, so the background can arrive after the
        /// constructor has returned.
        /// </summary>
        public CompOffViewModel()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
            NoPendingImage = CommonSettings.NoPendingRegImage;
            SetImages();
        }

        /// <summary>
        /// Awaits the history load, then derives the separator flag, the sorted list and both count
        /// strings from that one collection.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            Historydata = await GetHistory();
            // GetHistory returns an empty collection rather than null when the request fails, so
            // Count can be read here. The separator is hidden when there is no history or when the
            // device was offline at construction.
            if (Historydata.Count < 1 || NoInternet)
            {
                SeperatorVisible = false;
            }
            else
            {
                SeperatorVisible = true;
            }

            if (Historydata != null)
            {
                // data is a separate newest-first list ordered by date, while Historydata keeps
                // the order the server sent.
                data = Historydata.OrderByDescending(x => x.date).ToList();
                // The backing fields are written directly, which skips the setters, so the two
                // notifications below are raised by hand. For example, three PEN entries and one
                // APP entry give "Pending -  3" and "Approved - 1"; entries with any other status
                // count in neither.
                _PendingCount = "Pending -  " + Historydata.Where(a => a.status == "PEN").ToList().Count;
                _ApprovedCount = "Approved - " + Historydata.Where(a => a.status == "APP").ToList().Count;
                OnPropertyChanged("PendingCount");
                OnPropertyChanged("ApprovedCount");
            }

        }

        /// <summary>
        /// Bindings always read the fixed colour from the getter; a set only stores the value in
        /// _MyTextColor and raises the notification when it differs.
        /// </summary>
        public string MyTextColor
        {
            get
            {

                return "#00FF00";
            }
            set
            {
                if (_MyTextColor != value)
                {
                    _MyTextColor = value;
                    OnPropertyChanged("MyTextColor");
                }
            }
        }

        public ObservableCollection<Compoffhistory> Historydata
        {
            get { return _Historydata; }
            set
            {
                if (_Historydata != value)
                {
                    _Historydata = value;
                    OnPropertyChanged("Historydata");
                }
            }
        }

        public List<Compoffhistory> data
        {
            get { return _data; }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    OnPropertyChanged("data");
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one notifies on every set, even when the value is
        /// unchanged.
        /// </summary>
        public string PendingCount
        {
            get => _PendingCount;
            set
            {
                _PendingCount = value;
                OnPropertyChanged("PendingCount");
            }
        }

        public string ApprovedCount
        {
            get => _ApprovedCount;
            set
            {
                _ApprovedCount = value;
                OnPropertyChanged("ApprovedCount");
            }
        }

        private string _NoPendingImage;
        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged(nameof(NoPendingImage));
                }
            }
        }
        private bool _isCountNull;
        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged(nameof(IsCountNull));
                }
            }
        }


        #endregion
        #region --Methods--

        /// <summary>
        /// Reruns the whole load, so the history, the sorted list and the counts are rebuilt from a
        /// fresh server reply.
        /// </summary>
        public async Task refresh()
        {
            await InitialiseViewModel();
        }

        /// <summary>
        /// Builds a new collection on each call with the eight labels in display order; only the
        /// type field of each CompOff is set.
        /// </summary>
        public ObservableCollection<CompOff> GetCompOff()
        {
            ObservableCollection<CompOff> Values = new ObservableCollection<CompOff>();
            Values.Add(new CompOff() { type = "WORK FROM HOME" });
            Values.Add(new CompOff() { type = "COMP-OFF" });
            Values.Add(new CompOff() { type = "LEAVE" });
            Values.Add(new CompOff() { type = "TELECOMMUTING CLEARENCE" });
            Values.Add(new CompOff() { type = "TRAVEL CLEARENCE FORM" });
            Values.Add(new CompOff() { type = "GENERATE SALARY CERTIFICATE" });
            Values.Add(new CompOff() { type = "EMPLOYMENT VERIFICATION CERTIFICATE" });
            Values.Add(new CompOff() { type = "NO DUE CLEARACE FORM" });
            return Values;
        }

        /// <summary>
        /// Three tab labels in display order, built fresh on each call.
        /// </summary>
        public ObservableCollection<CompOff> GetCompOffDetails()
        {
            ObservableCollection<CompOff> Values = new ObservableCollection<CompOff>();
            Values.Add(new CompOff() { type = "REQUEST" });
            Values.Add(new CompOff() { type = "HISTORY" });
            Values.Add(new CompOff() { type = "STATUS" });
            return Values;
        }
        #endregion

        #region --Compoff master data--

        /// <summary>
        /// Asks the comp-off endpoint for ELGIBLE_DATES for Config.UserId. The reply must be
        /// exactly a CompoffModel; a null reply or any other runtime type returns null, with
        /// ErrorMessage taken from the text the HTTP service wrote into message. There is no catch,
        /// so an exception from the HTTP call reaches the caller, while the finally block still
        /// clears OperationInProgress.
        /// </summary>
        public async Task<CompoffModel> GetCompoffModules()
        {
            OperationInProgress = true;
            try
            {
                var baseuri = Config.GetCompoffUrl;

                var relativeurl = "?employeeId=" + Config.UserId + "&operation=ELGIBLE_DATES";


                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<CompoffModel>(relativeurl, baseuri, message);

                if (response != null && response.GetType() == typeof(CompoffModel))
                {
                    return response;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return null;
                }
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Uses the same request shape as GetCompoffModules with operation COMPOFF_HISTORY. A reply
        /// whose hrmsresponse is null also counts as failure, and each failure yields an empty
        /// collection instead of null.
        /// </summary>
        public async Task<ObservableCollection<Compoffhistory>> GetHistory()
        {
            OperationInProgress = true;
            try
            {
                var baseuri = Config.GetCompoffUrl;
                var relativeurl = "?employeeId=" + Config.UserId + "&operation=COMPOFF_HISTORY";
                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<CompHistory>(relativeurl, baseuri, message);
                if (response != null && response.GetType() == typeof(CompHistory) && response.hrmsresponse != null)
                {
                    // Copies the server's compoffhistory list into a new observable collection in
                    // the order it was received.
                    return new ObservableCollection<Compoffhistory>(response?.hrmsresponse.compoffhistory);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<Compoffhistory>();
                }
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts the serialised request as the body to the comp-off URL with no query string, and
        /// returns only the inner hrmsresponse. Unlike the GET calls, it accepts any non-null reply
        /// without checking its type; a null reply returns null with ErrorMessage set.
        /// </summary>
        public async Task<Hrmsresponse> SubmitCompoff(CompoffRequestResults submitdata)
        {
            OperationInProgress = true;
            try
            {
                var baseuri = Config.GetCompoffUrl; ;
                var message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().PostAsync<CompoffResponse>(
                    HttpMethod.Post,
                    Common.Serialise(submitdata),
                    baseuri,
                    message);
                if (response != null)
                {
                    return response.hrmsresponse;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return null;
                }
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion

        #region --Images--

        /// <summary>
        /// Shows the background in two steps: first a locally stored image, then whatever
        /// GetBackgroundImage returns, which replaces the first when non-empty. The catch keeps
        /// exceptions inside this async void method, which the constructor cannot await; Background
        /// then keeps whatever was last assigned.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                // local Images

                //FOR BG
                string bgimage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                // The Background == null check keeps the local copy from replacing a background
                // that is already set.
                if (!string.IsNullOrEmpty(bgimage) && Background == null)
                {
                    Background = ImageSource.FromFile(bgimage);

                }// FOR BG


                // Awaited before GetBackgroundImage, so the remote lookup starts only after this
                // check completes.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string bg = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(bg))
                {
                    Background = ImageSource.FromFile(bg);
                }

            }
            catch (Exception e)
            {
            }

        }


        /// <summary>
        /// Reads the stored version for the screen from secure storage, using an empty string when
        /// no key exists. It passes that version, with the app id, app version and Config.Scale, to
        /// GetImageTask.GetImage and returns the file path it gives. Only a first download, with no
        /// stored version, raises OperationInProgress. Any exception returns App.BgAppReport()
        /// instead, and the finally block clears OperationInProgress on every exit.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {

            try
            {
                bool IsImageOps_running = false;
                string currentversion = CrossSecureStorage.Current.HasKey(screenid)
                   ? CrossSecureStorage.Current.GetValue(screenid)
                   : "";

                if (currentversion == string.Empty)
                { OperationInProgress = true; IsImageOps_running = true; }


                var temp = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, currentversion, Config.Scale);

                if (IsImageOps_running)
                { OperationInProgress = false; }
                return temp;
            }
            catch (Exception ex)
            {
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
