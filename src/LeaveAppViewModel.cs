/*
 * Backs the leave approval list screen by fetching the current user's pending leave requests from
 * the approval list service, exposing them as a bindable collection and loading the screen
 * background. InitialiseViewModel, also reached through refresh, starts SetImages without awaiting
 * it, so the background lookup runs alongside GetLeaveRequests. When the list arrives, its count
 * and the device network state decide between NoInternet and IsCountNull, so the view can tell an
 * offline result from a list that is simply empty. Each property setter raises change notification
 * only when the value actually changes.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using JalveTo.Tasks;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalveTo.Services;
using JalveTo.Models;
using System.Text;
using System.Net.Http;
using System.Collections.ObjectModel;

namespace JalveTo
{
    public class LeaveAppViewModel : BaseViewModel
    {
        private int _newrequests;
        private ImageSource _background;
        private int _pendingrequests;
        private string _errormessage;
        /// <summary>
        /// Screen id used as the key for the locally stored image and for the secure storage entry
        /// holding that image's eTag. LeaveApprovalDetailsModel uses the same id, so both screens
        /// read and refresh the same background.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        private string _NoPendingImage;
        private bool _isCountNull; //bool to diffrentiate null (spcl case) & valid counter

        public string ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public int NewRequests
        {
            get
            {
                return _newrequests;
            }
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged("NewRequests");
                }
            }
        }
        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }


        public int PendingRequests
        {
            get
            {
                return _pendingrequests;
            }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged("PendingRequests");
                }
            }
        }

        private ObservableCollection<LeavePendingRequest> _leaveRequests = new ObservableCollection<LeavePendingRequest>();
        public ObservableCollection<LeavePendingRequest> LeaveRequests
        {
            get
            {
                return _leaveRequests;
            }
            set
            {
                if (_leaveRequests != value)
                {
                    _leaveRequests = value;
                    OnPropertyChanged("LeaveRequests");
                }

            }
        }

        public string NoPendingImage
        {
            get { return _NoPendingImage; }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }

            }
        }

        public bool IsCountNull
        {
            get { return _isCountNull; }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }

            }
        }

        /// <summary>
        /// NoPendingImage is set once here from CommonSettings; nothing else in this class changes
        /// it.
        /// </summary>
        public LeaveAppViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }

        public async void InitialiseViewModel()
        {
            SetImages();
            // Every failure path of GetLeaveRequests returns an empty collection, never null, so
            // Count can be read directly below.
            LeaveRequests = await GetLeaveRequests();
            // An empty list can mean two things, and the network check separates them. With no
            // connectivity NoInternet is set and IsCountNull keeps its previous value. With a
            // reachable network the empty list is taken as nothing pending, so IsCountNull is set.
            if (LeaveRequests.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
            else
            {
                NoInternet = false;
                IsCountNull = false;
            }
        }
        /// <summary>
        /// Shows the locally stored background first, and only if none is shown yet. It then asks
        /// the image service for a newer copy and swaps it in when a non-empty path comes back. Any
        /// exception is swallowed, which leaves whatever background was already set.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string storelocation = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(storelocation) && Background == null)
                {
                    Background = ImageSource.FromFile(storelocation);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                var path = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(path))
                {
                    Background = ImageSource.FromFile(path);
                }
            }
            catch (Exception)
            {

            }
        }

        private int GetOldRequests()
        {
            return 5;
        }
        private int GetNewRequests()
        {
            return 6;
        }
        public void refresh()
        {
            InitialiseViewModel();
        }

        /// <summary>
        /// OperationInProgress stays set for the whole call; the finally block clears it on
        /// success, on failure and on exception alike. The query string comes from the user id: for
        /// example, UserId 1234 gives ?employeeId=1234.
        /// </summary>
        public async Task<ObservableCollection<LeavePendingRequest>> GetLeaveRequests()
        {
            OperationInProgress = true;
            try
            {
                var openservice = Config.getLeaveApprovalListUrl;
                var myId = "?employeeId=" + Config.UserId;
                StringBuilder message = new StringBuilder();
                LeaveApproval response = await ServiceProvider.GetHttpService().GetAsync<LeaveApproval>(myId, openservice, message, true, true, false, true);
                // Success needs a non-null reply of exactly type LeaveApproval with
                // AbsencePRDetails present. Otherwise the text the HTTP service wrote into message
                // becomes ErrorMessage and an empty list is returned.
                if (response != null && response.GetType() == typeof(LeaveApproval) && response.AbsencePRDetails != null)
                {
                    // If PendingRequest is itself null, the ObservableCollection constructor
                    // throws ArgumentNullException, and the catch turns that into the empty list
                    // returned at the end.
                    return new ObservableCollection<LeavePendingRequest>(response?.AbsencePRDetails?.PendingRequest);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<LeavePendingRequest>();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                OperationInProgress = false;
            }


            return new ObservableCollection<LeavePendingRequest>();
        }

        /// <summary>
        /// Passes GetImageTask.GetImage the eTag saved in secure storage under the screen id, or an
        /// empty string when none is saved, together with the app id, version and scale. On an
        /// exception it returns the path from App.BgAppReport instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string eTag = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ?
                     Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, eTag, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }
    }
}
