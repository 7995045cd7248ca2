/*
 * Loads the current user's pending requests from an HTTP service and hides any that were approved
 * or rejected on this device in the last five minutes. GetIsolveReports fetches the list and
 * copies it into an ObservableCollection. It then passes the copy to GetValidationApprovalList,
 * which gets the time from the server and removes items matching submissions cached in secure
 * storage under "islovesubmitlist". InitialiseViewModel stores the filtered list in IsolveRequest
 * and sets the empty-state flags NoInternet and IsCountNull. refresh filters the shown list again
 * before reloading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Plugin.SecureStorage;
using JalveTo;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace JalveTo.ViewModels
{
    public class IsolveReportViewModel : BaseViewModel
    {
        /// <summary>
        /// The placeholder image comes from CommonSettings, so the empty-state view has something
        /// to bind to before any data loads.
        /// </summary>
        public IsolveReportViewModel()
        {
            NoPendingImage = CommonSettings.NoPendingRegImage;
        }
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
        /// <summary>
        /// This is async void, so callers such as refresh cannot await it. The flags change only
        /// after the fetch finishes. An empty list with no network sets NoInternet; an empty list
        /// with network sets IsCountNull; a non-empty list clears IsCountNull and leaves NoInternet
        /// as it was.
        /// </summary>
        public async void InitialiseViewModel()
        {
            IsolveRequest = await GetIsolveReports();
            // GetIsolveReports returns an empty collection on failure, never null, so reading
            // Count here is safe from null on every path.
            if (IsolveRequest.Count < 1)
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
                IsCountNull = false;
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
                    OnPropertyChanged(nameof(Background));
                }
            }
        }
        /// <summary>
        /// This id is the screen key for image lookups in SetImages. GetBackgroundImage also uses
        /// it as the secure-storage key for the image counter.
        /// </summary>
        public const string ScreenID_for_bg = "5";
        private ImageSource _background;
        private string _NoPendingImage;
        private string _errormessage;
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


        public ObservableCollection<Results> IsolveRequest
        {
            get { return _isolverequests; }
            set
            {
                if (_isolverequests != value)
                {
                    _isolverequests = value;
                    OnPropertyChanged(nameof(IsolveRequest));
                }
            }
        }

        ObservableCollection<Results> _isolverequests = new ObservableCollection<Results>();

        /// <summary>
        /// Filters the given collection in place and returns the same instance. Each cached entry
        /// removes at most one item: the first whose document_id_number equals its RequestId. For
        /// example, a request cached two minutes ago with RequestId "A" removes the pending item
        /// numbered "A".
        /// </summary>
        private async Task<ObservableCollection<Results>> GetValidationApprovalList(ObservableCollection<Results> results)
        {
            // The five-minute window is measured against server time. If that call fails,
            // GetCurrentLocalTime falls back to device time.
            DateTime saveTime = await GetCurrentLocalTime();

            var submitedList = GetCacheIsloveList(saveTime.ToLocalTime());

            if (submitedList != null && submitedList.Count > 0)
            {
                foreach (var items in submitedList)
                {
                    // Remove Request Approved or rejected by Supervisor 
                   var result = results.FirstOrDefault(x => x.document_id_number == items.RequestId);
                    if (result != null)
                    {
                        results.Remove(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Holds the cache list last read and pruned by GetCacheIsloveList, which overwrites it on
        /// each successful read.
        /// </summary>
        public ObservableCollection<iSloveRequestApprovalTemp> ISloveApproveRejectTempList
        {
            get { return _iSloveApproveRejectTempList; }
            set
            {
                if (_iSloveApproveRejectTempList != value)
                {
                    _iSloveApproveRejectTempList = value;
                    OnPropertyChanged(nameof(ISloveApproveRejectTempList));
                }
            }
        }
        ObservableCollection<iSloveRequestApprovalTemp> _iSloveApproveRejectTempList = new ObservableCollection<iSloveRequestApprovalTemp>();

        /// <summary>
        ///  Pick Selected List and Compare with List to avoid  re-appear the list
        /// </summary>
        /// <param name="saveTime"></param>
        /// <returns></returns>
        private ObservableCollection<iSloveRequestApprovalTemp> GetCacheIsloveList(DateTime saveTime)
        {
            try
            {
                if (CrossSecureStorage.Current.HasKey("islovesubmitlist"))
                {
                    var submitedjson = CrossSecureStorage.Current.GetValue("islovesubmitlist", null);

                    if (!string.IsNullOrEmpty(submitedjson))
                    {

                        ISloveApproveRejectTempList = JsonConvert.DeserializeObject<
                        ObservableCollection<iSloveRequestApprovalTemp>>(submitedjson);

                        if (ISloveApproveRejectTempList != null)
                        {
                            ObservableCollection<iSloveRequestApprovalTemp> _tempList =
                                 new ObservableCollection<iSloveRequestApprovalTemp>();

                            // Remove if cache time is greater than 5 mins
                            foreach (var items in ISloveApproveRejectTempList)
                            {
                                if ((saveTime.ToLocalTime()).Subtract((items.SubmitedDate)).TotalMinutes < 5)
                                {
                                    _tempList.Add(items);
                                }
                            }

                            ISloveApproveRejectTempList = _tempList;

                            // Save back new Cached List only if the request is less than 5 mins 
                            try
                            {
                                // The key is deleted before it is rewritten. If SetValue then
                                // throws, the cache is gone from storage, but the pruned list is
                                // still returned and used for filtering.
                                CrossSecureStorage.Current.DeleteKey("islovesubmitlist");
                                string _newcachedValue = JsonConvert.SerializeObject(ISloveApproveRejectTempList);
                                CrossSecureStorage.Current.SetValue("islovesubmitlist", _newcachedValue);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }

                            return ISloveApproveRejectTempList;
                        }
                    }

                    return ISloveApproveRejectTempList;
                }
            }


            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return ISloveApproveRejectTempList;


        }

        /// <summary>
        /// Returns the service's DateTime. On any exception it returns the device's local time
        /// instead, so callers always get a usable value.
        /// </summary>
        public async Task<DateTime> GetCurrentLocalTime()
        {
            OperationInProgress = true;
            try
            {
                var message = new StringBuilder();
                string str = "";
                var url = Config.GetCurrentLocalTime;

                return await ServiceProvider.GetHttpService().GetAsync<DateTime>(str, url, message, true, true, false,false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                OperationInProgress = false;
            }

            return DateTime.UtcNow.ToLocalTime();
        }

        /// <summary>
        /// Requests pending items for Config.UserId with operation PEND_REQUEST. If the response or
        /// its result is null, ErrorMessage takes the text that the HTTP call left in message.
        /// Exceptions are logged through Config.WriteLogInfo. Every failure path returns an empty
        /// collection.
        /// </summary>
        public async Task<ObservableCollection<Results>> GetIsolveReports()
        {
            OperationInProgress = true;
            try
            {
                var url = Config.getIsolveRequestServNow;
                string str = $"?employeeId={Config.UserId}&operation=PEND_REQUEST";
                var message = new StringBuilder();
                var room = await ServiceProvider.GetHttpService().GetAsync<IsolveReportRootObject>(str, url, message, true, true, false,false);
                if (room != null && room.GetType() == typeof(IsolveReportRootObject) && room.result != null)
                {
                    // The constructor copies room.result into a new collection, so the removals in
                    // GetValidationApprovalList do not change the response object.
                    ObservableCollection<Results> results = new ObservableCollection<Results>(room?.result);

                    return await GetValidationApprovalList(results);
                }
                else
                {
                    this.ErrorMessage = message.ToString();
                }

                return new ObservableCollection<Results>();

            }
            catch (Exception e)
            {
                Config.WriteLogInfo("iSLoveReportViewModel", e.Message, "", "", "iSloveReportVM", "");
            }
            finally
            {
                OperationInProgress = false;
            }

            return new ObservableCollection<Results>();
        }
  
        /// <summary>
        /// Shows a locally stored background only when none is set yet, then runs
        /// CheckInconsistency for this screen. Any non-empty path from GetBackgroundImage then
        /// replaces the local image. All exceptions are swallowed, so a failed image load leaves
        /// the current background as it was.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                string mainimageresp = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(mainimageresp))
                {
                    if (Background == null)
                    {
                        // before new images are available 
                        Background = ImageSource.FromFile(mainimageresp);
                    }
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string ImageMy_dashboardresp = await GetBackgroundImage(ScreenID_for_bg);
                //when new images are available
                if (!string.IsNullOrEmpty(ImageMy_dashboardresp))
                {
                    Background = ImageSource.FromFile(ImageMy_dashboardresp);
                }
            }
            catch (Exception)
            {
                // intentionaly kept empty
            }
        }


        /// <summary>
        /// On a later refresh, the current list is filtered again against the cache first. Items
        /// submitted moments ago then disappear at once, before the network reload in
        /// InitialiseViewModel completes. Assigning an empty collection first raises a change
        /// notification before the filtered list is set.
        /// </summary>
        public async void refresh(bool isOpenFirstTime = false)
        {
            if (isOpenFirstTime == false)
            {
                if (IsolveRequest != null)
                {
                    var iSloveorders = IsolveRequest;
                    IsolveRequest = new ObservableCollection<Results>();
                    IsolveRequest = await GetValidationApprovalList(iSloveorders);
                }
            }
            else
            {
                isOpenFirstTime = false;
            }
            InitialiseViewModel();
        }
        /// <summary>
        /// The counter stored under the screen id is passed with app id, version and scale, and is
        /// empty when no key exists. If anything throws, App.BgAppReport() supplies the image
        /// instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string counter = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid,null) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, counter, Config.Scale);
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
        }

    }
}
