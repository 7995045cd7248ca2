/*
 * Keeps one shared instance that loads expense lookup data through ILookupService and exposes it
 * as bindable string lists. FetchLookupData requests locations, the BEPC lookup and the user's
 * projects one after another and keeps the raw responses. InitializeLookupValues then turns each
 * response into display strings through the Get* helpers and replaces the collections, raising
 * PropertyChanged for each. Approvers are loaded separately per project by GetApproverIDs, which
 * refills ApproverIDs in place. IsInitializingLookups, IsOnceInitialized and OnLookupsUpdated let
 * callers tell when a load has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.Services;

namespace JalveTo.Repository
{
    public class LookupsRepo : INotifyPropertyChanged
    {
        ObservableCollection<string> _location = new ObservableCollection<string>();
        ObservableCollection<string> _businessPurposes = new ObservableCollection<string>();
        ObservableCollection<string> _projects = new ObservableCollection<string>();
        ObservableCollection<string> _approverIDs = new ObservableCollection<string>();
        ObservableCollection<string> _expenseTypes = new ObservableCollection<string>();
        ObservableCollection<string> _paymentMethods = new ObservableCollection<string>();
        ObservableCollection<string> _currencies = new ObservableCollection<string>();
        ObservableCollection<string> _invoiceToClients = new ObservableCollection<string>();
        private ILookupService _lookupService;
        /// <summary>
        /// Backs IsInitializingLookups and is the guard that stops a second FetchLookupData from
        /// starting while one is running.
        /// </summary>
        private bool _isInitializingLookups;
        #region variables

        /// <summary>
        /// Raw BEPC response; business purposes, expense types, payment methods and currencies are
        /// all read from it.
        /// </summary>
        public BEPCLookupResponse BEPCLookupResponse { get; private set; }

        public ProjectIDResponse ProjectIDResponse { get; private set; }

        public LocationResponse LocationResponse { get; private set; }

        /// <summary>
        /// Set to true after the first complete pass of InitializeLookupValues and never reset, so
        /// it tells whether the lists have ever been filled.
        /// </summary>
        public bool IsOnceInitialized { get; private set; }

        public bool IsInitializingLookups
        {
            get => _isInitializingLookups;
            private set
            {
                // Skipping equal values means PropertyChanged fires only on a real change of
                // state.
                if (value == _isInitializingLookups)
                    return;

                _isInitializingLookups = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> Locations
        {
            get => _location;
            set
            {
                // Reference comparison: assigning the same collection raises nothing, while a new
                // collection with identical contents still raises PropertyChanged so bindings
                // switch to it. The same pattern is used by every list property below.
                if (_location != value)
                {
                    _location = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> BusinessPurposes
        {
            get => _businessPurposes;
            set
            {
                if (_businessPurposes != value)
                {
                    _businessPurposes = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> Projects
        {
            get => _projects;
            set
            {
                if (_projects != value)
                {
                    _projects = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> ApproverIDs
        {
            get => _approverIDs;
            set
            {
                if (_approverIDs != value)
                {
                    _approverIDs = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> ExpenseTypes
        {
            get => _expenseTypes;
            set
            {
                if (_expenseTypes != value)
                {
                    _expenseTypes = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> PaymentMethods
        {
            get => _paymentMethods;
            set
            {
                if (_paymentMethods != value)
                {
                    _paymentMethods = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> Currencies
        {
            get => _currencies;
            set
            {
                if (_currencies != value)
                {
                    _currencies = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<string> InvoiceToClients
        {
            get => _invoiceToClients;
            set
            {
                if (_invoiceToClients != value)
                {
                    _invoiceToClients = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised once per completed FetchLookupData, after all lists except ApproverIDs have been
        /// replaced.
        /// </summary>
        public event Action OnLookupsUpdated;

        #endregion

        #region Constructor
        /// <summary>
        /// Private by default accessibility, so instances come only from the static field below.
        /// </summary>
        LookupsRepo()
        {
            _lookupService = new LookupService();
        }

        /// <summary>
        /// Created eagerly when the class is first used, so every caller shares this one instance.
        /// </summary>
        private static LookupsRepo _lookupRepo = new LookupsRepo();
        public static LookupsRepo GetLookupRepo()
        {
            // The fetch is started but not awaited, so the returned instance may still be loading;
            // callers watch IsInitializingLookups, IsOnceInitialized or OnLookupsUpdated. A call
            // during a running fetch does nothing extra.
            _lookupRepo.FetchLookupData();
            return _lookupRepo;
        }
        #endregion

        #region Fetch Lookup Data
        public async Task FetchLookupData()
        {
            if (!IsInitializingLookups)
            {
                // Set before the first await so a call arriving during the requests sees the flag
                // and returns at once.
                IsInitializingLookups = true;

                LocationResponse = await _lookupService.GetLookup<LocationResponse>(LookupType.Location);

                BEPCLookupResponse = await _lookupService.GetLookup<BEPCLookupResponse>(LookupType.BEPC);

                // The project lookup is filtered by the configured user ID, unlike the two lookups
                // before it, which send no body.
                Dictionary<string, string> bodyParameters = new Dictionary<string, string>
                {
                                    {"consumer", "JalveTo"},
                                    {"userID", Config.UserId }
                };
                ProjectIDResponse = await _lookupService.GetLookup<ProjectIDResponse>(LookupType.Project, bodyParameters);

                InitializeLookupValues();
            }
        }

        /// <summary>
        /// Builds every list first and assigns them afterwards, so each property raises
        /// PropertyChanged once with its final contents.
        /// </summary>
        private void InitializeLookupValues()
        {
            List<string> bp = GetBusinessPurposes();
            List<string> locations = GetLocations();
            List<string> projects = GetProject();
            List<string> expenseTypes = GetExpenseTypes();
            List<string> paymentTypes = GetPaymentMethods();
            List<string> currencies = GetCurrencies();
            List<string> invoiceToClients = GetInvoiceToClients();

            // Only business purposes are sorted alphabetically; the other lists keep the order the
            // service returned.
            BusinessPurposes = new ObservableCollection<string>(bp.OrderBy(x=>x).ToList());
            Locations = new ObservableCollection<string>(locations);
            Projects = new ObservableCollection<string>(projects);
            ExpenseTypes = new ObservableCollection<string>(expenseTypes);
            PaymentMethods = new ObservableCollection<string>(paymentTypes);
            Currencies = new ObservableCollection<string>(currencies);
            InvoiceToClients = new ObservableCollection<string>(invoiceToClients);

            // Handlers run while IsInitializingLookups is still true and IsOnceInitialized may
            // still be false, so a FetchLookupData called from a handler is skipped.
            OnLookupsUpdated?.Invoke();
            IsInitializingLookups = false;
            IsOnceInitialized = true;
        }

        private List<string> GetLocations()
        {
            List<string> locationlist = new List<string>();
            try
            {
                // A null anywhere in the response chain ends the loop through the catch below,
                // leaving whatever was gathered, which is empty when the chain itself is null.
                foreach (Location location in LocationResponse.ExpenseLocationResp.Locations)
                {
                    // Each entry is "code, description", for example "NYC, New York".
                    locationlist.Add(location.LocationCode + ", " + location.LocationDescr);
                }
            }
            catch (NullReferenceException) { }

            return locationlist;
        }

        private List<string> GetBusinessPurposes()
        {
            List<string> bp_desc_list = new List<string>();
            try
            {
                foreach (BusinessPurpose pur in BEPCLookupResponse.GetExpenseLookupResp.BusinessPurpose.BusinessPurposes)
                {
                    bp_desc_list.Add(pur.BusPurpDescr);
                }
            }
            catch (NullReferenceException) { }

            // Descriptions containing either phrase (case-sensitive substring match) are left out
            // of the list.
            if (bp_desc_list.Count > 0)
            {
                return bp_desc_list.Where(et => !et.Contains("Expectant Mother") && !et.Contains("Domestic Relocation")).ToList();
            }

            return bp_desc_list;
        }

        private List<string> GetProject()
        {
            List<string> project_id_desc_list = new List<string>();
            try
            {
                foreach (ProjectID projectId in ProjectIDResponse.ExpenseEmpProjIdsResp.ProjectIDS)
                {
                    // Each entry is "id, description, status", so three comma-separated parts.
                    project_id_desc_list.Add($"{projectId.ProjID}, {projectId.ProjDescr}, {projectId.ProjStatus}");
                }
            }
            catch (NullReferenceException) { }

            return project_id_desc_list;
        }

        /// <summary>
        /// Replaces the approver choices for one project; an empty or null projectID just leaves
        /// ApproverIDs empty.
        /// </summary>
        public async Task GetApproverIDs(string projectID)
        {
            // Cleared in place, so bindings see CollectionChanged rather than PropertyChanged, and
            // the old entries disappear even if the request fails.
            ApproverIDs.Clear();
            App.ProjectID = ""; // resetting projectID
            try
            {
                if (!String.IsNullOrEmpty(projectID))
                {
                    Dictionary<string, string> bodyParameters = new Dictionary<string, string>
                    {
                        {"consumer", "JalveTo"},
                        {"projID", projectID},
                        {"emplID", Config.UserId }
                    };

                    // Unlike the startup lookups, this request carries the project and the
                    // configured user as the employee.
                    ApproverIDResponse approverIDResponse = await _lookupService.GetLookup<ApproverIDResponse>(LookupType.ApproverID, bodyParameters);

                    if (approverIDResponse != null && approverIDResponse.GetExpenseApproversResp != null && 
                        approverIDResponse.GetExpenseApproversResp.Approver != null)
                    {
                        // Only approvers whose status is exactly "Active" are offered.
                        var approvers = approverIDResponse.GetExpenseApproversResp.Approver.Where(y => y.ApproverStatus == "Active");

                        if (approvers != null)
                        {
                            foreach (var approverName in approvers)
                            {
                                // Entries are "id, name", the same shape that is checked against
                                // App.ProjectID below.
                                ApproverIDs.Add($"{approverName.ApproverID}, {approverName.ApproverName}");
                            }

                            // App.ProjectID is read after the awaited request; the "ApproverID"
                            // message is sent only when it is non-empty and matches none of the
                            // new entries.
                            string projectIDFromApprovar = App.ProjectID;

                            if (!string.IsNullOrEmpty(projectIDFromApprovar) && !ApproverIDs.Contains(projectIDFromApprovar))
                            {
                                MessagingCenter.Send<LookupsRepo, string>(this, "ApproverID", "Empty");
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }

            // Reset again on every exit path, including after a caught NullReferenceException.
            App.ProjectID = ""; // resetting projectID
        }

        private List<string> GetExpenseTypes()
        {
            List<string> etlist = new List<string>();
            try
            {
                foreach (ExpenseType et in BEPCLookupResponse.GetExpenseLookupResp.ExpenseType.ExpenseTypes)
                {
                    etlist.Add(et.ExpenseTypeDescr);
                }
            }
            catch (NullReferenceException) { }

            // Descriptions containing any of these five phrases are dropped; the match is a
            // case-sensitive substring test, so "Team Meals Other" would also be removed.
            return etlist.Where(et => !et.Contains("Mileage") && !et.Contains("Business Meals with Customers") && !et.Contains("Expectant Mother") 
             && !et.Contains("Entertainment") && !et.Contains("Team Meals")).ToList();
        }

        private List<string> GetInvoiceToClients()
        {
            // Fixed choices, not fetched from the service.
            return new List<string>()
            {
                "Billable to Client", "Nonbillable"
            };
        }

        private List<string> GetPaymentMethods()
        {
            List<string> paymentlist = new List<string>();
            try
            {
                foreach (PaymentType cur in BEPCLookupResponse.GetExpenseLookupResp.PaymentType.PaymentTypes)
                {
                    paymentlist.Add(cur.PaymentDescr);
                }
            }
            catch (NullReferenceException) { }

            return paymentlist;
        }

        private List<string> GetCurrencies()
        {
            List<string> curlist = new List<string>();
            try
            {
                foreach (Currency cur in BEPCLookupResponse.GetExpenseLookupResp.Currency.Currencies)
                {
                    // Each entry is "code, description", for example "USD, US Dollar".
                    curlist.Add(cur.CurrencyCd + ", " + cur.CurrencyDescr);
                }
            }
            catch (NullReferenceException) { }

            return curlist;
        }
        #endregion

        #region OnPropertyChanged implementation
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Creates the shared instance if needed and starts the first fetch, without waiting for it
        /// to finish.
        /// </summary>
        public static void Init()
        {
            GetLookupRepo();
        }
    }
}
