/*
 * Loads the comp-off requests from the past year for the current user as approver and exposes them
 * as a bound list. The constructor checks the network; with no connection it shows a no-internet
 * message and stops, otherwise it calls the approval service and maps each returned entry to an
 * ApprovalCompOffHistory with a display date. IsOperationProgress starts true and is cleared on
 * every path, while IsNoData and ErrorMessage together drive the empty-state view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo
{
    class CompOffManagerApprovalListVM : BaseViewModel
    {
        /// <summary>
        /// Starts true so the busy indicator shows until loading ends; it is cleared on every
        /// path, including the exception path.
        /// </summary>
        bool _isOperationProgress = true;

        public bool IsOperationProgress
        {
            get
            {
                return _isOperationProgress;
            }
            set
            {
                if (_isOperationProgress != value)

                {
                    _isOperationProgress = value;
                    OnPropertyChanged(nameof(IsOperationProgress));
                }
            }
        }

        string _errormessage;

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

        bool _isNoData;

        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                if (_isNoData != value)
                {
                    _isNoData = value;
                    OnPropertyChanged(nameof(IsNoData));
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection so the bound list is never null before loading; a
        /// successful load replaces the whole collection rather than adding to it.
        /// </summary>
        ObservableCollection<ApprovalCompOffHistory> _approvalList = new ObservableCollection<ApprovalCompOffHistory>();

        public ObservableCollection<ApprovalCompOffHistory> ApprovalList
        {
            get { return _approvalList; }
            set
            {
                if (_approvalList != value)
                {
                    _approvalList = value;
                    OnPropertyChanged(nameof(ApprovalList));
                }
            }
        }

        public CompOffManagerApprovalListVM()

        {
            NetWorkChecking();
        }

        /// <summary>
        /// Async void and started from the constructor, so the constructor returns before the data
        /// arrives; the offline branch sets every view flag itself because no service call follows.
        /// </summary>
        public async void NetWorkChecking()

        {
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
                ErrorMessage = "No Internet available";
                IsOperationProgress = false;
                IsNoData = true;
            }
            else
            {
                NoInternet = false;
                await GetApprovalDataAsync();
            }

        }

        /// <summary>
        /// Queries from one year before today up to today, both as yyyy-MM-dd, with Config.UserId
        /// as approver; if today is day D, the range runs from D minus one year to D. A null
        /// response or body shows the HTTP service's error text, an empty list shows a no-data
        /// message, and any exception is logged under CompoffApproval_Binding.
        /// </summary>
        public async Task GetApprovalDataAsync()
        {
            try
            {
                DateTime date = DateTime.Now.AddYears(-1);
                OperationInProgress = true;
                string methodname = Config.CompOffApprovalList;
                string requestParameter = "?approverId=" + Config.UserId + "&startDate="
                                          + date.Date.ToString("yyyy-MM-dd") + "&endDate=" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "&invoker=M";
                StringBuilder message = new StringBuilder();
                var response = await ServiceProvider.GetHttpService().GetAsync<ApproverCompoffHistoryRespInfo>(requestParameter, methodname, message);


                if (response != null && response.approverCompoffHistoryResp != null)
                {
                    // Throws if compOffHistory is null; that case lands in the catch, which logs,
                    // sets IsNoData and clears IsOperationProgress.
                    if (response.approverCompoffHistoryResp.compOffHistory.Any())
                    {
                        // Dates are parsed with Convert.ToDateTime, which uses the current
                        // culture, and shown as dd/MM/yyyy; a null or empty date becomes a dash. A
                        // date string that fails to parse throws into the catch, so no new list is
                        // assigned.
                        ApprovalList = response.approverCompoffHistoryResp.compOffHistory.Select(s => new ApprovalCompOffHistory()
                        {
                            compOffReqId = s.compOffReqId,
                            projectId = s.projectId,
                            displayName = s.displayName,
                            empId = s.empId,
                            compOffReqDate = string.IsNullOrEmpty(s.compOffReqDate) ? "-" : Convert.ToDateTime(s.compOffReqDate).ToString("dd/MM/yyyy")
                        }).ToObservableCollection();
                    }
                    else
                    {
                        ErrorMessage = "No data available";
                        this.IsNoData = true;
                    }
                }
                else
                {
                    ErrorMessage = message.ToString();
                    this.IsNoData = true;
                }
                IsOperationProgress = false;
            }
            catch (Exception e)
            {
                Config.WriteLogInfo("CompOffApproval", e.Message, "", "", "CompoffApproval_Binding", "");
                ErrorMessage = "No data available";
                IsNoData = true;
                IsOperationProgress = false;
            }
        }

    }
}
