/*
 * Loads the service orders waiting for the signed-in user's RMG approval, lets the pages show one
 * order and its competencies, and posts the approve or reject decision for it. The report page
 * fills SORMGDetails through refresh. Picking an order sets SOPending, which resets the competency
 * counters and arrow flags. Action and Comments are then set, and SetSOApproval posts them and
 * leaves a message in Result. OperationInProgress is raised around each network call. The
 * constructor starts loading the screen background, which may arrive later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of the RMG service order approval: the pending orders (SOApprovalReportPage), one
    /// order with its competency matrix (SOApprovalDetailPage) and the decision posted for it.
    /// </summary>
    public class SOApprovalViewModel : BaseViewModel
    {
        /// <summary>
        /// One key serves two uses: it names the background image for GetImageTask, and it names
        /// the secure-storage entry whose value is sent as that image's e-tag.
        /// </summary>
        public const string ScreenID_for_bg = "12";

        ImageSource _background;
        public ImageSource Background
        {
            get { return _background; }
            set { _background = value; OnPropertyChanged("Background"); }
        }

        ObservableCollection<SO_HDR> _soRMGDetails = new ObservableCollection<SO_HDR>();
        public ObservableCollection<SO_HDR> SORMGDetails
        {
            get { return _soRMGDetails; }
            set { _soRMGDetails = value; OnPropertyChanged("SORMGDetails"); }
        }

        SO_HDR _soPending;
        /// <summary>
        /// The order shown; setting it restarts its competency counter at the first entry.
        /// </summary>
        public SO_HDR SOPending
        {
            get { return _soPending; }
            set
            {
                _soPending = value;
                OnPropertyChanged("SOPending");
                // With three competencies the page reads "1" of "3" and gets live arrows. With one
                // competency it reads "1" of "1" and gets greyed arrows. With a null order or
                // list, the lifted comparisons give false and both counters read "0".
                CompetencyCount = (value?.CompetencyDetails?.Count ?? 0).ToString();
                ComptencyNum = value?.CompetencyDetails?.Count > 0 ? "1" : "0";
                IsCompetencyNum = value?.CompetencyDetails?.Count > 1;
            }
        }

        string _comptencyNum, _competencyCount, _result, _noPendingImage;
        public string ComptencyNum { get { return _comptencyNum; } set { _comptencyNum = value; OnPropertyChanged("ComptencyNum"); } }
        public string CompetencyCount { get { return _competencyCount; } set { _competencyCount = value; OnPropertyChanged("CompetencyCount"); } }
        public string Result { get { return _result; } set { _result = value; OnPropertyChanged("Result"); } }
        public string NoPendingImage { get { return _noPendingImage; } set { _noPendingImage = value; OnPropertyChanged("NoPendingImage"); } }

        bool _isCompetencyNum, _isCountNull;
        /// <summary>
        /// The matrix arrows are live only when the order has more than one competency.
        /// </summary>
        public bool IsCompetencyNum { get { return _isCompetencyNum; } set { _isCompetencyNum = value; OnPropertyChanged("IsCompetencyNum"); OnPropertyChanged("IsNotCompetencyNum"); } }
        /// <summary>
        /// Computed, not stored: the IsCompetencyNum setter also raises this name, so bindings to
        /// the greyed arrows change with it.
        /// </summary>
        public bool IsNotCompetencyNum => !IsCompetencyNum;
        public bool IsCountNull { get { return _isCountNull; } set { _isCountNull = value; OnPropertyChanged("IsCountNull"); } }

        /// <summary>
        /// The arrow image names are plain auto-properties that raise no change notification, so
        /// bindings only see values that are set before the page binds.
        /// </summary>
        public string LeftArrow { get; set; }
        public string RightArrow { get; set; }
        public string LeftArrowDisabled { get; set; }
        public string RightArrowDisabled { get; set; }

        /// <summary>
        /// "A" approves and "R" rejects.
        /// </summary>
        public string Action { get; set; } = "A";
        public string Comments { get; set; } = "";
        public string ErrorMessage { get; set; }

        public SOApprovalViewModel()
        {
            // Started without awaiting, so the constructor returns at once and Background fills in
            // later through its own change notification.
            SetImages();
        }

        /// <summary>
        /// Loads the orders waiting for the user's RMG approval.
        /// </summary>
        public async Task refresh()
        {
            OperationInProgress = true;
            try
            {
                var message = new StringBuilder();
                // The type=RMG query selects this user's RMG queue from the shared pending-orders
                // endpoint.
                SOApprovalPending c = await ServiceProvider.GetHttpService().GetAsync<SOApprovalPending>("?OPRID=" + Config.UserId + "&type=RMG", Config.getSOPending, message, true, true);
                // The list is replaced before the null check, so a failed call leaves an empty
                // list rather than the previous orders.
                SORMGDetails = new ObservableCollection<SO_HDR>(c?.PendingSOResponse?.PendingSO?.SO_HDR ?? new List<SO_HDR>());
                if (c == null)
                    ErrorMessage = message.ToString();
                NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
                // Empty and online means there is really nothing pending. An empty list while
                // offline leaves IsCountNull false, so the offline state is not shown as "no
                // pending orders".
                IsCountNull = SORMGDetails.Count == 0 && !NoInternet;
                NoPendingImage = CommonSettings.NoPendingRegImage;
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, and the finally block still clears
                // OperationInProgress, so the busy state always ends.
                Config.WriteLogInfo("SOPending", e.Message, "", "", "SOApprovalViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts the decision on the order shown, for its line and distribution.
        /// </summary>
        public async Task SetSOApproval()
        {
            OperationInProgress = true;
            try
            {
                // One local timestamp fills both ActionDTTM and ApprovalDTTM, so the two always
                // match.
                var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // SOPending must be set. If it is null, reading SO_ID throws, the exception is
                // logged below, and Result keeps its old text. Only the shown order's own line,
                // distribution and sequence numbers are sent, as a single entry.
                var input = new SOApprovalInput
                {
                    SOApproval = new SOApproval
                    {
                        consumer = "JalveTo",
                        soOPREmpId = Config.UserId,
                        SOId = SOPending.SO_ID,
                        ApproveType = Action,
                        ActionDTTM = now,
                        ApprovalDTTM = now,
                        Comments = Comments,
                        SO_LINE_DETAILS = new SO_LINE_DETAILS
                        {
                            LINE_DETAILS = new List<LINE_DETAILS>
                            {
                                new LINE_DETAILS { LineNBR = SOPending.LineNbr.ToString(), DistNumber = SOPending.DistNumber.ToString(), SEQ_NO = SOPending.SeqNo.ToString() }
                            }
                        }
                    }
                };
                var message = new StringBuilder();
                SOResponse c = await ServiceProvider.GetHttpService().PostAsync<SOResponse>(HttpMethod.Post, Common.Serialise(input), Config.SetSOApproval, message, true, true);
                // Set once the post returns, whatever its outcome, but not when the call throws.
                App.IsSOBack = true;
                // A null response puts the transport message in Result. Success reports "approved"
                // for "A" and "rejected" for any other Action, and passes 1 to the RMG
                // pending-ticket counter. A response without Success reports failure and leaves
                // the counter alone.
                if (c == null)
                    Result = message.ToString();
                else if (c.Success)
                {
                    Result = "Service Order " + SOPending.SO_ID + " is " + (Action == "A" ? "approved" : "rejected");
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.SoRMG, 1);
                }
                else
                    Result = "Service Order " + SOPending.SO_ID + " has failed";
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SOApproval", e.Message, "", "", "SOApprovalViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Shows the locally cached background straight away, but only if no background is set yet.
        /// It then asks GetImageTask for the image using the stored e-tag and switches to it when a
        /// path comes back. An empty answer keeps the cached image. Any exception is discarded,
        /// leaving whatever was set so far.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string image = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(image) && Background == null)
                    Background = ImageSource.FromFile(image);
                string e_tag = CrossSecureStorage.Current.HasKey(ScreenID_for_bg) ? CrossSecureStorage.Current.GetValue(ScreenID_for_bg) : "";
                string image2 = await GetImageTask.GetImage(Config.Appid, Config.Version, ScreenID_for_bg, e_tag, Config.Scale);
                if (!string.IsNullOrEmpty(image2))
                    Background = ImageSource.FromFile(image2);
            }
            catch (Exception)
            {
            }
        }
    }
}
