/*
 * Loads the supplier invoices pending for Config.UserId and sets the flags the page binds to: a
 * list to show, no network, service down, or nothing pending. InitialiseViewModel awaits
 * GetPendingInvoices, which also stores the service's error text in ErrorMessage. When the list
 * comes back empty, that text is what separates a timed-out request from an empty answer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The supplier invoices (e-settlements) waiting for the signed-in approver.
    /// </summary>
    public class ESettlementViewModel : BaseViewModel
    {
        private List<PendingInvoices> _pendingInvoices = new List<PendingInvoices>();
        private bool _isCountNull;
        private bool _isServiceDown;

        public List<PendingInvoices> getPendingInvoiceResponse
        {
            get => _pendingInvoices;
            set { _pendingInvoices = value; RaisePropertyChanged(); }
        }

        public string NoPendingImage { get; } = CommonSettings.NoPendingRegImage;

        public bool IsCountNull
        {
            get => _isCountNull;
            set { _isCountNull = value; RaisePropertyChanged(); }
        }

        public bool IsServiceDown
        {
            get => _isServiceDown;
            set { _isServiceDown = value; RaisePropertyChanged(); }
        }

        public string ErrorMessage { get; private set; }

        public async void InitialiseViewModel()
        {
            getPendingInvoiceResponse = await GetPendingInvoices();
            // Any pending invoice means the network and the service answered, so the no-internet
            // and empty states are cleared.
            if (getPendingInvoiceResponse.Count > 0)
            {
                NoInternet = false;
                IsCountNull = false;
            }
            else if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
                // A request that timed out is shown as the service being down.
                IsServiceDown = ErrorMessage == "A task was canceled.";
                // The nothing-pending message is shown only when the empty list is not put down to
                // a timeout.
                IsCountNull = !IsServiceDown;
            }
        }

        public async Task<List<PendingInvoices>> GetPendingInvoices()
        {
            OperationInProgress = true;
            try
            {
                StringBuilder message = new StringBuilder();
                var approvals = await ServiceProvider.GetHttpService().GetAsync<ESettlementApproval>("?OPREmpId=" + Config.UserId, Config.GeteSettlementUrl, message);
                ErrorMessage = message.ToString();
                // A null response or a missing nested part yields an empty list, so the caller's
                // Count check never meets null.
                return approvals?.GetPendingInvoiceResponse?.PendingInvoices ?? new List<PendingInvoices>();
            }
            catch (Exception ex)
            {
                // The failure is logged and becomes an empty list, so InitialiseViewModel handles
                // it like an empty answer.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "ESettlementReport", "");
                return new List<PendingInvoices>();
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
