/*
 * Loads the signed-in user's pending purchase orders for a report screen and exposes them, with
 * screen state flags and a background image, as bindable properties. InitialiseViewModel awaits
 * PendingPO, which posts the body from GetPendingPOInput and turns the reply into PO_Output. It
 * then uses the item count and ErrorMessage to choose between the no-internet, service-down and
 * empty-list flags. GetPOLineDetails fetches one order's details with a GET on the same URL. Both
 * service calls raise OperationInProgress for their duration and lower it in a finally block, and
 * SetImages shows a cached background before replacing it with the fetched one.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

using System.Linq;
using Plugin.SecureStorage;

namespace JalveTo
{
    public class PurchaseOrderReportViewModel :BaseViewModel
    {

        /// <summary>
        /// Key for this screen's background, used both for the local image lookup and for the e-tag
        /// kept in secure storage.
        /// </summary>
        public const string ScreenID_for_bg = "12";

        /// <summary>
        /// Starts as "APR". Each setter in this class raises its change notification only when the
        /// value really differs, so assigning the same value again refreshes nothing.
        /// </summary>
        private string _action = "APR";
        public string Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    OnPropertyChanged("Action");
                }
            }
        }
        private bool _imageoperations;
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }
        /// <summary>
        /// Await this before reading the flags. With an empty list it sets exactly one cause: no
        /// reachable network first, then ErrorMessage equal to "A task was canceled." (the standard
        /// text of a cancelled task) as service down, and anything else as simply no pending
        /// orders. With a non-empty list it clears IsCountNull and IsServiceDown but leaves
        /// NoInternet as it was.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            PO_Output = await PendingPO();
            if (PO_Output.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    NoInternet = true;
                }
                else if (ErrorMessage == "A task was canceled.")
                {
                    NoInternet = false;
                    IsServiceDown = true;
                }
                else
                {
                    NoInternet = false;
                    IsCountNull = true;
                }
            }
            else
            {
                IsCountNull = false;
                IsServiceDown = false;
            }
        }
        /// <summary>
        /// Callers cannot await this async void method, so it catches every failure itself. The
        /// cached local file is used only while Background is still null, so it never covers a
        /// newer image. The remote path from GetBackgroundImage then replaces it whenever it is
        /// non-empty.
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
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads the e-tag stored under the screen id, or uses an empty string when there is none,
        /// and passes it with app id, version and Config.Scale to GetImageTask.GetImage. Any
        /// exception returns the App.BgAppReportDetails path instead, so a failure still yields a
        /// default background rather than an exception.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string scale = Config.Scale;
                string e_tag = string.Empty;
                if (CrossSecureStorage.Current.HasKey(screenid))
                {
                    e_tag = CrossSecureStorage.Current.GetValue(screenid);
                }
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, e_tag, scale);
            }
            catch (Exception)
            {
                return App.BgAppReportDetails();
            }
        }
        /// <summary>
        /// Set by InitialiseViewModel when the reply is empty and neither the network check nor the
        /// cancelled-task text explains it.
        /// </summary>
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

        private bool _IsServiceDown;
        public bool IsServiceDown
        {
            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged("IsServiceDown");
                }
            }
        }
        /// <summary>
        /// Holds the text the HTTP service wrote into its message builder on a failed call.
        /// Successful calls do not clear it.
        /// </summary>
        private string _errormessage;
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
        private string _comments = "";
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged("Comments");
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
                    OnPropertyChanged("Background");
                }
            }
        }
        /// <summary>
        /// Starts as an empty collection so bindings have a list before the first load replaces it.
        /// </summary>
        private ObservableCollection<PurchaseOrderOprIdReqBSOutput> _PO_Output=new ObservableCollection<PurchaseOrderOprIdReqBSOutput>();
        
        private ObservableCollection<PODetaiels> _porequests=new ObservableCollection<PODetaiels>();
        
        public ObservableCollection<PurchaseOrderOprIdReqBSOutput> PO_Output
        {
            get { return _PO_Output; }
            set
            {
                if (_PO_Output != value)
                {
                    _PO_Output = value;
                    OnPropertyChanged("PO_Output");
                }
            }
        }
        

        /// <summary>
        /// Posts the serialised GetPendingPOInput body to Config.PORequestUrl. A typed reply with a
        /// non-null collection wrapper becomes a new ObservableCollection of its items; otherwise
        /// the service message goes to ErrorMessage and an empty collection comes back. A null
        /// inner list makes the ObservableCollection constructor throw ArgumentNullException, which
        /// is logged. After the finally block clears OperationInProgress, every path returns a
        /// collection, never null.
        /// </summary>
        public async Task<ObservableCollection<PurchaseOrderOprIdReqBSOutput>> PendingPO()
        {
            OperationInProgress = true;
            try
            {
                string request_url = Config.PORequestUrl;
                StringBuilder message = new StringBuilder();
                POPostRootObject1 c = await ServiceProvider.GetHttpService().PostAsync<POPostRootObject1>(HttpMethod.Post, Common.Serialise(GetPendingPOInput()),
request_url, message, true, true);
                if (c != null && c.GetType() == typeof(POPostRootObject1) && c.PurchaseOrderOprIdReqBSOutputCollection != null)
                {
                    return new ObservableCollection<PurchaseOrderOprIdReqBSOutput>(c?.PurchaseOrderOprIdReqBSOutputCollection?.PurchaseOrderOprIdReqBSOutput);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<PurchaseOrderOprIdReqBSOutput>();
                }
            }
            catch (Exception e)
            {

                Config.WriteLogInfo("PO", e.Message, "", "",
"PendingReqs", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<PurchaseOrderOprIdReqBSOutput>();
        }

        /// <summary>
        /// Builds the request body with this app as consumer, Config.UserId as oprid and showimg
        /// set to "Yes". If building throws, it logs the error and returns null.
        /// </summary>
        public PendingPO GetPendingPOInput()
        {
            try
            {
                return new PendingPO()
                {
                    PO = new PO()
                    {

                        consumer = "JalveTo",
                        oprid = Config.UserId,
                         showimg="Yes"
                    }
                };
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("PO", e.Message, "", "",
"Serviceinput", "");
                return null;
            }
        }
        public ObservableCollection<PODetaiels> POrequests
        {
            get { return _porequests; }
            set
            {
                if (_porequests != value)
                {
                    _porequests = value;
                    OnPropertyChanged("POrequests");
                }
            }
        }
        private string _result;
        public string Result
        {
            get
            {
                return _result;
            }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged("Result");
                }
            }
        }
        /// <summary>
        /// Appends the three ids to the query as given. For example, poid "P1", buid "B1" and
        /// POOpprId "7" give "?buid=B1&amp;poid=P1&amp;POOpprId=7". A missing or wrongly typed
        /// reply, or an exception, returns a new empty PODetaiels rather than null, so callers must
        /// inspect its contents to detect failure. Only the non-exception failure sets
        /// ErrorMessage.
        /// </summary>
        public async Task<PODetaiels> GetPOLineDetails(string poid, string buid,string POOpprId)
        {
            OperationInProgress = true;
            try
            {
                string request_url = Config.PORequestUrl;
                string url = "?buid=" + buid + "&poid=" + poid+"&POOpprId="+POOpprId;

                StringBuilder message = new StringBuilder();
                POGetRootObject c = await ServiceProvider.GetHttpService().GetAsync<POGetRootObject>(url, request_url, message, true,
    true, false, false);
                if (c != null && c.GetType() == typeof(POGetRootObject) && c.PODetaiels != null)
                {
                    return c.PODetaiels;
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new PODetaiels();
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("PODetail", e.Message, "", "",
                    "LineDetails", "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new PODetaiels();
        }
    }
}
