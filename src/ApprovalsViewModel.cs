/*
 * Backs the approvals screen: it loads a background image, fetches pending approval counts, turns
 * each count from a string into an int property, and rebuilds the Approvals list that the screen
 * binds to. InitialiseViewModel starts SetImages without awaiting it, raises the busy counter,
 * subscribes to the ticket-count cache event, and awaits the count fetch. It then lowers the busy
 * counter and calls UpdateCounts. The cache event handler also calls UpdateCounts, but only once,
 * because it unsubscribes itself. Every UpdateCounts call ends by rebuilding Approvals from the
 * current count properties, so that list always matches the last counts applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Auth;
using System.Security.Cryptography;
using Xamarin.Forms;
using Plugin.SecureStorage.Abstractions;
using System.Runtime.CompilerServices;
using Plugin.SecureStorage;
using JalveTo.Models;

namespace JalveTo
{
    public class ApprovalsViewModel : BaseViewModel
    {
        /// <summary>
        /// Screen id used for both background lookups in SetImages, and as the secure-storage key
        /// that GetBackgroundImage reads.
        /// </summary>
        public const string ScreenID_for_bg = "4";
        private ImageSource _background;
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                _background = value;
                OnPropertyChanged("Background");
            }
        }

        /// <summary>
        /// Resolved once in the constructor through DependencyService. It is used without a null
        /// check for the cache event and in the handler, so an implementation must be registered
        /// before the subscribe methods run.
        /// </summary>
        private Services.ITicketCountService _pendingTicketsCache;

        #region ObservableCollection
        ObservableCollection<Approval> _approvals;
        /// <summary>
        /// Replaced as a whole rather than edited in place. GetApprovals returns a new collection
        /// on each call, so every UpdateCounts passes the reference check and raises a
        /// notification.
        /// </summary>
        public ObservableCollection<Approval> Approvals
        {
            get { return _approvals; }
            set
            {
                if (_approvals != value)
                {
                    _approvals = value;
                    OnPropertyChanged("Approvals");
                }
            }
        }
        #endregion

        #region BindableProperties

        /// <summary>
        /// Each count property below raises PropertyChanged only when its value actually changes,
        /// so reapplying the same counts causes no extra UI updates.
        /// </summary>
        private int _expenseTicketCount;
        public int ExpenseTicketCount
        {
            get { return _expenseTicketCount; }
            set
            {
                if (_expenseTicketCount != value)
                {
                    _expenseTicketCount = value;
                    OnPropertyChanged("ExpenseTicketCount");
                }
            }
        }

        private int _iSolveTicketCount;

        public int IsolveTicketCount
        {
            get { return _iSolveTicketCount; }
            set
            {
                if (_iSolveTicketCount != value)
                {
                    _iSolveTicketCount = value;
                    OnPropertyChanged("IsolveTicketCount");
                }
            }
        }


        private int _leaveTicketCount;

        public int LeaveTicketCount
        {
            get { return _leaveTicketCount; }
            set
            {
                if (_leaveTicketCount != value)
                {
                    _leaveTicketCount = value;
                    OnPropertyChanged("LeaveTicketCount");
                }
            }
        }

        private int _cashAdvanceTicketCount;
        public int CashAdvanceTicketCount
        {
            get { return _cashAdvanceTicketCount; }
            set
            {
                if (_cashAdvanceTicketCount != value)
                {
                    _cashAdvanceTicketCount = value;
                    OnPropertyChanged("CashAdvanceTicketCount");
                }
            }
        }

        private int _compOffTicketCount;
        public int CompOffTicketCount
        {
            get { return _compOffTicketCount; }
            set
            {
                if (_compOffTicketCount != value)
                {
                    _compOffTicketCount = value;
                    OnPropertyChanged("CompOffTicketCount");
                }
            }
        }

        private int _PRTicketCount;
        public int PRTicketCount
        {
            get { return _PRTicketCount; }
            set
            {
                if (_PRTicketCount != value)
                {
                    _PRTicketCount = value;
                    OnPropertyChanged("PRTicketCount");
                }
            }
        }


        private int _rmTicketCount;
        public int RMTicketCount
        {
            get { return _rmTicketCount; }
            set
            {
                if (_rmTicketCount != value)
                {
                    _rmTicketCount = value;
                    OnPropertyChanged("RMTicketCount");
                }
            }
        }

        private int _SOFinTicketCount;
        public int SOFinTicketCount
        {
            get { return _SOFinTicketCount; }
            set
            {
                if (_SOFinTicketCount != value)
                {
                    _SOFinTicketCount = value;
                    OnPropertyChanged("SOFinTicketCount");
                }
            }
        }

        private int _SORMGTicketCount;
        public int SORMGTicketCount
        {
            get { return _SORMGTicketCount; }
            set
            {
                if (_SORMGTicketCount != value)
                {
                    _SORMGTicketCount = value;
                    OnPropertyChanged("SORMGTicketCount");
                }
            }
        }

        private int _POTicketCount;
        public int POTicketCount
        {
            get { return _POTicketCount; }
            set
            {
                if (_POTicketCount != value)
                {
                    _POTicketCount = value;
                    OnPropertyChanged("POTicketCount");
                }
            }
        }

        private int _eSettlementTicketCount;
        public int eSettlementTicketCount
        {
            get { return _eSettlementTicketCount; }
            set
            {
                if (_eSettlementTicketCount != value)
                {
                    _eSettlementTicketCount = value;
                    OnPropertyChanged("eSettlementTicketCount");
                }
            }
        }

        private int _leapOverTicketCount;
        public int LeapOverTicketCount
        {
            get { return _leapOverTicketCount; }
            set
            {
                if (_leapOverTicketCount != value)
                {
                    _leapOverTicketCount = value;
                    OnPropertyChanged("LeapOverTicketCount");
                }
            }
        }

        private int _vmtapprovalTicketCount;
        public int VMTApprovalTicketCount
        {
            get { return _vmtapprovalTicketCount; }
            set
            {
                if (_vmtapprovalTicketCount != value)
                {
                    _vmtapprovalTicketCount = value;
                    OnPropertyChanged("VMTApprovalTicketCount");
                }
            }
        }

        private int _timesheetappCount;
        public int TimesheetApprovalCount
        {
            get { return _timesheetappCount; }
            set
            {
                if (_timesheetappCount != value)
                {
                    _timesheetappCount = value;
                    OnPropertyChanged("TimesheetApprovalCount");
                }
            }
        }


        #endregion
        public ApprovalsViewModel()
        {
            _pendingTicketsCache = DependencyService.Get<Services.ITicketCountService>();
        }

        /// <summary>
        /// Removing the handler before adding it means repeated calls, such as from refresh, leave
        /// one handler attached rather than several.
        /// </summary>
        public void SubscribeCacheEvents()
        {
            _pendingTicketsCache.OnCacheUpdated -= _pendingTicketsCache_OnCacheUpdated;
            _pendingTicketsCache.OnCacheUpdated += _pendingTicketsCache_OnCacheUpdated;
        }

        public void UnSubscribeCacheEvents()
        {
            _pendingTicketsCache.OnCacheUpdated -= _pendingTicketsCache_OnCacheUpdated;
        }

        /// <summary>
        /// Acts as a one-shot listener: it applies the cache's counts and then detaches. Later
        /// cache updates are ignored until InitialiseViewModel subscribes again.
        /// </summary>
        void _pendingTicketsCache_OnCacheUpdated()
        {
            PendingTickets val = _pendingTicketsCache.GetTicketCount();
            UpdateCounts(val);
            UnSubscribeCacheEvents();
        }

        #region Expensewise Ticket count
        /// <summary>
        /// SetImages is async void and not awaited, so the image work runs alongside the count
        /// fetch. Subscribing before the await lets a cache update raised during the fetch be
        /// applied too; whichever UpdateCounts runs last sets the final values.
        /// </summary>
        public async Task InitialiseViewModel()
        {
            SetImages();
            OperationInProgress = true;
            SubscribeCacheEvents();
            PendingTickets count = await Tasks.GetModulesTask.GetTicketCount(false,true);
            OperationInProgress = false;
            UpdateCounts(count);
        }

        /// <summary>
        /// A null result leaves every count at its previous value but still rebuilds Approvals. An
        /// empty string maps to 0 and any other string goes through Convert.ToInt32. For example
        /// "12" becomes 12 and a null field becomes 0. Non-numeric text throws FormatException, and
        /// a value beyond int range throws OverflowException, which ends the method before
        /// Approvals is rebuilt.
        /// </summary>
        private void UpdateCounts(PendingTickets count)
        {
            if (count!=null)
            {
                if (count.Expense == String.Empty)
                    ExpenseTicketCount = 0;
                else
                    ExpenseTicketCount = Convert.ToInt32(count.Expense);

                if (count.PurchaseRequest == String.Empty)
                    PRTicketCount = 0;
                else
                    PRTicketCount = Convert.ToInt32(count.PurchaseRequest);

                if (count.CashAdvance == String.Empty)
                    CashAdvanceTicketCount = 0;
                else
                    CashAdvanceTicketCount = Convert.ToInt32(count.CashAdvance);
                if (count.CompOff == String.Empty)
                    CompOffTicketCount = 0;
                else
                    CompOffTicketCount = Convert.ToInt32(count.CompOff);

                if (count.Isolve == String.Empty)
                    IsolveTicketCount = 0;
                else
                    IsolveTicketCount = Convert.ToInt32(count.Isolve);

                if (count.Leave == String.Empty)
                    LeaveTicketCount = 0;
                else
                    LeaveTicketCount = Convert.ToInt32(count.Leave);

                if (count.rmChange == String.Empty)
                    RMTicketCount = 0;
                else
                    RMTicketCount = Convert.ToInt32(count.rmChange);

                if (count.ServiceOrderFin == String.Empty)
                    SOFinTicketCount = 0;
                else
                    SOFinTicketCount = Convert.ToInt32(count.ServiceOrderFin);

                if (count.ServiceOrderRMG == String.Empty)
                    SORMGTicketCount = 0;
                else
                    SORMGTicketCount = Convert.ToInt32(count.ServiceOrderRMG);

                if (count.PurchaseOrder == String.Empty)
                    POTicketCount = 0;
                else
                    POTicketCount = Convert.ToInt32(count.PurchaseOrder);

                if (count.EMInvoice == String.Empty)
                    eSettlementTicketCount = 0;
                else
                    eSettlementTicketCount = Convert.ToInt32(count.EMInvoice);

                if (count.leapOverApprovalListCount == String.Empty)
                    LeapOverTicketCount = 0;
                else
                    LeapOverTicketCount = Convert.ToInt32(count.leapOverApprovalListCount);

                if (count.VMTRequest == String.Empty)
                    VMTApprovalTicketCount = 0;
                else
                    VMTApprovalTicketCount = Convert.ToInt32(count.VMTRequest);

                if (count.timeSheetApprovalCount == String.Empty)
                    TimesheetApprovalCount = 0;
                else
                    TimesheetApprovalCount = Convert.ToInt32(count.timeSheetApprovalCount);
            }
            // Has to run after the assignments above, because GetApprovals reads the count
            // properties rather than the count object.
            Approvals = GetApprovals();
        }

        #endregion

        /// <summary>
        /// The locally stored file is shown only when no background exists yet, so a refresh does
        /// not swap the current image back to the stored one. The result of GetBackgroundImage then
        /// replaces it. That result can be the fallback name GetBackgroundImage returns when its
        /// own call fails. Any exception here is swallowed and leaves Background unchanged.
        /// </summary>
        async void SetImages()
        {
            try
            {
                string fileName = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(fileName))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(fileName);
                    }
                }

                await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string image2 = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(image2))
                {
                    Background = ImageSource.FromFile(image2);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs the full initialisation again, so images are reloaded and the cache handler is
        /// reattached, not only the counts.
        /// </summary>
        public async Task refresh()
        {
            await InitialiseViewModel();
        }


        /// <summary>
        /// Builds one row per category from the current count properties. Keys compare ignoring
        /// case, so adding a key that differs only in case would throw ArgumentException. Any
        /// category whose name matches a menu item under a parent tile containing "approvals" is
        /// removed. For example, a menu item "Cash Advance" under "My Approvals" drops the CASH
        /// ADVANCE row, leaving 13 of the 14. With no menu items loaded, all 14 rows are kept.
        /// </summary>
        public ObservableCollection<Approval> GetApprovals()
        {
            Dictionary<string, int> approvalList = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
            {
                {"LEAPOVER APPROVAL",LeapOverTicketCount },
                { "EXPENSE REPORTS",ExpenseTicketCount},
                {"TIME SHEET APPROVAL", TimesheetApprovalCount},
                {"PURCHASE REQUEST",PRTicketCount},
                {"CASH ADVANCE",CashAdvanceTicketCount },
                {"ABSENCE REQUEST",LeaveTicketCount},
                {"PO APPROVAL",POTicketCount},
                {"RM REQUEST",RMTicketCount},
                {"SO FINANCE APPROVAL",SOFinTicketCount},
                {"SO RMG APPROVAL",SORMGTicketCount},
                {"eSETTLEMENT APPROVAL",eSettlementTicketCount} ,
                { "COMP OFF APPROVAL",CompOffTicketCount},
                {"iSOLVE REQUEST",IsolveTicketCount },
                {"VISITOR REQUEST APPROVAL",VMTApprovalTicketCount }
            };

            if (App.GetMenuItems != null)
            {
                // The parent-tile check is case-insensitive through ToLower. The key lookup below
                // already ignores case, so ToUpper does not change which keys match.
                foreach (var item in App.GetMenuItems.Where(x => x.ParentTile.ToLower().Contains("approvals")))
                {
                    if (approvalList.ContainsKey(item.MenuName.ToUpper()))
                    {
                        approvalList.Remove(item.MenuName.ToUpper());
                    }
                }
            }

            ObservableCollection<Approval> approvals = new ObservableCollection<Approval>();
            foreach (KeyValuePair<string, int> keyValue in approvalList)
            {
                approvals.Add(new Approval { type = keyValue.Key, count = keyValue.Value });
            }

            return approvals;
        }

        /// <summary>
        /// Sends the value stored under the screen id, or an empty string when no value is stored,
        /// together with the Config settings to GetImage. On any exception it returns the bundled
        /// fallback image name: a bare file name on iOS and Android, and a path under Assets/Images
        /// on other platforms.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                string secvalue = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";

                return await Tasks.GetImageTask.GetImage(Config.Appid,Config.Version,screenid,secvalue,Config.Scale);
            }
            catch (Exception)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "Bg_simple_list.jpg";
                    case Device.Android:
                        return "Bg_simple_list.jpg";
                    default:
                        return "Assets/Images/Bg_simple_list.jpg";
                }
            }
        }
    }
}
