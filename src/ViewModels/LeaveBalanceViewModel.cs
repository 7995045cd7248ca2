/*
 * Loads the signed-in user's leave balance for one date and exposes that date, the service's
 * description text and a service-down flag for the pages to bind. GetLeaveBalance fills in a
 * missing date, stores it as AsOfDate, builds the query from Config.UserId and the date string,
 * and calls the HTTP service at Config.getLeaveBalanceUrl. Each call first sets
 * App.IsModuleServiceUp back to true, so a success clears an earlier failure. The property setters
 * raise change notification only when the value actually differs.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of the leave balance pages (LeaveBalPage, LeaveBalDetail): loads the employee's
    /// absence balances as of a date from Config.getLeaveBalanceUrl.
    /// </summary>
    public class LeaveBalanceViewModel : BaseViewModel
    {
        private ImageSource _background;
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
        /// Starts at the moment of construction, so a page bound before the first load shows today.
        /// </summary>
        private DateTime _asOfDate = DateTime.Now;
        public DateTime AsOfDate
        {
            get { return _asOfDate; }
            set
            {
                if (_asOfDate != value)
                {
                    _asOfDate = value;
                    OnPropertyChanged(nameof(AsOfDate));
                }
            }
        }

        private string _disclaimer;
        public string Disclaimer
        {
            get { return _disclaimer; }
            set
            {
                if (_disclaimer != value)
                {
                    _disclaimer = value;
                    OnPropertyChanged(nameof(Disclaimer));
                }
            }
        }

        private bool _isServiceDown;
        public bool IsServiceDown
        {
            get { return _isServiceDown; }
            set
            {
                if (_isServiceDown != value)
                {
                    _isServiceDown = value;
                    OnPropertyChanged(nameof(IsServiceDown));
                }
            }
        }

        /// <summary>
        /// An empty date asks for the balance as of today. Returns null when the call fails; then
        /// IsServiceDown is set and App.IsModuleServiceUp cleared.
        /// </summary>
        public async Task<LeaveBalance> GetLeaveBalance(string date)
        {
            // Raised before the date is parsed. The finally block lowers it even when parsing or
            // the call throws, and because there is no catch those exceptions still reach the
            // caller.
            OperationInProgress = true;
            // Reset at the start of each call so a past failure does not stick; only the failure
            // branch below clears it again.
            App.IsModuleServiceUp = true;
            try
            {
                if (string.IsNullOrEmpty(date))
                    date = DateTime.Now.ToString("yyyy-MM-dd");
                // Any layout other than exactly yyyy-MM-dd makes ParseExact throw FormatException.
                // The raw string, not AsOfDate, is what goes into the query.
                AsOfDate = DateTime.ParseExact(date, "yyyy-MM-dd", null);
                var message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<LeaveBalance>("?employeeId=" + Config.UserId + "&balanceDate=" + date, Config.getLeaveBalanceUrl, message);
                // A response whose GetEmployeeLeaveBalanceResponse is missing counts as a failure,
                // the same as a null result.
                if (result != null && result.GetEmployeeLeaveBalanceResponse != null)
                {
                    IsServiceDown = false;
                    Disclaimer = result.GetEmployeeLeaveBalanceResponse.Description;
                    return result;
                }
                IsServiceDown = true;
                App.IsModuleServiceUp = false;
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
