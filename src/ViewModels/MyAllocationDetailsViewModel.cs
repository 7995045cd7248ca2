/*
 * Fetches the signed-in employee's allocation details by Config.UserId and records whether the
 * network was reachable when the model was built. GetMyAllocation raises OperationInProgress
 * around the call and turns any exception into a logged null, so a caller needs only a null check.
 * The IsClosed and IsOpen flags select between the current and the history view.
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
    /// The signed-in employee's project allocations; IsClosed shows the current ones, IsOpen the
    /// history.
    /// </summary>
    public class MyAllocationDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true while IsOpen starts false, so the current allocations are selected first.
        /// Neither setter changes the other flag, so the page must set both.
        /// </summary>
        bool _isClosed = true;
        bool _isOpen;

        public bool IsClosed
        {
            get => _isClosed;
            set
            {
                if (_isClosed != value)
                {
                    _isClosed = value;
                    OnPropertyChanged(nameof(IsClosed));
                }
            }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    OnPropertyChanged(nameof(IsOpen));
                }
            }
        }

        public MyAllocationDetailsViewModel()
        {
            // Checked only once, at construction; a connection that drops or comes back later does
            // not update NoInternet.
            NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
        }

        /// <summary>
        /// Returns null when the service gives nothing back or the call fails.
        /// </summary>
        public async Task<MyAllocationDetails> GetMyAllocation()
        {
            OperationInProgress = true;
            try
            {
                return await ServiceProvider.GetHttpService().GetAsync<MyAllocationDetails>("?empId=" + Config.UserId, Config.getMyAllocationUrl, new StringBuilder());
            }
            catch (Exception ex)
            {
                // Logs the message in the first slot and the stack trace in the second, under the
                // tag "MyAllocation".
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "MyAllocation", "");
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
