/*
 * Holds the state of the visitor request pages and runs their service calls. Typed text is sent to
 * the lookup endpoints through the shared Get helper, and the results land in the bound
 * collections: visitor e-mails, employees to meet, holidays and the visitor's master data. The
 * pages toggle the flag pairs and fill EscortPeoples and VisitorFacilityList. GetAdVisitorResponse
 * then posts the finished request. Properties raise change notification through Set. Failed
 * lookups come back as empty defaults, with ErrorMessage, NoInternet and IsServiceDown describing
 * what went wrong.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models.VMTRequest;
using JalveTo.Services;
using Xamarin.Forms;
using Config = JalveTo.Models.Config;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of a visitor request (VMTCreateRequest, SearchVisitorEmail, VMTReqCreateDetails,
    /// VmtEmployeeSearch): the visitor looked up by e-mail with the facility, visitor type and ID
    /// proof lists, the employees to meet or escort, the facility holidays, the facilities added
    /// to the visit and the request posted for them.
    /// </summary>
    public class VMTCreateRequestVM : BaseViewModel
    {
        /// <summary>
        /// Always assigns and raises, even when the value is unchanged. CallerMemberName passes the
        /// calling property's name, so the raised name matches the binding path, such as
        /// "visitoremail".
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            field = value;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// The visitor's details as shown and edited on the request form; each raises its own name
        /// through Set.
        /// </summary>
        string _visitoremail, _emailId, _firstName, _lastName, _company, _contactNumber, _address, _visitorPhoto;
        public string visitoremail { get => _visitoremail; set => Set(ref _visitoremail, value); }
        public string emailId { get => _emailId; set => Set(ref _emailId, value); }
        public string firstName { get => _firstName; set => Set(ref _firstName, value); }
        public string lastName { get => _lastName; set => Set(ref _lastName, value); }
        public string company { get => _company; set => Set(ref _company, value); }
        public string contactNumber { get => _contactNumber; set => Set(ref _contactNumber, value); }
        public string address { get => _address; set => Set(ref _address, value); }
        public string VisitorPhoto { get => _visitorPhoto; set => Set(ref _visitorPhoto, value); }

        /// <summary>
        /// The text typed in the visitor e-mail and employee searches.
        /// </summary>
        public string valueTyped { get; set; }
        public string nameTyped { get; set; }
        public string idProofId { get; set; }
        public string ErrorMessage { get; set; }
        public string NoPendingImage => CommonSettings.NoPendingRegImage;

        /// <summary>
        /// 1 when the visitor brings a device, else 0.
        /// </summary>
        public int HaveAsset { get; set; }

        int _imageHeight, _escortHeight;
        public int ImageHeight { get => _imageHeight; set => Set(ref _imageHeight, value); }
        public int EscortHeight { get => _escortHeight; set => Set(ref _escortHeight, value); }

        /// <summary>
        /// The paired flags (Guest Wifi, TelroRel, Mail) are separate fields with no link between
        /// them. Each pair starts on its "No" side, so the page must set both members of a pair
        /// when it toggles one.
        /// </summary>
        bool _newVisitor, _isServiceDown, _isVisitorType, _typeArrowDown = true, _typeArrowUp, _isFacility, _showHoliday;
        bool _isGuestWifi, _isNoGuestWifi = true, _isTelroRel, _isNoTelroRel = true, _isMail, _isNoMail = true, _isEscort, _escortTxtEnable = true;
        public bool NewVisitor { get => _newVisitor; set => Set(ref _newVisitor, value); }
        public bool IsServiceDown { get => _isServiceDown; set => Set(ref _isServiceDown, value); }
        public bool IsVisitorType { get => _isVisitorType; set => Set(ref _isVisitorType, value); }
        public bool TypeArrowDown { get => _typeArrowDown; set => Set(ref _typeArrowDown, value); }
        public bool TypeArrowUp { get => _typeArrowUp; set => Set(ref _typeArrowUp, value); }
        public bool IsFacility { get => _isFacility; set => Set(ref _isFacility, value); }
        public bool ShowHoliday { get => _showHoliday; set => Set(ref _showHoliday, value); }
        public bool IsGuestWifi { get => _isGuestWifi; set => Set(ref _isGuestWifi, value); }
        public bool IsNoGuestWifi { get => _isNoGuestWifi; set => Set(ref _isNoGuestWifi, value); }
        public bool IsTelroRel { get => _isTelroRel; set => Set(ref _isTelroRel, value); }
        public bool IsNoTelroRel { get => _isNoTelroRel; set => Set(ref _isNoTelroRel, value); }
        public bool IsMail { get => _isMail; set => Set(ref _isMail, value); }
        public bool IsNoMail { get => _isNoMail; set => Set(ref _isNoMail, value); }
        public bool IsEscort { get => _isEscort; set => Set(ref _isEscort, value); }
        public bool EscortTxtEnable { get => _escortTxtEnable; set => Set(ref _escortTxtEnable, value); }
        /// <summary>
        /// The LAN the request asks for: the option the page toggles as TelroRel.
        /// </summary>
        public bool IsOblelinLan => IsTelroRel;

        public VisitorImage visitorPhoto { get; set; } = new VisitorImage();

        /// <summary>
        /// Every collection starts empty, so bindings never meet null before the first load.
        /// </summary>
        ObservableCollection<VisitorEmail> _visitorEmail = new ObservableCollection<VisitorEmail>();
        ObservableCollection<User> _user = new ObservableCollection<User>();
        ObservableCollection<VisitorType> _visitorTypeValue = new ObservableCollection<VisitorType>();
        ObservableCollection<Facility> _facilityValues = new ObservableCollection<Facility>();
        ObservableCollection<IDProofType> _idProofValues = new ObservableCollection<IDProofType>();
        ObservableCollection<Holiday> _holidayObj = new ObservableCollection<Holiday>();
        ObservableCollection<Response> _responseList = new ObservableCollection<Response>();
        public ObservableCollection<VisitorEmail> visitorEmail { get => _visitorEmail; set => Set(ref _visitorEmail, value); }
        public ObservableCollection<User> User { get => _user; set => Set(ref _user, value); }
        public ObservableCollection<VisitorType> visitorTypeValue { get => _visitorTypeValue; set => Set(ref _visitorTypeValue, value); }
        public ObservableCollection<Facility> facilityValues { get => _facilityValues; set => Set(ref _facilityValues, value); }
        public ObservableCollection<IDProofType> IDProofValues { get => _idProofValues; set => Set(ref _idProofValues, value); }
        /// <summary>
        /// A null assignment becomes an empty collection, so HolidayObj is never null.
        /// </summary>
        public ObservableCollection<Holiday> HolidayObj { get => _holidayObj; set => Set(ref _holidayObj, value ?? new ObservableCollection<Holiday>()); }
        public ObservableCollection<Response> ResponseList { get => _responseList; set => Set(ref _responseList, value); }
        /// <summary>
        /// Getter-only: the page changes these collections' contents, but the instances themselves
        /// never change, so bindings made once stay valid.
        /// </summary>
        public ObservableCollection<User> EscortPeoples { get; } = new ObservableCollection<User>();
        public ObservableCollection<VisitorFacilityData> VisitorFacilityList { get; } = new ObservableCollection<VisitorFacilityData>();

        /// <summary>
        /// GETs url with the query; a failed call leaves null, marks offline or service down and
        /// keeps the transport message.
        /// </summary>
        async Task<T> Get<T>(string query, string url) where T : class
        {
            // Each call raises OperationInProgress for its own duration and clears it in finally.
            OperationInProgress = true;
            try
            {
                var message = new StringBuilder();
                T result = await ServiceProvider.GetHttpService().GetAsync<T>(query, url, message, true, true, false, false);
                // A null result while the device is reachable is counted as the service being
                // down. While offline, NoInternet is set and IsServiceDown is cleared.
                if (result == null)
                {
                    ErrorMessage = message.ToString();
                    NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
                    IsServiceDown = !NoInternet;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the requested type's name and turned into null, so
                // callers only have to handle null.
                Config.WriteLogInfo(typeof(T).Name, ex.Message, "", "", "VMTCreateRequestVM", "");
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Lists the known visitor e-mails that match what was typed; none found offers a new
        /// visitor.
        /// </summary>
        public async void GetVisitorEmailID()
        {
            // The query is the typed text as it stands.
            var result = await Get<EmailCollection>("?email=" + valueTyped, Config.GetVmtEmail);
            visitorEmail = result?.VisitorEmailDetails?.Visitor ?? new ObservableCollection<VisitorEmail>();
            // A failed lookup also yields an empty list, so NewVisitor is true after an error as
            // well as after a genuine miss.
            NewVisitor = visitorEmail.Count == 0;
        }

        public async void GetEmployeeName()
        {
            var result = await Get<GetEmployeeData>("?name=" + nameTyped, Config.GetVmtRequestUrl);
            // A failed or empty search clears the employee list rather than keeping the previous
            // results.
            User = result?.UserInformation?.User ?? new ObservableCollection<User>();
        }

        /// <summary>
        /// The visitor known under the e-mail, with the lists the request form offers.
        /// </summary>
        public async Task<MasterDetails> GetVisitorData(string email)
        {
            var result = await Get<GetVisitorObj>("?email=" + email, Config.GetVmtUserByEmail);
            // Never returns null: with no match or a failed call, callers get an empty
            // MasterDetails.
            return result?.MasterDetails ?? new MasterDetails();
        }

        public async Task<HolidayList> GetHolidayData(string facilityId)
        {
            var result = await Get<GetHolidays>("?facilityId=" + facilityId, Config.GetVmtHolidays);
            // Falls back to a HolidayList whose holiday collection is empty but not null.
            return result?.holidayList ?? new HolidayList { holiday = new ObservableCollection<Holiday>() };
        }

        /// <summary>
        /// Posts the request, one entry a facility; the answer holds one response a facility.
        /// </summary>
        public async Task<ObservableCollection<Response>> GetAdVisitorResponse(AddrequestData request)
        {
            // Unlike Get, this method has no catch, so exceptions reach the caller after
            // OperationInProgress is cleared.
            OperationInProgress = true;
            try
            {
                var message = new StringBuilder();
                AddVisitorResponse result = await ServiceProvider.GetHttpService().PostAsync<AddVisitorResponse>(HttpMethod.Post, Tasks.Common.Serialise(request), Config.GetAddRequestUrl, message, true, true);
                // Overwritten on every post, including successful ones, with whatever text the
                // transport left in message.
                ErrorMessage = message.ToString();
                // Returns null when either the response or its OSBResponse is missing; otherwise
                // it returns the service's per-facility responses.
                return result?.OSBResponse?.response;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
