/*
 * Loads the work-from-home requests for the signed-in user from the reportee endpoint for a date
 * range and provides the background image and status flags for this detail screen. The constructor
 * records reachability in NoInternet and starts loading the background without awaiting it.
 * GetWFHList returns a plain list and does not store it in Reporteedatalist or the bound
 * collections itself; a failed call, a non-"Success" message or an exception yields an empty list.
 * The background is loaded in two steps: a cached local image first, then a resolved one that
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.Services;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using JalveTo;
using Plugin.SecureStorage;
using JalveTo.Tasks;

namespace JalveTo
{
    public class WFHReporteeDetailVM : BaseViewModel
    {
        /// <summary>
        /// Screen key for this view's background and for its icon colour in secure storage.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        #region COLLECTION VARIABLES

        /// <summary>
        /// Starts as an empty list rather than null, so bindings can read it before any load.
        /// </summary>
        private List<WorkFromHomeDetail> _reporteedatalist = new List<WorkFromHomeDetail>();
        public ObservableCollection<BindWFH> WFH { get; set; }
        /// <summary>
        /// Groups of requests keyed by a string; ObservableGroupCollection keeps each group's key
        /// next to its items.
        /// </summary>
        public List<ObservableGroupCollection<string, WorkFromHomeDetail>> WFHGrouped { get; set; }
        public ObservableCollection<BindWFH> Grouped_WFH { get; set; }
        #endregion

        #region PROPERTY
        private string _errormessage;

        private List<WFH_Bind> _FullDataList = new List<WFH_Bind>();

        ImageSource _userphoto;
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
        private string _reportOfUser;
        double _yAxisLineItemHeight;
        public double yAxisLineItemHeight
        {
            get
            {
                return _yAxisLineItemHeight;
            }
            set
            {
                // Unlike the other setters there is no equality check, so every assignment raises
                // PropertyChanged, even with the same value.
                _yAxisLineItemHeight = value;
                OnPropertyChanged("yAxisLineItemHeight");
            }
        }

        public List<WorkFromHomeDetail> Reporteedatalist
        {
            get
            {
                return _reporteedatalist;
            }
            set
            {
                if (_reporteedatalist != value)
                {
                    _reporteedatalist = value;
                    OnPropertyChanged("Reporteedatalist");
                }
            }
        }

        public List<WFH_Bind> FullDataList
        {
            get
            {
                return _FullDataList;
            }
            set
            {
                if (_FullDataList != value)
                {
                    _FullDataList = value;
                    OnPropertyChanged("FullDataList");
                }
            }
        }

        string _username;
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
        string _userid;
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
                    OnPropertyChanged("UserId");
                }
            }
        }
        string _empid;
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

        private ImageSource _background;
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

        bool _nodata;
        public bool NoData
        {
            get
            {
                return _nodata;
            }
            set
            {
                if (_nodata != value)
                {
                    _nodata = value;
                    OnPropertyChanged("NoData");
                }
            }
        }

        #endregion

        public WFHReporteeDetailVM()
        {

            // Reachability is sampled once at construction; nothing else in this class updates
            // NoInternet.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }

            // Started without awaiting, so Background may be set after the constructor returns.
            SetImages();
        }

        public async Task<List<WorkFromHomeDetail>> GetWFHList(string StartDate , string EndDate)
        {
            OperationInProgress = true;
            try 
            {
                 
                // The id is always the signed-in user's, even when Empid is set, and the endpoint
                // is Config.GetReporteeWFH rather than the personal list endpoint.
                string empid = Config.UserId; string url = Config.GetReporteeWFH;
                string param = "?empId=" + empid + "&startDate=" + StartDate + "&endDate=" + EndDate;
                StringBuilder message = new StringBuilder();
                var data = await ServiceProvider.GetHttpService().GetAsync<WorkFromHomeDetailList>(param, url, message, true);
                // Success needs a response body whose message equals "Success"; otherwise the HTTP
                // service's error text goes to ErrorMessage and execution falls through to the
                // empty list at the end.
                if (data != null && data.GetType() == typeof(WorkFromHomeDetailList) && data.empWorkFromHomeResponse != null && data.empWorkFromHomeResponse.message == "Success")
                {
                    // A null workFromHomeDetails makes the List constructor throw, which the catch
                    // turns into an empty list; the server order is kept, with no sorting.
                    var data2 = new List<JalveTo.WorkFromHomeDetail>(data?.empWorkFromHomeResponse?.workFromHomeDetails);
                    return data2;

                }
                else
                {
                    ErrorMessage = message.ToString();
                }

            }
            catch (Exception) 
            { 
                return new List<JalveTo.WorkFromHomeDetail>();
            }
            return new List<JalveTo.WorkFromHomeDetail>();

        }


        private async void SetImages()
        {
            try
            {
                // The cached local image is used only while no background is set yet; the resolved
                // one below replaces it whenever it yields a path.
                string bg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!String.IsNullOrEmpty(bg) && Background == null)
                {
                    Background = ImageSource.FromFile(bg);
                }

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
                // A missing secure-storage key gives an empty colour string.
                var iconColor = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // Unlike the personal WFH screen, the size comes from Config.Scale; any exception
                // falls back to App.BgAppReport().
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, iconColor, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }
    }
}
