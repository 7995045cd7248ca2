/*
 * A view model for a request form and its history list. On construction it loads facilities,
 * reasons, project allocations, declarations and history over HTTP, and it reloads the four lookup
 * lists (not history) whenever connectivity comes back with Internet access. Picking a project
 * clears the approver list and fetches that project's approvers. SubmitPopCommand checks the
 * fields and the date order and sets per-field error flags; when they pass it shows a confirm
 * step, and SubmitCommand then posts through SaveOARData, whose Success case resets the form,
 * raises EventForHistory and reloads history. Cancelling runs RequestCancelCommand, then
 * YesCommand, then PostCancelOARRequest, and DigitalCount drives a one-second countdown that
 * closes those popups when it reaches zero; DestroyEvents must be called to drop the connectivity
 * subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Http;
using System.Collections.Generic;
using System.Windows.Input;
using JalveTo.Services;
using JalveTo.Tasks;
using JalveTo.Models;
using System.Text;
using System.Timers;

namespace JalveTo
{
    /// <summary>
    /// OnPropertyChanged and OperationInProgress are not declared in this class and are inherited
    /// from BaseViewModel; every bindable property below raises its change through
    /// OnPropertyChanged with the property name as a literal string, so renaming a property means
    /// renaming that string too.
    /// </summary>
    public class OARVM : BaseViewModel
    {
        #region Variable Decleration
        /// <summary>
        /// Backing fields for the boolean bindable properties below; each of those setters stores
        /// the value and raises PropertyChanged only when the new value differs from the stored
        /// one.
        /// </summary>
        bool isRefreshing, isActivityInd, isVaccinated, isMyHistoryVisible, isMyHistoryViewVisible, isCancelRequest, isPolicy;
        bool isErrorPopup, isErrorEndDate, isErrorStartDate, isErrorPhoneNumber, isErrorReason, isConfirm, isErrorProject, isErrorApprover, isErrorLocation, isApproverEnable, isProgressBar;
        bool isSubmitPopup, isSubmitVisible, isWebViewRequest, approverLoading;


        /// <summary>
        /// Form text state. StartDate and EndDate are strings copied as-is into the request, while
        /// the DateTime fields ActualStartDate and ActualEndDate are used only for the date order
        /// check in SubmitPopCommand.
        /// </summary>
        string empId;
        string name;
        string phoneNumber;
        string startDate;
        string endDate;

        /// <summary>
        /// Public fields that the constructor sets to the current time; within this class nothing
        /// else writes them, so the date order check in SubmitPopCommand compares whatever values
        /// the view has assigned.
        /// </summary>
        public DateTime ActualStartDate, ActualEndDate;

        /// <summary>
        /// Public backing field for ReasonList; it stays null until GetReason gets a non-null
        /// response.
        /// </summary>
        public ObservableCollection<OARReason> reasonList;

        /// <summary>
        /// Raised with no arguments after a successful save, before the form is reset and history
        /// is reloaded; the null check means no handler is needed.
        /// </summary>
        public event HistoryPageEnable EventForHistory;
        #endregion

        #region Properties
        /// <summary>
        /// The two opacities mark which of the two tabs is emphasised: 1 and 0.5 here for the new
        /// request tab, swapped to 0.5 and 1 by HistoryViewCommand, and restored by ResetValues.
        /// </summary>
        double opacityNewReqNumber = 1;
        public double OpacityNewReqNumber
        {
            get { return opacityNewReqNumber; }
            set
            {
                opacityNewReqNumber = value;
                OnPropertyChanged("OpacityNewReqNumber");
            }
        }
        double opacityHistoryNumber = 0.5;
        public double OpacityHistoryNumber
        {
            get { return opacityHistoryNumber; }
            set
            {
                opacityHistoryNumber = value;
                OnPropertyChanged("OpacityHistoryNumber");
            }
        }
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (isRefreshing != value)
                {
                    isRefreshing = value;
                    OnPropertyChanged("IsRefreshing");
                }
            }
        }
        public bool IsActivityInd
        {
            get { return isActivityInd; }
            set
            {
                if (isActivityInd != value)
                {
                    isActivityInd = value;
                    OnPropertyChanged("IsActivityInd");
                }
            }
        }
        /// <summary>
        /// Starts true, and this class never changes it.
        /// </summary>
        bool _isMyRequestVisible = true;
        public bool IsMyRequestVisible
        {
            get { return _isMyRequestVisible; }
            set
            {
                if (_isMyRequestVisible != value)
                {
                    _isMyRequestVisible = value;
                    OnPropertyChanged("IsMyRequestVisible");
                }
            }
        }
        public bool IsVaccinated
        {
            get { return isVaccinated; }
            set
            {
                if (isVaccinated != value)
                {
                    isVaccinated = value;
                    OnPropertyChanged("IsVaccinated");
                }
            }
        }
        public bool IsMyHistoryVisible
        {
            get { return isMyHistoryVisible; }
            set
            {
                if (isMyHistoryVisible != value)
                {
                    isMyHistoryVisible = value;
                    OnPropertyChanged("IsMyHistoryVisible");
                }
            }
        }

        public bool IsMyHistoryViewVisible
        {
            get { return isMyHistoryViewVisible; }
            set
            {
                if (isMyHistoryViewVisible != value)
                {
                    isMyHistoryViewVisible = value;
                    OnPropertyChanged("IsMyHistoryViewVisible");
                }
            }
        }

        public bool IsCancelRequest
        {
            get { return isCancelRequest; }
            set
            {
                if (isCancelRequest != value)
                {
                    isCancelRequest = value;
                    OnPropertyChanged("IsCancelRequest");
                }
            }
        }

        public bool IsPolicy
        {
            get { return isPolicy; }
            set
            {
                if (isPolicy != value)
                {
                    isPolicy = value;
                    OnPropertyChanged("IsPolicy");
                }
            }
        }
        /// <summary>
        /// Like the other error texts below, this starts with a fixed message that this class never
        /// reassigns; only the matching IsError flags are switched on and off.
        /// </summary>
        string errorDescription = "Backend Service is down, Please try again later";
        public string ErrorDescription
        {
            get { return errorDescription; }
            set
            {
                if(errorDescription != value)
                {
                    errorDescription = value;
                    OnPropertyChanged("ErrorDescription");
                }
            }
        }
        /// <summary>
        /// Set true when the history, facility or reason request returns null, and cleared only by
        /// CloseErrorCommand.
        /// </summary>
        public bool IsErrorPopup
        {
            get { return isErrorPopup; }
            set
            {
                if (isErrorPopup != value)
                {
                    isErrorPopup = value;
                    OnPropertyChanged("IsErrorPopup");
                }
            }
        }
        /// <summary>
        /// The date error flags are raised by SubmitPopCommand and cleared only by ResetValues,
        /// because no setter clears them when a date is edited.
        /// </summary>
        public bool IsErrorEndDate
        {
            get { return isErrorEndDate; }
            set
            {
                if (isErrorEndDate != value)
                {
                    isErrorEndDate = value;
                    OnPropertyChanged("IsErrorEndDate");
                }
            }
        }
        public bool IsErrorStartDate
        {
            get { return isErrorStartDate; }
            set
            {
                if (isErrorStartDate != value)
                {
                    isErrorStartDate = value;
                    OnPropertyChanged("IsErrorStartDate");
                }
            }
        }
        string errorPhoneNumber = "Phone Number is Required.";
        public string ErrorPhoneNumber
        {
            get { return errorPhoneNumber; }
            set
            {
                if(errorPhoneNumber != value)
                {
                    errorPhoneNumber = value;
                    OnPropertyChanged("ErrorPhoneNumber");
                }
            }
        }
        /// <summary>
        /// Set only by SubmitPopCommand; the PhoneNumber setter clears it once the text is long
        /// enough, and ResetValues clears it after a successful check.
        /// </summary>
        public bool IsErrorPhoneNumber
        {
            get { return isErrorPhoneNumber; }
            set
            {
                if (isErrorPhoneNumber != value)
                {
                    isErrorPhoneNumber = value;
                    OnPropertyChanged("IsErrorPhoneNumber");
                }
            }
        }
        /// <summary>
        /// The Project, Approver, Location and Reason error flags below follow one pattern:
        /// SubmitPopCommand raises them, and choosing a non-null item in the matching selection
        /// property clears them.
        /// </summary>
        public bool IsErrorReason
        {
            get { return isErrorReason; }
            set
            {
                if (isErrorReason != value)
                {
                    isErrorReason = value;
                    OnPropertyChanged("IsErrorReason");
                }
            }
        }
        public bool IsConfirm
        {
            get { return isConfirm; }
            set
            {
                if(isConfirm != value)
                {
                    isConfirm = value;
                    OnPropertyChanged("IsConfirm");
                }
            }
        }
        string errorReason = "Reason is Required.";
        public string ErrorReason
        {
            get { return errorReason; }
            set
            {
                if(errorReason != value)
                {
                    errorReason = value;
                    OnPropertyChanged("ErrorReason");
                }
            }
        }
        string errorProject = "Project is Required.";
        public string ErrorProject
        {
            get { return errorProject; }
            set
            {
                if(errorProject != value)
                {
                    errorProject = value;
                    OnPropertyChanged("ErrorProject");
                }
            }
        }
        public bool IsErrorProject
        {
            get { return isErrorProject; }
            set {
                if (isErrorProject != value)
                {
                    isErrorProject = value;
                    OnPropertyChanged("IsErrorProject");
                }

            }
        }

        string errorApprover = "Approver is Required.";
        public string ErrorApprover
        {
            get { return errorApprover; }
            set
            {
                if (errorApprover != value)
                {
                    errorApprover = value;
                    OnPropertyChanged("ErrorApprover");
                }
            }
        }
        public bool IsErrorApprover
        {
            get { return isErrorApprover; }
            set
            {
                if(isErrorApprover != value)
                {
                    isErrorApprover = value;
                    OnPropertyChanged("IsErrorApprover");
                }
            }
        }
        string errorLocation = "Location is Required.";
        public string ErrorLocation
        {
            get { return errorLocation; }
            set
            {
                if(errorLocation != value)
                {
                    errorLocation = value;
                    OnPropertyChanged("ErrorLocation");
                }
            }
        }
        public bool IsErrorLocation
        {
            get { return isErrorLocation; }
            set
            {
                if(isErrorLocation != value)
                {
                    isErrorLocation = value;
                    OnPropertyChanged("IsErrorLocation");
                }
            }
        }
        /// <summary>
        /// False while no approver list for the current project has loaded: the project setter
        /// clears it, and GetProjectManager sets it only after a non-null response.
        /// </summary>
        public bool IsApproverEnable
        {
            get { return isApproverEnable; }
            set
            {
                if(isApproverEnable != value)
                {
                    isApproverEnable = value;
                    OnPropertyChanged("IsApproverEnable");
                }
            }
        }
        /// <summary>
        /// Body text of the shared submit/cancel popup: set to "Processing..." before each post,
        /// then replaced by the server's message or by a failure text when there is no response.
        /// </summary>
        string submitProcessing = "Processing...";
        public string SubmitProcessing
        {
            get { return submitProcessing; }
            set
            {
                if(submitProcessing != value)
                {
                    submitProcessing = value;
                    OnPropertyChanged("SubmitProcessing");
                }
            }
        }
        /// <summary>
        /// Chosen from the response Status: "Success" or "Warning" for those values, "Info" for any
        /// other status, and "Sorry!" when no response object comes back.
        /// </summary>
        string titlePop = "Info";
        public string TitlePop
        {
            get { return titlePop; }
            set
            {
                if(titlePop != value)
                {
                    titlePop = value;
                    OnPropertyChanged("TitlePop");
                }
            }
        }
        /// <summary>
        /// Switched on by SubmitCommand only, and switched off as soon as either post returns,
        /// whatever the outcome.
        /// </summary>
        public bool IsProgressBar
        {
            get { return isProgressBar; }
            set
            {
                if(isProgressBar != value)
                {
                    isProgressBar = value;
                    OnPropertyChanged("IsProgressBar");
                }
            }
        }

        public bool IsSubmitPopup
        {
            get { return isSubmitPopup; }
            set
            {
                if (isSubmitPopup != value)
                {
                    isSubmitPopup = value;
                    OnPropertyChanged("IsSubmitPopup");
                }
            }
        }
        public bool IsSubmitVisible
        {
            get { return isSubmitVisible; }
            set
            {
                if(isSubmitVisible != value)
                {
                    isSubmitVisible = value;
                    OnPropertyChanged("IsSubmitVisible");
                }
            }
        }
        /// <summary>
        /// Shows the web view; LinkCommand opens it and CloseWebViewCommand closes it.
        /// </summary>
        public bool IsWebViewRequest
        {
            get { return isWebViewRequest; }
            set
            {
                if (isWebViewRequest != value)
                {
                    isWebViewRequest = value;
                    OnPropertyChanged("IsWebViewRequest");
                }
            }
        }
        /// <summary>
        /// True from the start of GetProjectManager until the ApproverList setter or that method's
        /// finally block clears it.
        /// </summary>
        public bool ApproverLoading
        {
            get { return approverLoading; }
            set
            {
                if(approverLoading != value)
                {
                    approverLoading = value;
                    OnPropertyChanged("ApproverLoading");
                }
            }
        }

        /// <summary>
        /// A null value is not stored: the previous link stays and IsPolicy is cleared. Any
        /// non-null value, even an unchanged one, raises PropertyChanged.
        /// </summary>
        string policyLink = string.Empty;
        public string PolicyLink
        {
            get { return policyLink; }
            set
            {
                if (value != null)
                {
                    policyLink = value;
                    OnPropertyChanged("PolicyLink");
                }
                else
                {
                   IsPolicy = false;
                }
            }
        }

        string errorStartDate = "Start date should be less than or equal to end date";
        public string ErrorStartDate
        {
            get { return errorStartDate; }
            set
            {
                if(errorStartDate != value)
                {
                    errorStartDate = value;
                    OnPropertyChanged("ErrorStartDate");
                }
            }
        }
        string errorEndDate = "End date should be greater than or equal to start date";
        public string ErrorEndDate
        {
            get { return errorEndDate; }
            set
            {
                if(errorEndDate != value)
                {
                    errorEndDate = value;
                    OnPropertyChanged("ErrorEndDate");
                }
            }
        }

        public string EmpId
        {
            get { return empId; }
            set
            {
                if (empId != value)
                {
                    empId = value;
                    OnPropertyChanged("EmpId");
                }
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                if (phoneNumber != value)
                {
                    phoneNumber = value;
                    // Typing clears the phone error once the text reaches 10 characters: "12345"
                    // leaves the flag as it is, and a 10-digit number clears it. Only
                    // SubmitPopCommand sets the flag.
                    if (phoneNumber.Length >= 10)
                    {
                        IsErrorPhoneNumber = false;
                    }
                    OnPropertyChanged("PhoneNumber");
                }
            }
        }
        public string StartDate
        {
            get { return startDate; }
            set
            {
                if (startDate != value)
                {
                    startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }
        public string EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// SubmitPopCommand fills this instance to run its checks, and SaveOARData replaces it with
        /// a new instance built from the current fields before posting.
        /// </summary>
        public OfficeAccessRequest oARItems = new OfficeAccessRequest();
        public OfficeAccessRequest OARItems
        {
            get { return oARItems; }
            set
            {
                oARItems = value;
                OnPropertyChanged("OARItems");
            }
        }


        /// <summary>
        /// One instance is reused for every cancellation; PostCancelOARRequest overwrites its four
        /// fields from SelectedOARHistory before each post.
        /// </summary>
        public OARCancelRequest cancelOARRequestItem = new OARCancelRequest();
        public OARCancelRequest CancelOARRequestItem
        {
            get { return cancelOARRequestItem; }
            set
            {
                cancelOARRequestItem = value;
                OnPropertyChanged("CancelOARRequestItem");
            }
        }
        public ObservableCollection<OfficeAccessHistory> oARHistoryList = new ObservableCollection<OfficeAccessHistory>();
        public ObservableCollection<OfficeAccessHistory> OARHistoryList
        {
            get { return oARHistoryList; }
            set
            {
                // Null assignments are ignored, so a failed load keeps the previous list.
                // IsNotEmptyData is also notified because it is computed from this list.
                if(value != null)
                {
                    oARHistoryList = value;
                    OnPropertyChanged("OARHistoryList");
                    OnPropertyChanged("IsNotEmptyData");
                }

            }
        }

        /// <summary>
        /// Computed with no backing field, so the UI learns of changes only through the
        /// OARHistoryList setter, which replaces the collection on every successful load.
        /// </summary>
        public bool IsNotEmptyData
        {
            get
            {
                return (OARHistoryList != null && OARHistoryList.Count > 0);
            }
        }
        public ObservableCollection<OARFacility> oARFacilityList = new ObservableCollection<OARFacility>();
        public ObservableCollection<OARFacility> OARFacilityList
        {
            get { return oARFacilityList; }
            set
            {
                // A null assignment is ignored, so GetFacility's null-response path leaves the
                // previously loaded facilities in place.
                if(value != null)
                {
                    oARFacilityList = value;
                    OnPropertyChanged("OARFacilityList");
                }
            }
        }

        /// <summary>
        /// Filled by GetOARDeclaration; unlike the other lists, its setter accepts null and always
        /// raises PropertyChanged.
        /// </summary>
        public ObservableCollection<string> declarationList = new ObservableCollection<string>();
        public ObservableCollection<string> DeclarationList
        {
            get { return declarationList; }
            set
            {
                declarationList = value;
                OnPropertyChanged("DeclarationList");
            }
        }

        public OARFacility selectedLocation = new OARFacility();
        public OARFacility SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                // A null selection is ignored. A non-null one shows the policy entry only when its
                // facilityPolicy text is non-empty, and it always clears the location error.
                if (value != null)
                {
                    selectedLocation = value;
                    if (!string.IsNullOrEmpty(selectedLocation.facilityPolicy))
                    {
                        IsPolicy = true;
                    }
                    else
                    {
                        IsPolicy = false;
                    }
                    IsErrorLocation = false;
                    OnPropertyChanged("SelectedLocation");
                }
            }
        }
        public OARProjectManager selectedApproverItem = new OARProjectManager();
        public OARProjectManager SelectedApproverItem
        {
            get { return selectedApproverItem; }
            set
            {
                // A null value is ignored. The ApproverList setter assigns a new empty item here
                // on every list load, so each new approver list clears the previous choice.
                if (value != null)
                {
                    selectedApproverItem = value;
                    IsErrorApprover = false;
                    OnPropertyChanged("SelectedApproverItem");
                }
            }
        }
        public AllocationDetail projectSelectedItem = new AllocationDetail();
        public AllocationDetail ProjectSelectedItem
        {
            get { return projectSelectedItem; }
            set
            {
                if (value != null)
                {
                    // Changing the project disables the approver picker and clears the approver
                    // list before the new approvers are fetched.
                    projectSelectedItem = value;
                    IsErrorProject = false;
                    IsApproverEnable = false;
                    // Assigning an empty list also resets the selected approver to an empty item
                    // until GetProjectManager replaces the list.
                    ApproverList = new ObservableCollection<OARProjectManager>();
                    // Not awaited: the setter returns at once, and ApproverList and
                    // IsApproverEnable are filled when the request completes. ResetSelectedValues
                    // also goes through this setter, so resetting the form starts an approver
                    // request too.
                    GetProjectManager(projectSelectedItem.projectId);
                    OnPropertyChanged("ProjectSelectedItem");
                }
            }
        }
        public ObservableCollection<OARReason> ReasonList
        {
            get { return reasonList; }
            set
            {
                if(value != null)
                {
                    reasonList = value;
                    OnPropertyChanged("ReasonList");
                }
            }
        }

        public OARReason selectedItemForReason = new OARReason();
        public OARReason SelectedItemForReason
        {
            get { return selectedItemForReason; }
            set
            {
                if (value != null)
                {
                    // A null value is ignored; a real selection clears the reason error, and
                    // SubmitPopCommand reads its value field.
                    selectedItemForReason = value;
                    IsErrorReason = false;
                    OnPropertyChanged("SelectedItemForReason");
                }
            }
        }
        ObservableCollection<AllocationDetail> projectList = new ObservableCollection<AllocationDetail>();
        public ObservableCollection<AllocationDetail> ProjectList
        {
            get { return projectList; }
            set
            {
                // Unlike the other list setters, this one compares references and accepts null.
                // GetProjectAllocation always assigns a new collection, so each success raises the
                // change.
                if(projectList != value)
                {
                    projectList = value;
                    OnPropertyChanged("ProjectList");
                }
            }
        }
        public ObservableCollection<OARProjectManager> approverList = new ObservableCollection<OARProjectManager>();
            public ObservableCollection<OARProjectManager> ApproverList
            {
            get { return approverList; }
            set
            {
                if(value != null)
                {
                    approverList = value;
                    // Any non-null list ends the loading state and replaces the selected approver
                    // with an empty item, so after each load the user has to pick an approver
                    // again.
                    ApproverLoading = false;
                    SelectedApproverItem = new OARProjectManager();
                    OnPropertyChanged("ApproverList");
                }
            }
        }

        /// <summary>
        /// The entry that a cancellation applies to: PostCancelOARRequest reads its id and both
        /// dates, so it must be set before YesCommand runs.
        /// </summary>
        OfficeAccessHistory _selectedOARHistory;
        public OfficeAccessHistory SelectedOARHistory
        {
            get { return _selectedOARHistory; }
            set
            {
                _selectedOARHistory = value;
                OnPropertyChanged("SelectedOARHistory");
            }
        }
        /// <summary>
        /// Fixed to the date when the view model was created; nothing in this class updates it
        /// later.
        /// </summary>
        private DateTime _minimumDate = DateTime.Now.Date;
        public DateTime MinimumDate
        {
            get { return _minimumDate; }
            set
            {
                if (_minimumDate != value)
                {
                    _minimumDate = value;
                    OnPropertyChanged("MinimumDate");
                }
            }
        }
        /// <summary>
        /// Loadingprogress and IsLoader are set together by LinkCommand, and NavigateTimer clears
        /// them about three seconds later.
        /// </summary>
        bool loadingprogress;

        public bool Loadingprogress
        {
            get { return loadingprogress; }
            set
            {
                loadingprogress = value;
                OnPropertyChanged("Loadingprogress");
            }
        }
        bool isLoader;
        public bool IsLoader
        {
            get { return isLoader; }
            set
            {
                isLoader = value;
                OnPropertyChanged("IsLoader");
            }
        }
        #endregion

        /// <summary>
        /// Name and EmpId come from User.Name and Config.UserId when the view model is created, so
        /// the request reflects the user signed in at that moment.
        /// </summary>
        public OARVM()
        {
            Name = User.Name;
            EmpId = Config.UserId;
            ActualStartDate = DateTime.Now;
            ActualEndDate = DateTime.Now;
            // Removing the handler before adding it keeps one instance from being subscribed
            // twice; removing a handler that was never added does nothing.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // The five loads start on the thread pool and none is awaited, so they run at the same
            // time and finish in any order. Only history is loaded with the activity indicator on.
            // Each load catches its own exceptions.
            _ = Task.Run(async () =>
              {
                  _ = GetFacility();
                  _ = GetReason();
                  _ = GetProjectAllocation();
                  _ = GetOARDeclaration();
                  _ = GetOARHistory(true);
              });
        }

        /// <summary>
        /// Runs on every connectivity change but reloads only when access is full Internet. History
        /// is not reloaded here; the refresh command and successful posts handle that.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var networkAccess = Connectivity.NetworkAccess;
            var profiles = e.ConnectionProfiles;

            if (networkAccess == NetworkAccess.Internet)
            {
                _ = GetFacility();
                _ = GetReason();
                _ = GetProjectAllocation();
                _ = GetOARDeclaration();
            }
        }

        /// <summary>
        /// Connectivity.ConnectivityChanged is a static event, so the subscription made in the
        /// constructor keeps this instance reachable until this method removes it.
        /// </summary>
        public void DestroyEvents()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

        }
        /// <summary>
        /// Each assignment goes through its property setter, so the location, approver, project and
        /// reason error flags are cleared as well. The project assignment also empties ApproverList
        /// and starts an approver request. The date strings are left as they are.
        /// </summary>
        private void ResetSelectedValues()
        {
            SelectedLocation = new OARFacility();
            SelectedApproverItem = new OARProjectManager();
            ProjectSelectedItem = new AllocationDetail();
            SelectedItemForReason = new OARReason();
            PhoneNumber = string.Empty;
            IsVaccinated = false;
            IsConfirm = false;
        }

        /// <summary>
        /// Builds a new request from the current form state rather than from what SubmitPopCommand
        /// checked, posts it, and returns the server's message, or "" when no response object comes
        /// back.
        /// </summary>
        async Task<string> SaveOARData()
        {
            OARItems = new OfficeAccessRequest();
            OARItems.Name = Name;
            OARItems.Uid = EmpId;
            OARItems.IsVaccinated = IsVaccinated;
            OARItems.PhoneNumber = PhoneNumber;
            OARItems.Location = SelectedLocation.facilityId;
            OARItems.ManagerId = SelectedApproverItem.approverId;
            OARItems.ProjectId = ProjectSelectedItem.projectId;
            OARItems.StartDate = StartDate;
            OARItems.Reason = SelectedItemForReason.value;
            OARItems.EndDate = EndDate;
            string url = Config.SaveOARData;
            StringBuilder desc = new StringBuilder();
            // The request is serialised with Common.Serialise and posted to Config.SaveOARData; a
            // null result is handled below as a failed request.
            OARErrorMessage responseObject = await ServiceProvider.GetHttpService().PostAsync<OARErrorMessage>(HttpMethod.Post, Common.Serialise(OARItems), url, desc, true, true);
            // The progress bar is switched off for every outcome, so the popup then shows the
            // result text.
            IsProgressBar = false;
            if (responseObject != null)
            {
                switch (responseObject.Status)
                {
                    case "Success":
                        IsProgressBar = false;
                        SubmitProcessing = responseObject.Message;
                        TitlePop = "Success";
                        if (EventForHistory != null)
                        {
                            EventForHistory();
                        }
                        // The form is reset only after the event is raised, and history is
                        // reloaded without the activity indicator and without being awaited.
                        ResetSelectedValues();
                        _ = GetOARHistory();
                        break;

                    case "Warning":
                        TitlePop = "Warning";
                        SubmitProcessing = responseObject.Message;
                        break;

                    default:
                        TitlePop = "Info";
                        SubmitProcessing = responseObject.Message;
                        break;
                }
                // Hides the confirm step after any server response; when there is no response it
                // stays visible so the user can submit again.
                IsSubmitVisible = false;
                return responseObject.Message;
            }
            else
            {
                TitlePop = "Sorry!";
                SubmitProcessing = "Your request has failed, Please try again";
            }
            return "";
        }
        /// <summary>
        /// Posts a cancellation for SelectedOARHistory and returns the server's message, or "" when
        /// no response object comes back. History is reloaded whenever any response arrives,
        /// whether or not it reports success.
        /// </summary>
        async Task<string> PostCancelOARRequest()
        {
            CancelOARRequestItem.ReqId = SelectedOARHistory.id;
            CancelOARRequestItem.StartDate = SelectedOARHistory.CustStartDate;
            CancelOARRequestItem.EndDate = SelectedOARHistory.CustEndDate;
            // DateTime.Now is already local, so ToLocalTime leaves it unchanged. The quoted '-',
            // 'T' and ':' are kept literally, and HH gives 24-hour time with no UTC offset in the
            // text.
            CancelOARRequestItem.ActionDate = DateTime.Now.ToLocalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
            string url = Config.OARCancelRequestPost;
            StringBuilder desc = new StringBuilder();
            OARErrorMessage responseObject = await ServiceProvider.GetHttpService().PostAsync<OARErrorMessage>(HttpMethod.Post, Common.Serialise(CancelOARRequestItem), url, desc, true, true);
            IsProgressBar = false;
            if (responseObject != null)
            {
                // Both branches set the same title and show the server's message, so only the
                // message text tells success from other statuses.
                if (responseObject.Status == "Success")
                {
                    TitlePop = "Info";
                    SubmitProcessing = responseObject.Message;
                }
                else
                {

                    TitlePop = "Info";
                    SubmitProcessing = responseObject.Message;
                }
                _ = GetOARHistory();
                return responseObject.Message;
            }
            else
            {
                TitlePop = "Sorry!";
                SubmitProcessing = "Your cancellation request has failed, Please try again";
            }
            return "";
        }
        /// <summary>
        /// Returns the loaded instructions, or null when the response is null or the call throws.
        /// Unlike the other loaders it never raises the error popup and leaves DeclarationList
        /// unchanged on failure.
        /// </summary>
        public async Task<List<string>> GetOARDeclaration()
        {
            try
            {
                string url = Config.GetOARInstructions;
                string filter = "";
                StringBuilder desc = new StringBuilder();
                List<string> OARFacilityResponse = await ServiceProvider.GetHttpService().GetAsync<List<string>>(filter, url, desc);
                if (OARFacilityResponse != null)
                {
                    DeclarationList = OARFacilityResponse.ToObservableCollection();
                    return OARFacilityResponse;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// The constructor passes true so the activity indicator shows on first load; refreshes and
        /// post-submit reloads use the default false. A null response raises the error popup and
        /// returns an empty collection but keeps the displayed list; an exception returns null.
        /// </summary>
        public async Task<ObservableCollection<OfficeAccessHistory>> GetOARHistory(bool isProgress = false)
        {
            IsActivityInd = isProgress;
            try
            {
                string url = Config.GetOARHistory;
                // History is always requested for Config.UserId, not for the EmpId property.
                string filter = "?UID=" + Config.UserId;
                StringBuilder desc = new StringBuilder();
                List<OfficeAccessHistory> OARHistoryResponse = await ServiceProvider.GetHttpService().GetAsync<List<OfficeAccessHistory>>(filter, url, desc);
                if (OARHistoryResponse != null)
                {
                    // Sorted by id, highest first: ids 3, 7, 5 are shown as 7, 5, 3.
                    OARHistoryList = OARHistoryResponse.OrderByDescending(x => x.id).ToObservableCollection();
                    return OARHistoryList;
                }
                else
                {
                    IsErrorPopup = true;
                    return new ObservableCollection<OfficeAccessHistory>();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // The finally block clears both busy flags whether the call succeeded, returned
                // empty or threw.
                OperationInProgress = false;
                IsActivityInd = false;
            }
            return null;
        }
        /// <summary>
        /// Same flow as GetOARHistory: a null response raises the error popup and returns an empty
        /// collection, and OARFacilityList's null check keeps the old facilities; an exception
        /// returns null.
        /// </summary>
        public async Task<ObservableCollection<OARFacility>> GetFacility()
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetOARFacility;
                string filter = "";
                StringBuilder desc = new StringBuilder();
                List<OARFacility> OARFacilityResponse = await ServiceProvider.GetHttpService().GetAsync<List<OARFacility>>(filter, url, desc);
                if (OARFacilityResponse != null)
                {
                    OARFacilityList = OARFacilityResponse.ToObservableCollection();
                    return OARFacilityList;
                }
                else
                {
                    IsErrorPopup = true;
                    return new ObservableCollection<OARFacility>();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                OperationInProgress = false;
            }
            return null;
        }
        public async Task<ObservableCollection<OARReason>> GetReason()
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetOARReason;
                // This local empId holds the query string "?empId=" plus Config.UserId; it hides
                // the field of the same name inside this method.
                string empId = "?empId=" + Config.UserId;
                StringBuilder desc = new StringBuilder();
                List<OARReason> OfficeAccessLocationResponse = await ServiceProvider.GetHttpService().GetAsync<List<OARReason>>(empId, url, desc);
                if (OfficeAccessLocationResponse != null)
                {
                    ReasonList = OfficeAccessLocationResponse.ToObservableCollection();
                    return ReasonList;
                }
                else
                {
                    // A null response raises the error popup; ReasonList keeps its previous value,
                    // which is null if no earlier load succeeded.
                    IsErrorPopup = true;
                    return new ObservableCollection<OARReason>();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                OperationInProgress = false;
            }
            return null;
        }

        /// <summary>
        /// Loads the projects allocated to the user for the current week, starting Monday. On a
        /// rejected response it returns an empty collection without touching ProjectList or raising
        /// the error popup; on an exception it returns null.
        /// </summary>
        public async Task<ObservableCollection<AllocationDetail>> GetProjectAllocation()
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetTSProjectAllocationUrl;
                DateTime date = DateTime.Now;
                // DayOfWeek.Sunday is 0, so without this step -0 + 1 would give the next Monday.
                // Stepping back to Saturday (6) gives -6 + 1 = -5 days, which lands on the Monday
                // just past.
                if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                {
                    date = date.AddDays((-1));
                }
                // Offset is 1 minus the weekday number: a Wednesday (3) gives -2 days, which is
                // Monday. This local StartDate hides the StartDate property.
                DateTime StartDate = date.AddDays(-(int)date.DayOfWeek + 1);
                string empId = "?empId=" + Config.UserId + "&fromDate=" + StartDate.Date.ToString("yyyy-MM-dd");
                StringBuilder desc = new StringBuilder();
                TimeSheetAllocation AllocationResponse = await ServiceProvider.GetHttpService().GetAsync<TimeSheetAllocation>(empId, url, desc);
                // The GetType test accepts only an object of exactly TimeSheetAllocation, and the
                // nested message must equal "Success"; any other case falls through to the empty
                // result.
                if (AllocationResponse != null && AllocationResponse.GetType() == typeof(TimeSheetAllocation) && AllocationResponse.EmpAllocationsResponse != null && AllocationResponse.EmpAllocationsResponse.AllocationDetails != null && AllocationResponse.EmpAllocationsResponse.message == "Success")
                {
                    ProjectList = AllocationResponse.EmpAllocationsResponse.AllocationDetails.ToObservableCollection();
                    return ProjectList;

                }
                else
                {
                    return new ObservableCollection<AllocationDetail>();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Fetches approvers for one project. A non-null response fills ApproverList (which clears
        /// the selected approver) and then enables the picker. A null response or an exception
        /// returns an empty collection and leaves the empty list and the disabled picker that the
        /// project setter set.
        /// </summary>
        public async Task<ObservableCollection<OARProjectManager>> GetProjectManager(string projectId)
        {
            OperationInProgress = true;
            try
            {
                ApproverLoading = true;
                string url = Config.GetOARProjectManager;
                string filter = "?UID=" + Config.UserId + "&ProjectId=" + projectId;
                StringBuilder desc = new StringBuilder();
                List<OARProjectManager> OARProjectManagerResponse = await ServiceProvider.GetHttpService().GetAsync<List<OARProjectManager>>(filter, url, desc);
                if (OARProjectManagerResponse != null)
                {
                    ApproverList = OARProjectManagerResponse.ToObservableCollection();
                    IsApproverEnable = true;
                    return ApproverList;
                }
                else
                {
                    return new ObservableCollection<OARProjectManager>();
                }
            }
            catch (Exception)
            {
                return new ObservableCollection<OARProjectManager>();
            }
            finally
            {
                OperationInProgress = false;
                // Ensures the loading state ends even when the response is null or the call
                // throws, since only the ApproverList setter clears it otherwise.
                ApproverLoading = false;
            }
        }
        private void ISLoaderVisibleFalse()
        {
            Loadingprogress = false;
            IsLoader = false;
        }

        /// <summary>
        /// Schedules one three-second tick on the main thread; the callback returns false, so
        /// Device.StartTimer runs it only once and the loader hides after about three seconds,
        /// however long the page takes to load.
        /// </summary>
        void NavigateTimer()
        {
            try
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                    {
                        ISLoaderVisibleFalse();
                        return false;
                    });
                });
            }
            catch (Exception)
            {
            }
        }
        #region Commands
        /// <summary>
        /// The command parameter is unused: the link always comes from the selected location's
        /// facilityPolicy. If that is null, the PolicyLink setter keeps the previous link and hides
        /// the policy entry while the web view still opens. Each read of these command properties
        /// builds a new Command object.
        /// </summary>
        public ICommand LinkCommand
        {
            get { return new Command<string>(async (url) =>
            {                
                IsWebViewRequest = true;
                Loadingprogress = true;
                IsLoader = true;
                PolicyLink = SelectedLocation.facilityPolicy;
                NavigateTimer();
            }); }
        }
        /// <summary>
        /// Hides the web view only; the loader flags are cleared separately by the NavigateTimer
        /// tick.
        /// </summary>
        public ICommand CloseWebViewCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    IsWebViewRequest = false;
                });
            }
        }
        /// <summary>
        /// Hides the history detail view without changing the tab opacities.
        /// </summary>
        public ICommand CloseOARMViewCommand
        {
            get
            {
                return new Command<string>((url) =>
                {
                    IsMyHistoryViewVisible = false;
                });
            }
        }
        /// <summary>
        /// The tapped item passed in is not stored here; the entry used for a cancellation reaches
        /// PostCancelOARRequest only through SelectedOARHistory. The command also emphasises the
        /// history tab and shows the detail view.
        /// </summary>
        public ICommand HistoryViewCommand
        {
            get
            {
                return new Command<OfficeAccessHistory>(async (items) =>
                {
                    OpacityNewReqNumber = 0.5;
                    OpacityHistoryNumber = 1;
                    IsMyHistoryViewVisible = true;
                });
            }
        }

        /// <summary>
        /// Closes the detail view and opens the cancel confirmation; a DigitalCount started with
        /// PopTypes.CancelRequest stops once IsCancelRequest turns false.
        /// </summary>
        public ICommand RequestCancelCommand
        {
            get
            {
                return new Command<List<OfficeAccessHistory>>((item) =>
                {
                    IsMyHistoryViewVisible = false;
                    IsCancelRequest = true;
                });
            }
        }
        /// <summary>
        /// Reuses the submit popup to show the cancellation result, resetting its text first so a
        /// previous message is not shown while the post runs.
        /// </summary>
        public ICommand YesCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    IsCancelRequest = false;
                    IsSubmitPopup = true;
                    SubmitProcessing = "Processing...";
                    await PostCancelOARRequest();
                });
            }
        }
        public ICommand NoCommand
        {
            get
            {
                return new Command<string>((item) =>
                {
                    IsCancelRequest = false;
                });
            }
        }
        /// <summary>
        /// The second step after SubmitPopCommand has made the confirm view visible: it shows the
        /// popup with its progress bar, then posts through SaveOARData.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    SubmitProcessing = "Processing...";
                    IsSubmitPopup = true;
                    IsProgressBar = true;
                    await SaveOARData();
                });
            }
        }
        /// <summary>
        /// Backs out of the confirm step without posting; the form values and selections stay as
        /// they were.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    IsSubmitVisible = false;
                    IsConfirm = false;
                });
            }
        }
        /// <summary>
        /// Validation step: copies the form into OARItems, requires a phone number of at least 10
        /// characters and non-empty location, approver, project, reason and both date strings, and
        /// checks the date order only when all of these are present.
        /// </summary>
        public ICommand SubmitPopCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    OARItems.PhoneNumber = PhoneNumber;
                    OARItems.Location = SelectedLocation.facilityId;
                    OARItems.ManagerId = SelectedApproverItem.approverId;
                    OARItems.ProjectId = ProjectSelectedItem.projectId;
                    OARItems.StartDate = StartDate;
                    OARItems.Reason = SelectedItemForReason.value;
                    OARItems.EndDate = EndDate;
                    // A null phone number makes ?.Length null, and comparing null with 10 gives
                    // false, so a null number fails the check just like a short one.
                    if (OARItems.PhoneNumber?.Length >= 10 && !string.IsNullOrEmpty(OARItems.Location) && !string.IsNullOrEmpty(OARItems.ManagerId) && !string.IsNullOrEmpty(OARItems.ProjectId) && !string.IsNullOrEmpty(OARItems.Reason) && !string.IsNullOrEmpty(OARItems.StartDate) && !string.IsNullOrEmpty(OARItems.EndDate))
                    {
                        if (ActualEndDate.Date >= ActualStartDate.Date && ActualStartDate.Date <= ActualEndDate.Date)
                        {
                            IsSubmitVisible = true;
                            // After a passed check the confirm view is shown and ResetValues
                            // clears every error flag and returns emphasis to the new request tab.
                            ResetValues();
                        }
                        else
                        {
                            // Both checks run on a failed order, so an end date one day before the
                            // start raises both the end date and the start date errors.
                            if (ActualEndDate.Date <= ActualStartDate.Date)
                            {
                                IsErrorEndDate = true;
                            }
                            if (ActualStartDate.Date >= ActualEndDate.Date)
                            {
                                IsErrorStartDate = true;
                            }
                        }
                    }
                    else
                    {
                        // Each missing field gets its own flag, so several errors can show at
                        // once. For example, a 5-character phone with no location raises
                        // IsErrorPhoneNumber and IsErrorLocation, and the date order is not
                        // checked on this path.
                        if (string.IsNullOrEmpty(PhoneNumber) || PhoneNumber.Length < 10)
                        {
                            IsErrorPhoneNumber = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.Location))
                        {
                            IsErrorLocation = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.ManagerId))
                        {
                            IsErrorApprover = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.ProjectId))
                        {
                            IsErrorProject = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.StartDate))
                        {
                            IsErrorStartDate = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.Reason))
                        {
                            IsErrorReason = true;
                        }
                        if (string.IsNullOrEmpty(OARItems.EndDate))
                        {
                            IsErrorEndDate = true;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Hiding the popup also ends a PopTypes.SubmitRequest countdown on its next tick, provided
        /// the cancel confirmation is closed as well.
        /// </summary>
        public ICommand CloseSubmitPopCommand
        {
            get
            {
                return new Command<string>((item) =>
                {
                    IsSubmitPopup = false;
                });
            }
        }
        /// <summary>
        /// Awaits the reload, which runs without the activity indicator, and only then clears
        /// IsRefreshing, so the pull-to-refresh spinner stays until the request ends whatever its
        /// outcome.
        /// </summary>
        public ICommand HistoryRefreshCommand => new Command(async () =>
        {
            _ = await GetOARHistory();
            IsRefreshing = false;
        });
        /// <summary>
        /// Only hides the popup; no failed load is retried here.
        /// </summary>
        public ICommand CloseErrorCommand => new Command(async () =>
        {
            IsErrorPopup = false;
        });

        /// <summary>
        /// Called after a passed check: clears every error flag and the confirm flag, resets the
        /// popup text, and restores the new request tab's emphasis. Selections and form values are
        /// kept for SaveOARData.
        /// </summary>
        private void ResetValues()
        {
            SubmitProcessing = "Processing...";
            IsErrorPhoneNumber = false;
            IsErrorLocation = false;
            IsErrorApprover = false;
            IsErrorProject = false;
            IsErrorStartDate = false;
            IsErrorReason = false;
            IsErrorEndDate = false;
            IsConfirm = false;
            OpacityNewReqNumber = 1;
            OpacityHistoryNumber = 0.5;
        }

        private void ResetDropDowns()
        {
        }
        #endregion

        #region Count Down
        /// <summary>
        /// ProgressValue counts down from Maximum to Minimum in DigitalCount; all three are bound
        /// so a progress control can show the time left.
        /// </summary>
        private double _ProgressValue;

        public double ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        private double _Minimum;

        public double Minimum
        {
            get { return _Minimum; }
            set
            {
                _Minimum = value;
                OnPropertyChanged("Minimum");
            }
        }

        private double _Maximum;

        public double Maximum
        {
            get { return _Maximum; }
            set
            {
                _Maximum = value;
                OnPropertyChanged("Maximum");
            }
        }
        /// <summary>
        /// timerRunning and time are started and stopped in step with the countdown; the one-second
        /// ticks themselves come from Device.StartTimer.
        /// </summary>
        bool timerRunning = false;
        Timer time = new Timer();

        /// <summary>
        /// Runs a countdown of count seconds. Each tick takes one from ProgressValue while it is
        /// above Minimum and stops early once the popup for popTypes is closed; when it reaches
        /// Minimum it closes both popups.
        /// </summary>
        public void DigitalCount(int count = 20, PopTypes popTypes = PopTypes.CancelRequest)
        {
            Minimum = 0;
            Maximum = count;
            ProgressValue = count;
            timerRunning = true;
            time.Start();
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // With count 20 the first 20 ticks take the value from 20 down to 0, and the 21st
                // tick, about 21 seconds in, takes the branch below and closes the popups. A count
                // of 0 closes them on the first tick.
                if (ProgressValue > Minimum)
                {
                    var digitalcount = this.ProgressValue;
                    this.ProgressValue = digitalcount - 1;
                    // The popup check comes after the decrement, so closing a popup ends the
                    // countdown on the next tick. SubmitRequest keeps counting while either popup
                    // is open, and any other PopTypes value behaves like CancelRequest.
                    switch (popTypes)
                    {
                        case PopTypes.CancelRequest:
                            if (!IsCancelRequest)
                            {
                                time.Stop();
                                timerRunning = false;
                                return false;
                            }
                            break;

                        case PopTypes.SubmitRequest:
                            if (!IsSubmitPopup && !IsCancelRequest)
                            {
                                time.Stop();
                                timerRunning = false;
                                return false;
                            }
                            break;

                        default:
                            if (!IsCancelRequest)
                            {
                                time.Stop();
                                timerRunning = false;
                                return false;
                            }
                            break;
                    }
                    return true;
                }
                else if (ProgressValue == Minimum)
                {
                    time.Stop();
                    timerRunning = false;
                    IsCancelRequest = false;
                    IsSubmitPopup = false;
                    return false;
                }
                return true;
            });
        }
        #endregion
    }
}
