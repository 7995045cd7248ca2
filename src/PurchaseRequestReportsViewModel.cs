/*
 * Loads the list of pending purchase requests and exposes it with empty-state and background image
 * properties. InitialiseViewModel starts SetImages without awaiting it, then awaits
 * GetPurchaseRequestReports, which posts UserTask.GetBody() and turns the reply into
 * PurchaseRequests. When the list comes back empty, it sets either NoInternet or IsCountNull.
 * refresh reruns the same sequence, and the constructor sets the image shown when nothing is
 * pending.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Plugin.SecureStorage;

namespace JalveTo
{
public class PurchaseRequestReportsViewModel : BaseViewModel
    {
        private ImageSource _background;
        private string _errormessage;
        public const string ScreenID_for_bg = "5";
        private bool _Noresults;
        private string _NoPendingImage;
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
        public bool Noresults
        {
            get { return _Noresults; }
            set
            {
                if (_Noresults != value)
                {
                    _Noresults = value;
                    OnPropertyChanged("Noresults");
                }
            }
        }
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }
        private ObservableCollection<PurchaseRequestOutput> _PRrequests = new ObservableCollection<PurchaseRequestOutput>();
        public  PurchaseRequestReportsViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }
        /// <summary>
        /// Unlike the other properties, this setter raises its notification on every assignment,
        /// even when the same collection is assigned again.
        /// </summary>
        public ObservableCollection<PurchaseRequestOutput> PurchaseRequests
        {
            get
            {
                return _PRrequests;
            }
            set
            {

                _PRrequests = value;
                OnPropertyChanged("PurchaseRequests");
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

        /// <summary>
        /// Async void, so callers cannot await it and the flags change later. The field is reset to
        /// an empty collection without a notification, so bindings keep the previous list until the
        /// awaited reply is assigned through the property. An empty reply sets NoInternet when the
        /// device reports no network and IsCountNull otherwise; a non-empty one clears both.
        /// </summary>
        public async void InitialiseViewModel()
        {
            SetImages();
            _PRrequests = new ObservableCollection<PurchaseRequestOutput>();
            PurchaseRequests = await GetPurchaseRequestReports();
            if (PurchaseRequests.Count < 1)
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
        private bool _isCountNull;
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
        /// Posts UserTask.GetBody() to Config.GetPurchaseRequestList while OperationInProgress is
        /// raised, and the finally block clears it. A typed reply with a non-null PurchaseRequest
        /// becomes a new collection of its items; otherwise ErrorMessage takes the service message.
        /// A null inner list makes the ObservableCollection constructor throw, which is logged.
        /// Every failure path returns an empty collection, never null.
        /// </summary>
        public async Task<ObservableCollection<PurchaseRequestOutput>> GetPurchaseRequestReports()
        {
            OperationInProgress = true;
            try
            {
                string request_url = Config.GetPurchaseRequestList;
                StringBuilder message = new StringBuilder();
                PurchaseRequestReportsRootObject c = await ServiceProvider.GetHttpService().PostAsync<PurchaseRequestReportsRootObject>(HttpMethod.Post, Common.Serialise(UserTask.GetBody()),
                request_url, message, true, true);
                if (c != null && c.GetType() == typeof(PurchaseRequestReportsRootObject) && c.PurchaseRequest != null)
                {
                    return new ObservableCollection<PurchaseRequestOutput>(c?.PurchaseRequest?.PurchaseRequestOutput);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<PurchaseRequestOutput>();
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("GetPurchaseRequestReports", e.Message, "", "",
"PurchaseRequestReportsViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<PurchaseRequestOutput>();
        }

        /// <summary>
        /// Reruns the full load. Because InitialiseViewModel is async void, this returns before the
        /// new list arrives.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }

        /// <summary>
        /// A cached local file is used only if no background is set yet, then CheckInconsistency
        /// runs, then the remote image replaces it when a path comes back. Errors are logged rather
        /// than thrown, as no caller can await this.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(image))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(image);
                    }
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string image2 = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(image2))
                {
                    Background = ImageSource.FromFile(image2);
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SetImages", e.Message, "", "",
"PurchaseRequestReportsViewModel", "");
            }
        }
        /// <summary>
        /// Uses the fixed scale "320X" rather than Config.Scale, along with the e-tag stored under
        /// the screen id or an empty string. On an exception, it logs the error and returns
        /// App.BgAppReport() as the fallback path.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string scale = "320X";
                string e_tag = string.Empty;
                if (CrossSecureStorage.Current.HasKey(screenid))
                {
                    e_tag = CrossSecureStorage.Current.GetValue(screenid);
                }
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, e_tag, scale);
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("GetBackgroundImage", e.Message, "", "",
"PurchaseRequestReportsViewModel", "");
                return App.BgAppReport();
            }
        }
    }
}
