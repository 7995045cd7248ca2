/*
 * Lists the employee's comp-off requests and cancels a pending one. The constructor starts
 * GetCompoffHistory without awaiting it, so the list fills in after construction. Every property
 * raises a change only when its value differs. CancelCompoff fills the cancel popup's header,
 * image, message and close button, and hides its indicator. IsCancelPopup and CancelConfiramtion
 * are never set in this class. A failed cancel reloads the history; a successful one does not.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.Services;
using JalveTo.Tasks;

namespace JalveTo.ViewModels.CompOffVM
{
    /// <summary>
    /// View model of the employee's comp-off history (TimeSheetCompOffHistoryPage): the requests
    /// from Config.GetEmpHistoryUrl and the cancel of a pending one through Config.CancelCompoff.
    /// </summary>
    public class CompOffHistoryListVM : BaseViewModel
    {
        /// <summary>
        /// Starts empty so the list binding has a collection before the first load finishes.
        /// </summary>
        ObservableCollection<CompOffHistory> _compOffHistoryList = new ObservableCollection<CompOffHistory>();
        public ObservableCollection<CompOffHistory> CompOffHistoryList { get { return _compOffHistoryList; } set { if (_compOffHistoryList != value) { _compOffHistoryList = value; OnPropertyChanged("CompOffHistoryList"); } } }
        bool _isOperationProgress;
        public bool IsOperationProgress { get { return _isOperationProgress; } set { if (_isOperationProgress != value) { _isOperationProgress = value; OnPropertyChanged("IsOperationProgress"); } } }
        bool _isNoData;
        public bool IsNoData { get { return _isNoData; } set { if (_isNoData != value) { _isNoData = value; OnPropertyChanged("IsNoData"); } } }
        string _errorMessage;
        public string ErrorMessage { get { return _errorMessage; } set { if (_errorMessage != value) { _errorMessage = value; OnPropertyChanged("ErrorMessage"); } } }
        bool _isCancelPopup;
        public bool IsCancelPopup { get { return _isCancelPopup; } set { if (_isCancelPopup != value) { _isCancelPopup = value; OnPropertyChanged("IsCancelPopup"); } } }
        string _popupViewHeader;
        public string PopupViewHeader { get { return _popupViewHeader; } set { if (_popupViewHeader != value) { _popupViewHeader = value; OnPropertyChanged("PopupViewHeader"); } } }
        bool _cancelConfiramtion;
        public bool CancelConfiramtion { get { return _cancelConfiramtion; } set { if (_cancelConfiramtion != value) { _cancelConfiramtion = value; OnPropertyChanged("CancelConfiramtion"); } } }
        bool _popupIndicator;
        public bool PopupIndicator { get { return _popupIndicator; } set { if (_popupIndicator != value) { _popupIndicator = value; OnPropertyChanged("PopupIndicator"); } } }
        bool _popupImage;
        public bool PopupImage { get { return _popupImage; } set { if (_popupImage != value) { _popupImage = value; OnPropertyChanged("PopupImage"); } } }
        string _popupImageSource;
        public string PopupImageSource { get { return _popupImageSource; } set { if (_popupImageSource != value) { _popupImageSource = value; OnPropertyChanged("PopupImageSource"); } } }
        string _cancelResponseMsg;
        public string CancelResponseMsg { get { return _cancelResponseMsg; } set { if (_cancelResponseMsg != value) { _cancelResponseMsg = value; OnPropertyChanged("CancelResponseMsg"); } } }
        bool _btnCancel;
        public bool BtnCancel { get { return _btnCancel; } set { if (_btnCancel != value) { _btnCancel = value; OnPropertyChanged("BtnCancel"); } } }

        public CompOffHistoryListVM()
        {
            GetCompoffHistory();
        }

        /// <summary>
        /// Loads the requests; pending ones (submitted or pending) may be cancelled.
        /// </summary>
        public async void GetCompoffHistory()
        {
            IsOperationProgress = true;
            try
            {
                var response = await ServiceProvider.GetHttpService().GetAsync<EmpCompOffHistoryResponseDetails>("?empId=" + Config.UserId, Config.GetEmpHistoryUrl, new StringBuilder());
                var history = response?.empCompOffHistoryResponse?.compOffHistory;
                if (history != null && history.Count > 0)
                {
                    // The status is checked case-insensitively. "Submitted to manager" is pending
                    // because it contains "submitted". "PENDING" is pending. "Pending approval" is
                    // not, because pending needs an exact match. A null status is never pending.
                    history.ForEach(x => x.IsPending = x.approvalStatus != null && (x.approvalStatus.ToLower().Contains("submitted") || x.approvalStatus.ToLower() == "pending"));
                    // A new collection is assigned rather than filling the old one, so the setter
                    // raises the change and the list redraws.
                    CompOffHistoryList = new ObservableCollection<CompOffHistory>(history);
                    IsNoData = false;
                }
                else
                {
                    // An empty or missing history clears the list and shows the no-data message.
                    CompOffHistoryList = new ObservableCollection<CompOffHistory>();
                    ErrorMessage = "No data available";
                    IsNoData = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged. The list, IsNoData and ErrorMessage keep their
                // earlier values.
                Config.WriteLogInfo("CompoffHistory", ex.Message, "", "", "CompOffHistoryListVM_GetCompoffHistory", "");
            }
            finally
            {
                IsOperationProgress = false;
            }
        }

        /// <summary>
        /// Cancels the request and shows the result in the cancel popup.
        /// </summary>
        public async Task CancelCompoff(string compOffReqId)
        {
            // Neither busy flag is set here. The popup's own indicator is hidden once a reply
            // arrives.
            try
            {
                var request = new CancelCompOffReqDetails { cancelCompOffReq = new CancelCompOffReq { compOffReqId = compOffReqId, invoker = Config.UserId } };
                var response = await ServiceProvider.GetHttpService().PostAsync<CancelCompOffRespDetails>(System.Net.Http.HttpMethod.Post, Common.Serialise(request), Config.CancelCompoff, new StringBuilder());
                // Only a status equal to "success", ignoring case, counts as success. A null reply
                // or a missing status counts as an error.
                bool success = response?.cancelCompOffResp?.status?.ToLower() == "success";
                PopupIndicator = false;
                PopupViewHeader = success ? "Success" : "Error";
                PopupImageSource = success ? "approvedImg.png" : "rejectedImg.png";
                PopupImage = true;
                // The service's message is shown whenever it sends one; otherwise the fixed
                // failure text is used.
                CancelResponseMsg = response?.cancelCompOffResp?.message ?? "The comp off cancel has failed";
                BtnCancel = true;
                // Only a failed cancel reloads the list; GetCompoffHistory runs without being
                // awaited.
                if (!success)
                    GetCompoffHistory();
            }
            catch (Exception ex)
            {
                // On an exception the popup properties are not touched, so the popup keeps
                // whatever state the page gave it.
                Config.WriteLogInfo("CompoffHistory", ex.Message, "", "", "CompOffHistoryListVM_CancelCompoff", "");
            }
        }
    }
}
