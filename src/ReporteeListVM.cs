/*
 * Loads the people who report to the signed-in user and exposes them to a bound view. The
 * constructor copies the user's photo, name and id and records whether the network is reachable.
 * It then starts two unawaited async loads: SetImages for the screen background and GetMyReportee
 * for the list. GetMyReportee calls the reportee service with Config.UserId and sorts the result
 * by employee name. It also sets the flags the view uses to choose between the list, an
 * empty-state image, and an offline or service-error message. Each property raises PropertyChanged
 * only when the new value differs, which for images and lists means a different instance.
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
    public class ReporteeListVM : BaseViewModel
    {
        public ReporteeListVM()
        {

            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            NoreporteesImage = CommonSettings.Noreportees;
            Noreportees = false;

            // When offline, the empty-state and service-error flags are forced off so only the
            // offline state applies. GetMyReportee still runs below, but because NoInternet is
            // set, its failure branch will not raise NoService.
            if (!(DependencyService.Get<IDeviceState>().isNetworkReachable(false)))
            {
                NoInternet = true;
                Noreportees = false;
                NoService = false;
            }
            else
            {
                NoInternet = false;
            }
            // Both calls return at their first await, so the constructor finishes before the
            // background or the list is loaded. SetImages is async void, and the Task from
            // GetMyReportee is not kept here.
            SetImages();
            GetMyReportee();
        }

        #region Properties

        /// <summary>
        /// Screen id passed to GetImageTask, and also the secure-storage key read in
        /// GetBackgroundImage to pick this screen's background.
        /// </summary>
        public const string ScreenID_for_bg = "9";

        #region Private Variables

        private string _errormessage;
        private ImageSource _userphoto;
        private string _reportOfUser;
        private string _username;
        private string _userid;
        private ImageSource _background = null;
        private List<ReporteeDetail> reporteeLists;
        private bool _noreportees;
        private string _noreporteesImage;
        private bool _noService;
        private string _noSerMessage;

        #endregion

        #region Public Properties
        /// <summary>
        /// Userphoto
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
        ///  UserId
        /// </summary>
        public string UserId
        {
            get
            {
                return _userid;
            }

            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    this.OnPropertyChanged("UserId");
                }
            }
        }
        public ImageSource Background
        {
            get
            {
                return this._background;
            }

            set
            {
                if (this._background != value)
                {
                    this._background = value;
                    this.OnPropertyChanged("Background");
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

        public string ReportOfUser
        {
            get
            {
                return _reportOfUser;
            }

            set
            {
                if (_reportOfUser != value)
                {
                    _reportOfUser = value;
                    this.OnPropertyChanged("ReportOfUser");
                }
            }
        }

        /// <summary>
        /// PropertyChanged fires only for a different list instance; adding to or removing from the
        /// same List notifies nothing, which is why GetMyReportee assigns new lists.
        /// </summary>
        public List<ReporteeDetail> ReporteeLists
        {
            get
            {
                return this.reporteeLists;
            }

            set
            {
                if (this.reporteeLists != value)
                {
                    this.reporteeLists = value;
                    this.OnPropertyChanged("ReporteeLists");
                }
            }
        }
        public bool Noreportees
        {
            get
            {
                return _noreportees;
            }

            set
            {
                if (_noreportees != value)
                {
                    _noreportees = value;
                    this.OnPropertyChanged("Noreportees");
                }
            }
        }

        public string NoreporteesImage
        {
            get
            {
                return this._noreporteesImage;
            }

            set
            {
                if (this._noreporteesImage != value)
                {
                    this._noreporteesImage = value;
                    this.OnPropertyChanged("NoreporteesImage");
                }
            }
        }

        public bool NoService
        {
            get
            {
                return _noService;
            }

            set
            {
                if (_noService != value)
                {
                    _noService = value;
                    this.OnPropertyChanged("NoService");
                }
            }
        }

        public string NoServMessage
        {
            get
            {
                return _noSerMessage;
            }

            set
            {
                if (_noSerMessage != value)
                {
                    _noSerMessage = value;
                    this.OnPropertyChanged("NoServMessage");
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// A locally cached image is used only while no background is set yet. Next the
        /// inconsistency check runs for this screen, and the path from GetBackgroundImage replaces
        /// the background when it is non-empty. Any exception is caught and ignored, leaving the
        /// current background in place.
        /// </summary>
        private async void SetImages()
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
        /// Reads the value stored under the screen id in secure storage, or an empty string when
        /// the key is absent. It passes that value to GetImageTask.GetImage along with the Config
        /// app id, version and scale. Any exception returns App.BgAppReport() instead, so callers
        /// always receive a string.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string currenthashforbackground = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, currenthashforbackground, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }

        public async Task<MyReportees> GetMyReportee()
        {
            // Both error holders are cleared before the call, so a non-empty App.errorMessage
            // afterwards was set while this call was awaiting.
            App.errorMessage = "";
            NoServMessage = "";

            // The finally block clears this on every path. That includes an exception from
            // GetAsync, which is not caught here and surfaces through the returned Task.
            OperationInProgress = true;
            App.IsModuleServiceUp = true;
            try
            {
                string url = Config.getSwipeReporteeUrl;
                string extAPIQueryString = "?supervisorId=" + Config.UserId;
                System.Text.StringBuilder message = new System.Text.StringBuilder();

                // message is handed to GetAsync; its text becomes ErrorMessage only when no usable
                // result comes back.
                MyReportees result = await ServiceProvider.GetHttpService().GetAsync<MyReportees>(extAPIQueryString, url, message, true);
                // The exact type comparison rejects both null and any subtype of MyReportees.
                if ((result != null) && (result.GetType() == typeof(MyReportees)))
                {
                    // If reporteeDetails is null, ReporteeLists keeps its previous value. On a new
                    // instance that value is null, which leads to Noreportees = true below.
                    if (result.reporteeDetails != null)
                    {
                        ReporteeLists = result.reporteeDetails.reporteeDetail;
                        // Sorts ascending by empName; OrderBy is stable, so equal names keep the
                        // service's order. ToList creates a new instance, so PropertyChanged fires
                        // twice in these two lines.
                        ReporteeLists = (ReporteeLists != null && ReporteeLists.Count > 0) ? ReporteeLists.OrderBy(o => o.empName).ToList() : ReporteeLists;
                    }
                    // A service error takes precedence: NoService is raised and Noreportees is
                    // left as it was. For example, three reportees plus errorMessage "timeout"
                    // give NoServMessage "timeout" followed by a newline and the fixed suffix.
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
                        Noreportees = true;
                    }
                    return result;
                }
                else
                {
                    // Failure path. When offline, only ErrorMessage is set and NoService stays
                    // false. Otherwise, message text containing "ServiceUnavailable" selects the
                    // back-end text, and anything else selects the generic text.
                    this.ErrorMessage = message.ToString();
                    if (!(this.NoInternet))
                    {
                        NoService = true;
                        if (this.ErrorMessage.Contains("ServiceUnavailable"))
                        {
                            NoServMessage = "Back-end service not available. Please try later";
                        }
                        else
                        {
                            NoServMessage = "Some error occured.Please try later";
                        }
                    }
                }
                // Each failure leaves an empty list rather than null for bindings, and returns
                // null to the caller.
                ReporteeLists = new List<ReporteeDetail>();
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
