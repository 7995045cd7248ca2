/*
 * Loads and presents a user's cash advance requests for a Xamarin.Forms screen.
 * InitialiseViewModel awaits GetCashAdvanceReports, which posts a serialised request body and
 * returns rows or an empty list. It then uses the row count and a network check to choose between
 * the NoInternet and IsCountNull flags. GetCashAdvanceLineDetails fetches one advance by id,
 * records Project_ID and returns its attachment records. Both fetch methods raise
 * OperationInProgress for the call's duration, log exceptions and return an empty collection
 * instead of throwing. SetImages and GetBackgroundImage fill Background from a cached local file
 * or a fetched image for screen id ScreenID_for_bg.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class CashAdvanceReportsViewModel : BaseViewModel
    {
        /// <summary>
        /// Unlike the other setters, this raises a change on every assignment, even when the value
        /// is the same.
        /// </summary>
        public string PageTitle { get { return pageTitle; } set { pageTitle = value; OnPropertyChanged("PageTitle"); } }
        /// <summary>
        /// Screen key passed to every image lookup in SetImages and GetBackgroundImage.
        /// </summary>
        public const string ScreenID_for_bg = "5";
        private Xamarin.Forms.ImageSource _background;
        /// <summary>
        /// Filled from the service's message builder when a fetch returns no usable model.
        /// </summary>
        public string ErrorMessage { get { return _errormessage; } set { if (_errormessage != value) { _errormessage = value; OnPropertyChanged("ErrorMessage"); } } }

        /// <summary>
        /// Setters here raise a change only when the value differs, so assigning the same count
        /// again does not re-notify bindings.
        /// </summary>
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
        private int _newrequests;

        public Xamarin.Forms.ImageSource Background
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
        private int _pendingrequests;

        string pageTitle = "Cash Advance";
        private string _errormessage;

        /// <summary>
        /// Starts as an empty collection, so bindings see an empty list rather than null before the
        /// first load.
        /// </summary>
        ObservableCollection<CashAdvance_SelectOutput> _cashAdvancerequests = new ObservableCollection<CashAdvance_SelectOutput>();
        public ObservableCollection<CashAdvance_SelectOutput> CARequests
        {
            get
            {
                return _cashAdvancerequests;
            }
            set
            {
                // Compares references, so assigning a new collection with the same rows still
                // raises the change.
                if (_cashAdvancerequests != value)
                {
                    _cashAdvancerequests = value;
                    OnPropertyChanged("CARequests");
                }
            }
        }
        /// <summary>
        /// Always 47; it is re-raised when attachments are replaced so bound views read it again.
        /// </summary>
        public int ListHeight { get { return 47; } }


        #region Cash Advance Request details

        ObservableCollection<CashAdvanceFileOut> _CashAdvanceAttachment = new ObservableCollection<CashAdvanceFileOut>();
        public ObservableCollection<CashAdvanceFileOut> CashAdvanceAttachment
        {
            get
            {
                return _CashAdvanceAttachment;
            }
            set
            {
                if (_CashAdvanceAttachment != value)
                {
                    _CashAdvanceAttachment = value;
                    OnPropertyChanged("CashAdvanceAttachment");

                    // ListHeight has no setter, so it is notified here alongside the attachment
                    // list.
                    OnPropertyChanged("ListHeight");
                }
            }
        }
        #endregion

        public string Project_ID
        {
            get
            {
                return _project_id;
            }
            set
            {
                if (_project_id != value)
                {
                    _project_id = value;
                    OnPropertyChanged("Project_ID");
                }
            }
        }
        private bool _isCountNull;
        private string _NoPendingImage;
        private string _project_id;
        /// <summary>
        /// Set true only when a load returns no rows while the network is reachable, so the view
        /// can show NoPendingImage.
        /// </summary>
        public bool IsCountNull
        {
            get
            {
                return _isCountNull;
            }
            set
            {
                if (_isCountNull != value)
                {
                    _isCountNull = value;
                    OnPropertyChanged("IsCountNull");
                }
            }
        }
        public string NoPendingImage
        {
            get
            {
                return _NoPendingImage;
            }
            set
            {
                if (_NoPendingImage != value)
                {
                    _NoPendingImage = value;
                    OnPropertyChanged("NoPendingImage");
                }
            }
        }

        public CashAdvanceReportsViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }

        /// <summary>
        /// async void, so callers cannot await the load or see when it finishes. Trace: no rows and
        /// no network sets NoInternet and leaves IsCountNull as it was; no rows with network sets
        /// IsCountNull; any rows clear both flags.
        /// </summary>
        public async void InitialiseViewModel()
        {
            CARequests = await GetCashAdvanceReports();
            // GetCashAdvanceReports catches its own exceptions, so this reads a collection from
            // the service, never a thrown load error.
            if (CARequests.Count < 1)
            {
                var nwState = DependencyService.Get<IDeviceState>();
                if (!nwState.isNetworkReachable(false))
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
        /// Sends a GET to the same endpoint as the list call, selecting one advance with the user
        /// id and advid query values.
        /// </summary>
        public async Task<ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>> GetCashAdvanceLineDetails(string advid)
        {
            OperationInProgress = true;
            try
            {
                string requestUri = Config.GetCashAdvanceList;
                // For advid "A1" this builds "?uid=" followed by Config.UserId, then "&advid=A1".
                string parameters = "?uid=" + Config.UserId + "&advid=" + advid;
                StringBuilder message = new StringBuilder();
                var model = await ServiceProvider.GetHttpService().GetAsync<CashAdvanceDetailsRootObject>(parameters, requestUri, message, true, true);
                // Project_ID is updated only when the response carries one; otherwise the previous
                // value stays.
                if (model?.SelectCashAdvanceReviewOutputCollection?.SelectCashAdvanceReviewOutput?.PROJECT_ID != null)
                {
                    Project_ID = model.SelectCashAdvanceReviewOutputCollection.SelectCashAdvanceReviewOutput.PROJECT_ID;
                }
                // The check covers CashAdvanceCollection, but the returned rows come from the
                // attachment collection. If that list is missing, the ObservableCollection
                // constructor throws on null, and the catch below logs it and yields an empty
                // collection.
                if (model != null && model.GetType() == typeof(CashAdvanceDetailsRootObject) && model.SelectCashAdvanceReviewOutputCollection.CashAdvanceCollection != null)
                {
                    return new ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>(model?.SelectCashAdvanceReviewOutputCollection?.GetFileNameCashAdvanceUSF_ADV_ATT_RECOutputCollection?.GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>();
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged; the method then falls through to the empty
                // result below.
                Config.WriteLogInfo(nameof(GetCashAdvanceLineDetails), e.Message, "", "", nameof(CashAdvanceReportsViewModel), "");
            }
            finally
            {
                // Runs on every path, including the returns inside try, so the busy flag is always
                // cleared.
                OperationInProgress = false;
            }
            // Reached only after an exception was caught.
            return new ObservableCollection<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>();
        }

        public async Task<ObservableCollection<CashAdvance_SelectOutput>> GetCashAdvanceReports()
        {
            OperationInProgress = true;
            try
            {
                var requestUri = Config.GetCashAdvanceList;
                StringBuilder message = new StringBuilder();
                // The request body comes from UserTask.GetBody, serialised with Common.Serialise;
                // message collects any error text for ErrorMessage.
                var model = await ServiceProvider.GetHttpService().PostAsync<CashAdvanceReportsRootObject>(System.Net.Http.HttpMethod.Post, Common.Serialise(UserTask.GetBody()), requestUri, message, true, true);
                // An exact type match is required, so a subclass of the root object would be
                // treated as a failure.
                if (model != null && model.GetType() == typeof(CashAdvanceReportsRootObject) && model.CashAdvance_SelectOutputCollection != null)
                {
                    return new ObservableCollection<CashAdvance_SelectOutput>(model?.CashAdvance_SelectOutputCollection?.CashAdvance_SelectOutput);
                }
                else
                {
                    ErrorMessage = message.ToString();
                    return new ObservableCollection<CashAdvance_SelectOutput>();
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo(nameof(GetCashAdvanceReports), e.Message, "", "", nameof(CashAdvanceReportsViewModel), "");
            }
            finally
            {
                OperationInProgress = false;
            }
            return new ObservableCollection<CashAdvance_SelectOutput>();
        }

        /// <summary>
        /// Shows a locally cached file first, and only if no background is set yet. It then runs
        /// the inconsistency check and replaces the background with the fetched image when a path
        /// comes back. async void: failures are only logged.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string filePath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(filePath) && Background == null)
                {
                    Background = ImageSource.FromFile(filePath);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string backgroundimage = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(backgroundimage))
                {
                    Background = ImageSource.FromFile(backgroundimage);
                }
            }
            catch (Exception e)
            {
                Config.WriteLogInfo(nameof(SetImages), e.Message, "", "", nameof(CashAdvanceReportsViewModel), "");
            }
        }
        /// <summary>
        /// Re-runs the full load without awaiting it.
        /// </summary>
        public void refresh()
        {
            InitialiseViewModel();
        }

        /// <summary>
        /// Reads the value stored in secure storage under the screen id (empty string if absent)
        /// and passes it as the appVersion argument to GetImageTask.GetImage.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string appVersion = Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, appVersion, Config.Scale);
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SetBackgroundImages", e.Message, "", "", nameof(CashAdvanceReportsViewModel), "");
                // On any failure the path from App.BgAppReport is returned, so callers still get a
                // value.
                return App.BgAppReport();
            }
        }
    }
}
