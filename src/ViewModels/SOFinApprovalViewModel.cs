/*
 * Loads the service orders waiting for the signed-in user's finance approval and walks one order
 * through its lines, distributions and competencies. It then posts a single decision covering
 * every distribution of every line. refresh fills SOFinDetails. The detail pages set SOFinPending
 * and then SOFinLine, and call LineImageShowHide and DistImageShowHide to enable the carousel
 * arrows. SetFinSOApproval posts Action and Comments and leaves a message in Result.
 * OperationInProgress is raised around each network call, and the constructor starts loading the
 * screen background.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Config = JalveTo.Models.Config;
using JalveTo.Models.SOFin;
using JalveTo.Services;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of the finance service order approval: the pending orders (SOFinReportPage), one
    /// order with its lines and distributions (SOFinDetailPage, SOFinLineDetailPage) and the
    /// decision posted for it.
    /// </summary>
    public class SOFinApprovalViewModel : BaseViewModel
    {
        /// <summary>
        /// One key serves two uses: it names the background image for GetImageTask, and it names
        /// the secure-storage entry holding that image's e-tag.
        /// </summary>
        public const string ScreenID_for_bg = "12";

        ImageSource _background;
        public ImageSource Background
        {
            get { return _background; }
            set { _background = value; OnPropertyChanged("Background"); }
        }

        ObservableCollection<SO_HDR> _soFinDetails = new ObservableCollection<SO_HDR>();
        public ObservableCollection<SO_HDR> SOFinDetails
        {
            get { return _soFinDetails; }
            set { _soFinDetails = value; OnPropertyChanged("SOFinDetails"); }
        }

        /// <summary>
        /// Setting the order raises only its own notification. The line arrows change only when
        /// LineImageShowHide is called afterwards.
        /// </summary>
        SO_HDR _soFinPending;
        public SO_HDR SOFinPending
        {
            get { return _soFinPending; }
            set { _soFinPending = value; OnPropertyChanged("SOFinPending"); }
        }

        SO_LINE_DETAILS _soFinLine;
        /// <summary>
        /// The line shown; setting it restarts its competency counter at the first entry.
        /// </summary>
        public SO_LINE_DETAILS SOFinLine
        {
            get { return _soFinLine; }
            set
            {
                _soFinLine = value;
                OnPropertyChanged("SOFinLine");
                // A line with four competencies shows "1" of "4" with live arrows, and a line with
                // one shows "1" of "1" with greyed arrows. A null line or list reads "0" of "0",
                // because the lifted comparisons give false.
                CompetencyCount = (value?.CompetencyDetails?.Count ?? 0).ToString();
                ComptencyNum = value?.CompetencyDetails?.Count > 0 ? "1" : "0";
                IsCompetencyNum = value?.CompetencyDetails?.Count > 1;
            }
        }

        string _lineNumCount, _distNumCount, _comptencyNum, _competencyCount, _result, _noPendingImage;
        public string LineNumCount { get { return _lineNumCount; } set { _lineNumCount = value; OnPropertyChanged("LineNumCount"); } }
        public string DistNumCount { get { return _distNumCount; } set { _distNumCount = value; OnPropertyChanged("DistNumCount"); } }
        public string ComptencyNum { get { return _comptencyNum; } set { _comptencyNum = value; OnPropertyChanged("ComptencyNum"); } }
        public string CompetencyCount { get { return _competencyCount; } set { _competencyCount = value; OnPropertyChanged("CompetencyCount"); } }
        public string Result { get { return _result; } set { _result = value; OnPropertyChanged("Result"); } }
        public string NoPendingImage { get { return _noPendingImage; } set { _noPendingImage = value; OnPropertyChanged("NoPendingImage"); } }

        bool _isLineNum, _isDistNum, _isCompetencyNum, _isCountNull;
        /// <summary>
        /// The arrows of a carousel are live only when it holds more than one item; the Not flags
        /// show the greyed arrows instead.
        /// </summary>
        public bool IsLineNum { get { return _isLineNum; } set { _isLineNum = value; OnPropertyChanged("IsLineNum"); OnPropertyChanged("IsNotLineNum"); } }
        public bool IsNotLineNum => !IsLineNum;
        public bool IsDistNum { get { return _isDistNum; } set { _isDistNum = value; OnPropertyChanged("IsDistNum"); OnPropertyChanged("IsNotDistNum"); } }
        public bool IsNotDistNum => !IsDistNum;
        public bool IsCompetencyNum { get { return _isCompetencyNum; } set { _isCompetencyNum = value; OnPropertyChanged("IsCompetencyNum"); OnPropertyChanged("IsNotCompetencyNum"); } }
        public bool IsNotCompetencyNum => !IsCompetencyNum;
        public bool IsCountNull { get { return _isCountNull; } set { _isCountNull = value; OnPropertyChanged("IsCountNull"); } }

        /// <summary>
        /// The arrow image names are plain auto-properties without change notification, so only
        /// values set before binding reach the page.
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

        public SOFinApprovalViewModel()
        {
            // Started without awaiting, so the background can arrive after the page is shown;
            // Background notifies when it does.
            SetImages();
        }

        /// <summary>
        /// The line carousel is live only for two or more lines. A null order or line list makes
        /// the lifted comparison false, which greys the arrows.
        /// </summary>
        public void LineImageShowHide()
        {
            IsLineNum = SOFinPending?.SO_LINE_DETAILS?.Count > 1;
        }

        /// <summary>
        /// Reads SOFinLine, so it must run after the line is set, or the flag reflects the previous
        /// line.
        /// </summary>
        public void DistImageShowHide()
        {
            IsDistNum = SOFinLine?.SO_DISTRIB_DETAILS?.Count > 1;
        }

        /// <summary>
        /// Loads the orders waiting for the user's finance approval.
        /// </summary>
        public async Task refresh()
        {
            OperationInProgress = true;
            try
            {
                var message = new StringBuilder();
                // The type=FIN query selects this user's finance queue from the shared
                // pending-orders endpoint.
                SOFinApproval c = await ServiceProvider.GetHttpService().GetAsync<SOFinApproval>("?OPRID=" + Config.UserId + "&type=FIN", Config.getSOPending, message, true, true);
                // Replaced before the null check, so a failed call leaves an empty list and not
                // the earlier orders.
                SOFinDetails = new ObservableCollection<SO_HDR>(c?.PendingFinanceSOResp?.PendingFinanceSO?.SO_HDR ?? new List<SO_HDR>());
                if (c == null)
                    ErrorMessage = message.ToString();
                NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
                // Only an empty list while online counts as nothing pending. When offline,
                // IsCountNull stays false so the offline state is what shows.
                IsCountNull = SOFinDetails.Count == 0 && !NoInternet;
                NoPendingImage = CommonSettings.NoPendingRegImage;
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, and the finally block always clears
                // OperationInProgress.
                Config.WriteLogInfo("SOFinPending", e.Message, "", "", "SOFinApprovalViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts the decision on the order shown, with every line and distribution it holds.
        /// </summary>
        public async Task SetFinSOApproval()
        {
            OperationInProgress = true;
            try
            {
                // One local timestamp goes into both ActionDTTM and ApprovalDTTM, so the two never
                // differ.
                var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // SOFinPending must be set, along with its line list and each line's distribution
                // list. A null anywhere along that path throws, the exception is logged below, and
                // Result is left unchanged. AproverLevl is copied from the order as the service
                // returned it.
                var input = new SOFinApprovalInput
                {
                    SOApproval = new SOApproval
                    {
                        consumer = "JalveTo",
                        soOPREmpId = Config.UserId,
                        SOId = SOFinPending.SO_ID,
                        AproverLevl = SOFinPending.AproverLevl,
                        ApproveType = Action,
                        ActionDTTM = now,
                        ApprovalDTTM = now,
                        Comments = Comments,
                        SO_LINE_DETAILS = new SO_LINE_DETAIL
                        {
                            LINE_DETAILS = SOFinPending.SO_LINE_DETAILS.SelectMany(line => line.SO_DISTRIB_DETAILS.Select(dist => new LINE_DETAILS
                            {
                                LineNBR = line.LineNbr.ToString(),
                                DistNumber = dist.DistNumber.ToString(),
                                SEQ_NO = dist.SeqNo.ToString()
                            })).ToList()
                        }
                    }
                };
                var message = new StringBuilder();
                SOFinResponse c = await ServiceProvider.GetHttpService().PostAsync<SOFinResponse>(HttpMethod.Post, Common.Serialise(input), Config.SetSOApproval, message, true, true);
                // Set once the post returns, whatever the outcome, but not when the call throws.
                App.IsSOBack = true;
                // A null response shows the transport message. Success reports "approved" for "A"
                // and "rejected" otherwise, and passes 1 to the finance pending-ticket counter. A
                // response without Success reports failure.
                if (c == null)
                    Result = message.ToString();
                else if (c.Success)
                {
                    Result = "Service Order " + SOFinPending.SO_ID + " is " + (Action == "A" ? "approved" : "rejected");
                    DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.SoFinance, 1);
                }
                else
                    Result = "Service Order " + SOFinPending.SO_ID + " has failed";
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("SOFinApproval", e.Message, "", "", "SOFinApprovalViewModel", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Uses the local cached image only while no background is set, then requests the image
        /// with the stored e-tag and replaces the background when a path comes back. An empty
        /// answer keeps the cached one, and exceptions are discarded.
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
