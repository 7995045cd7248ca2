/*
 * Backs an employee profile screen. The constructor records whether the device can reach the
 * network and starts loading the signed-in employee's record, whose sections are normalized and
 * exposed through change-notifying properties. Separate async loaders fetch reportees and project
 * allocations for a given employee, and category mappings for a category code. Each loader sets
 * flags such as NoInternet, IsNoData, IsNoReportee, IsNoProject, IsMainGrid and IsProfile that
 * tell the view which state to show. Every loader sets the shared OperationInProgress at its start
 * and clears it in a finally block. Each loader logs any exception through Config.WriteLogInfo
 * with its own tag and does not rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.Models.ITOnboarding;
using JalveTo.Services;
using Plugin.SecureStorage;
using JalveTo.Tasks;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// Derives from BaseViewModel, which supplies OnPropertyChanged and the OperationInProgress
    /// busy flag used by every loader here.
    /// </summary>
    public class NewEmployeeDetailsVM:BaseViewModel
    {
        #region Variables and Methods

        #region ImagePath

        /// <summary>
        /// Screen key passed to the image helpers and used as the secure-storage key in
        /// GetBackgroundImage; it is compared as a string, never parsed.
        /// </summary>
        public const string ScreenID_for_bg = "5";
        #endregion

        #region Variables

        /// <summary>
        /// Backing fields for the bindable properties below; each is written through its property
        /// so bindings receive change notifications.
        /// </summary>
        bool _nointernet;
        bool _noproject;
        ImageSource _userphoto;
        string _userphotostream;
        string _username;
        string _userid;
        ImageSource _background;
        bool _imageoperations;
        ObservableCollection<MyDetails> _generalList;
        PersonalProfile _personalDetails;
        JobProfile _jobDetails;
        Photo _photo;
        SeatInformation _seatDetails;
        HomeProject _homeProject;
        WorkExperience _experienceDetails;
        WorkLocation _locationDetails;
        ContactInformation _contactDetails;
        ObservableCollection<ReporteesResponse> _myreporteeDetails;
        IEnumerable<ProjectDetail> _mycurrentprojectDetails;
        IEnumerable<ProjectDetail> _mypreviousprojectDetails;
        List<Category> _basicEmployeeInfo;
        List<Category> _generalCategory;
        List<Category> _reporteeCategory;
        List<Category> _phoneCategory;
        List<Category> _projectCategory;
        /// <summary>
        /// These four are public fields as well as property backers, so writing them directly
        /// changes the value without raising OnPropertyChanged.
        /// </summary>
        public int _selIndex;
        public int _selectedIndex;
        public bool _isnoReportee;
        public bool _isEnableInfoPopup;
        public bool _isEnableGeneralInfoPopup;
        public bool _isEnableContactInfoPopup;
        String _description;
        String _contactdescription;
        bool _isOpen;
        bool _isNoData;
        bool _isClosed;
        bool _isDescription;


        #endregion

        #region properties

        /// <summary>
        ///  Gets or sets the property for Networkconnection.
        /// </summary>
        public bool NoInternet
        {
            get { return _nointernet; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises one
                // event, which keeps bound views from re-rendering needlessly.
                if (_nointernet != value)
                {
                    _nointernet = value;
                    OnPropertyChanged("NoInternet");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for No Project.
        /// </summary>
        public bool IsNoProject
        {
            get { return _noproject; }
            set
            {
                if (_noproject != value)
                {
                    _noproject = value;
                    OnPropertyChanged("IsNoProject");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for User Photo.
        /// </summary>
        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                // ImageSource is compared by reference, so assigning a new source object always
                // notifies, even if it shows the same picture.
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for user photo stream.
        /// </summary>
        public string UserPhotoStream
        {
            get { return _userphotostream; }
            set
            {
                if (_userphotostream != value)
                {
                    _userphotostream = value;
                    OnPropertyChanged("UserPhotoStream");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for user name.
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged("UserName");
                }
            }
        }

        /// <summary> 
        /// Gets or sets the property for User Id.
        /// </summary>
        public string UserId
        {
            get { return _userid; }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for background.
        /// </summary>
        public ImageSource Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for Image Operation in progress.
        /// </summary>
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }
            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged("ImageOperationInProgress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _generalList.
        /// </summary>
        public ObservableCollection<MyDetails> GeneralList
        {
            get
            {
                return _generalList;
            }
            set
            {
                // The collection is compared by reference; GetGeneralListItem builds a new
                // instance on each call, so assigning its result always notifies.
                if (_generalList != value)
                {
                    _generalList = value;
                    OnPropertyChanged("GeneralList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _personDetails.
        /// </summary>
        public PersonalProfile PersonalDetails
        {
            get
            {
                return _personalDetails;
            }
            set
            {
                // Only a different object triggers a notification; GetEmployeeData edits the
                // fetched profile's fields before assigning it, so bindings see the finished
                // values.
                if (_personalDetails != value)
                {
                    _personalDetails = value;
                    OnPropertyChanged("PersonalDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _jobDetails.
        /// </summary>
        public JobProfile JobDetails
        {
            get
            {
                return _jobDetails;
            }
            set
            {
                if (_jobDetails != value)
                {
                    _jobDetails = value;
                    OnPropertyChanged("JobDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _photo.
        /// </summary>
        public Photo Photo
        {
            get
            {
                return _photo;
            }
            set
            {
                if (_photo != value)
                {
                    _photo = value;
                    OnPropertyChanged("Photo");
                }
            }
        }

        /// <summary>
        /// Gets or set the property for _seatdetails.
        /// </summary>
        public SeatInformation SeatDetails
        {
            get
            {
                return _seatDetails;
            }
            set
            {
                if (_seatDetails != value)
                {
                    _seatDetails = value;
                    OnPropertyChanged("SeatDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for home project.
        /// </summary>
        public HomeProject HomeProjectDetails
        {
            get
            {
                return _homeProject;
            }
            set
            {
                if (_homeProject != value)
                {
                    _homeProject = value;
                    OnPropertyChanged("HomeProjectDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _experience details.
        /// </summary>
        public WorkExperience ExperienceDetails
        {
            get
            {
                return _experienceDetails;
            }
            set
            {
                if (_experienceDetails != value)
                {
                    _experienceDetails = value;
                    OnPropertyChanged("ExperienceDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _location Details.
        /// </summary>
        public WorkLocation LocationDetails
        {
            get
            {
                return _locationDetails;
            }
            set
            {
                if (_locationDetails != value)
                {
                    _locationDetails = value;
                    OnPropertyChanged("LocationDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for Contact Details.
        /// </summary>
        public ContactInformation ContactDetails
        {
            get
            {
                return _contactDetails;
            }
            set
            {
                if (_contactDetails != value)
                {
                    _contactDetails = value;
                    OnPropertyChanged("ContactDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for _myReportee Details.
        /// </summary>
        public ObservableCollection<ReporteesResponse> MyReporteeDetails
        {
            get
            {
                return _myreporteeDetails;
            }
            set
            {
                if (_myreporteeDetails != value)
                {
                    _myreporteeDetails = value;
                    OnPropertyChanged("MyReporteeDetails");
                }
            }
        }

        /// <summary>
        ///  Gets or sets the property for myCurrent Project details.
        /// </summary>
        public IEnumerable<ProjectDetail> MyCurrentProjectDetails
        {
            get
            {
                return _mycurrentprojectDetails;
            }
            set
            {
                // Each Where call in GetProjectDetails creates a new query object, so this setter
                // notifies on every load even when the contents match.
                if (_mycurrentprojectDetails != value)
                {
                    _mycurrentprojectDetails = value;
                    OnPropertyChanged("MyCurrentProjectDetails");
                }
            }
        }

        /// <summary>
        /// Gets or sets the property for my previous project details.
        /// </summary>
        public IEnumerable<ProjectDetail> MyPreviousProjectDetails
        {
            get
            {
                return _mypreviousprojectDetails;
            }
            set
            {
                if (_mypreviousprojectDetails != value)
                {
                    _mypreviousprojectDetails = value;
                    OnPropertyChanged("MyPreviousProjectDetails");
                }
            }
        }

        public List<Category> BasicEmployeeInfo
        {
            get
            {
                return _basicEmployeeInfo;
            }
            set
            {
                if (_basicEmployeeInfo != value)
                {
                    _basicEmployeeInfo = value;
                    OnPropertyChanged("BasicEmployeeInfo");
                }
            }
        }

        public List<Category> GeneralCategory
        {

            get
            {
                return _generalCategory;
            }

            set
            {
                if (_generalCategory != value)
                {
                    _generalCategory = value;
                    OnPropertyChanged("GeneralCategory");
                }
            }
        }

        public List<Category> ReporteeCategory
        {
            get
            {
                return _reporteeCategory;
            }
            set
            {
                if (_reporteeCategory != value)
                {
                    _reporteeCategory = value;
                    OnPropertyChanged("ReporteeCategory");
                }
            }
        }

        public List<Category> PhoneCategory
        {
            get
            {
                return _phoneCategory;
            }
            set
            {
                if (_phoneCategory != value)
                {
                    _phoneCategory = value;
                    OnPropertyChanged("PhoneCategory");
                }
            }
        }

        public List<Category> ProjectCategory
        {
            get
            {
                return _projectCategory;
            }
            set
            {
                if (_projectCategory != value)
                {
                    _projectCategory = value;
                    OnPropertyChanged("ProjectCategory");
                }
            }
        }

        /// <summary>
        /// Not assigned anywhere in this class; it only stores and notifies values the view writes.
        /// </summary>
        public int SelIndex
        {
            get
            {
                return _selIndex;
            }
            set
            {
                if (_selIndex != value)
                {
                    _selIndex = value;
                    OnPropertyChanged("SelIndex");
                }
            }
        }
        
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// Set true by GetReportees when the reportee list is empty or missing, and false when
        /// reportees were found or the device is offline.
        /// </summary>
        public bool IsNoReportee
        {
            get
            {
                return _isnoReportee;
            }
            set
            {
                if (_isnoReportee != value)
                {
                    _isnoReportee = value;
                    OnPropertyChanged("IsNoReportee");
                }
            }
        }

        public bool IsEnableInfoPopup
        {
            get
            {
                return _isEnableInfoPopup;
            }
            set
            {
                if (_isEnableInfoPopup != value)
                {
                    _isEnableInfoPopup = value;
                    OnPropertyChanged("IsEnableInfoPopup");
                }
            }
        }

        public bool IsEnableGeneralInfoPopup
        {
            get
            {
                return _isEnableGeneralInfoPopup;
            }
            set
            {
                if (_isEnableGeneralInfoPopup != value)
                {
                    _isEnableGeneralInfoPopup = value;
                    OnPropertyChanged("IsEnableGeneralInfoPopup");
                }
            }
        }

        public bool IsEnableContactInfoPopup
        {
            get
            {
                return _isEnableContactInfoPopup;
            }
            set
            {
                if (_isEnableContactInfoPopup != value)
                {
                    _isEnableContactInfoPopup = value;
                    OnPropertyChanged("IsEnableContactInfoPopup");
                }
            }
        }



        #endregion

        /// <summary>
        /// Both start true; GetEmployeeData sets IsProfile to false as its first step and back to
        /// true only after a complete load.
        /// </summary>
        bool _isMainGrid=true;
        bool _isProfile=true;
        public bool IsMainGrid
        {
            get
            {
                return _isMainGrid;
            }
            set
            {
                if (_isMainGrid != value)
                {
                    _isMainGrid = value;
                    OnPropertyChanged("IsMainGrid");
                }
            }
        }
        
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        
        public string ContactDescription
        {
            get
            {
                return _contactdescription;
            }
            set
            {
                if (_contactdescription != value)
                {
                    _contactdescription = value;
                    OnPropertyChanged("ContactDescription");
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    OnPropertyChanged("IsOpen");
                }
            }
        }

        public bool IsProfile
        {
            get
            {
                return _isProfile;
            }
            set
            {
                if (_isProfile != value)
                {
                    _isProfile = value;
                    OnPropertyChanged("IsProfile");
                }
            }
        }

        public bool IsNoData
        {
            get
            {
                return _isNoData;
            }
            set
            {
                if (_isNoData != value)
                {
                    _isNoData = value;
                    OnPropertyChanged("IsNoData");
                }
            }
        }

        public bool IsClosed
        {
            get
            {
                return _isClosed;
            }
            set
            {
                if (_isClosed != value)
                {
                    _isClosed = value;
                    OnPropertyChanged("IsClosed");
                }
            }
        }
        public bool IsDescription
        {
            get
            {
                return _isDescription;
            }
            set
            {
                if (_isDescription != value)
                {
                    _isDescription = value;
                    OnPropertyChanged("IsDescription");
                }
            }
        }

        /// <summary>
        /// Network state is sampled once here; GetReportees and GetProjectDetails later trust this
        /// NoInternet flag rather than checking again.
        /// </summary>
        public NewEmployeeDetailsVM()
        {         
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
            // The returned task is not awaited, so the constructor returns while the request is
            // still running and results reach the view through property notifications.
            GetEmployeeData();
        }

        /// <summary>
        /// Builds the five fixed menu labels in display order, each wrapped in a MyDetails item,
        /// and returns a fresh collection every time.
        /// </summary>
        public ObservableCollection<MyDetails> GetGeneralListItem()
        {                        
            List<string> s = new List<string>()
            {
                "General Details",
                "Contact Details",
                "Project Details",
                "Reportee Details",
                "Asset Details"
            };
            ObservableCollection<MyDetails> _ticketList = new ObservableCollection<MyDetails>();
            // The order of the string list is the order of the items, so the first label is at
            // index 0 and the last at index 4.
            foreach (string str in s)
            {
                _ticketList.Add(new MyDetails()
                {
                    listitem=str
                });
            }
            return _ticketList;
        }



        #endregion

        #region Get Employee Details
        /// <summary>
        /// Fetches the signed-in employee's record, fills each section property with the server
        /// object or a placeholder, and sets IsProfile true only when every section has been
        /// assigned.
        /// </summary>
        public async Task GetEmployeeData()
        {
            // Hiding the profile first means a failed or partial load never shows the previous
            // employee's data as current.
            IsProfile = false;
            OperationInProgress = true;
            try
            {               
                // Relies on the NoInternet value set by the constructor; when it is true the
                // method skips the request and leaves the offline flags set.
                if (!NoInternet)
                {
                    string url = Config.NewEmployeeDetailsUrl;
                    // The query string carries only the configured user id, so this always loads
                    // the signed-in employee, not the one passed to the other loaders.
                    string header = "?empId=" + Config.UserId;
                    StringBuilder resultString = new StringBuilder();
                    NewEmployeeDetails result = await ServiceProvider.GetHttpService().GetAsync<NewEmployeeDetails>(header, url, resultString, true, true, false, false);
                    // Connectivity is checked again after the request returns; if it was lost
                    // meanwhile the result is ignored, and IsNoData stays false so the offline
                    // state, not the empty state, is shown.
                    if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                    {
                        IsNoData = false;
                        IsProfile = false;
                        NoInternet = true;
                        return;
                    }
                    else
                    {
                        // A response without employeeDetails is treated like no data; a non-null
                        // response lets each section be handled independently below.
                        if (result != null && result.employeeDetails!=null)
                        {
                            // The menu is built only for a usable response, so GeneralList stays
                            // null in the no-data and offline paths.
                            GeneralList = GetGeneralListItem();
                            if (result.employeeDetails.personalProfile != null)
                            {
                                // Personal and contact fields use a single space, not an empty
                                // string, as their placeholder for null or empty values.
                                result.employeeDetails.personalProfile.empId = string.IsNullOrEmpty(result.employeeDetails.personalProfile.empId) ? " " : result.employeeDetails.personalProfile.empId;
                                // The date is parsed with Convert.ToDateTime under the current
                                // culture and rewritten day-first; for example "1990-03-07"
                                // becomes "07/03/1990". A value that cannot be parsed throws, and
                                // the catch logs it with IsProfile still false.
                                result.employeeDetails.personalProfile.dateOfBirth = string.IsNullOrEmpty(result.employeeDetails.personalProfile.dateOfBirth) ? " " : Convert.ToDateTime(result.employeeDetails.personalProfile.dateOfBirth).ToString("dd/MM/yyyy");                               
                                result.employeeDetails.personalProfile.displayName = string.IsNullOrEmpty(result.employeeDetails.personalProfile.displayName) ? " " :result.employeeDetails.personalProfile.displayName;                                
                                PersonalDetails = result.employeeDetails.personalProfile;
                            }
                            else
                            {
                                // Without a personal profile a blank one is created so bindings to
                                // its fields find placeholders instead of a null object.
                                PersonalProfile list = new PersonalProfile();
                                list.empId = " ";
                                list.dateOfBirth = " ";
                                list.displayName = " ";
                                list.empId = " ";
                                PersonalDetails = list;
                            }
                            // Contact fields get the same single-space placeholder treatment as
                            // the personal profile.
                            if (result.employeeDetails.contactInformation != null)
                            {
                                result.employeeDetails.contactInformation.workEmail = string.IsNullOrEmpty(result.employeeDetails.contactInformation.workEmail) ? " " : result.employeeDetails.contactInformation.workEmail;
                                result.employeeDetails.contactInformation.workMobile = string.IsNullOrEmpty(result.employeeDetails.contactInformation.workMobile) ? " " : result.employeeDetails.contactInformation.workMobile;
                                result.employeeDetails.contactInformation.workPhone = string.IsNullOrEmpty(result.employeeDetails.contactInformation.workPhone) ? " " : result.employeeDetails.contactInformation.workPhone;
                                result.employeeDetails.contactInformation.homePhone = string.IsNullOrEmpty(result.employeeDetails.contactInformation.homePhone) ? " " : result.employeeDetails.contactInformation.homePhone;
                                ContactDetails = result.employeeDetails.contactInformation;
                            }
                            else
                            {
                                ContactInformation list = new ContactInformation();
                                list.workEmail = " ";
                                list.workMobile = " ";
                                list.workPhone = " ";
                                list.homePhone = " ";
                                ContactDetails = list;
                            }
                            // Job, project, location and seat fields use an empty string as
                            // placeholder, unlike the single space used for personal and contact
                            // fields.
                            if (result.employeeDetails.jobProfile != null)
                            {
                                result.employeeDetails.jobProfile.account = string.IsNullOrEmpty(result.employeeDetails.jobProfile.account) ? "" : result.employeeDetails.jobProfile.account;
                                result.employeeDetails.jobProfile.assignmentCategory = string.IsNullOrEmpty(result.employeeDetails.jobProfile.assignmentCategory) ? "" : result.employeeDetails.jobProfile.assignmentCategory;
                                result.employeeDetails.jobProfile.businessUnit = string.IsNullOrEmpty(result.employeeDetails.jobProfile.businessUnit) ? "" : result.employeeDetails.jobProfile.businessUnit;
                                result.employeeDetails.jobProfile.financeDepartment = string.IsNullOrEmpty(result.employeeDetails.jobProfile.financeDepartment) ? "" : result.employeeDetails.jobProfile.financeDepartment;
                                result.employeeDetails.jobProfile.fullOrPartTime = string.IsNullOrEmpty(result.employeeDetails.jobProfile.fullOrPartTime) ? "" : result.employeeDetails.jobProfile.fullOrPartTime;
                                result.employeeDetails.jobProfile.grade = string.IsNullOrEmpty(result.employeeDetails.jobProfile.grade) ? "" : result.employeeDetails.jobProfile.grade;
                                result.employeeDetails.jobProfile.hrDepartment = string.IsNullOrEmpty(result.employeeDetails.jobProfile.hrDepartment) ? "" : result.employeeDetails.jobProfile.hrDepartment;
                                result.employeeDetails.jobProfile.jobName = string.IsNullOrEmpty(result.employeeDetails.jobProfile.jobName) ? "" : result.employeeDetails.jobProfile.jobName;
                                // Only supervisorName uses IsNullOrWhiteSpace, so a value made
                                // only of spaces becomes "" here, while other job fields keep such
                                // values unchanged.
                                result.employeeDetails.jobProfile.supervisorName = string.IsNullOrWhiteSpace(result.employeeDetails.jobProfile.supervisorName) ? "" : result.employeeDetails.jobProfile.supervisorName;
                                JobDetails = result.employeeDetails.jobProfile;
                            }
                            else
                            {
                                // The fallback job profile sets five text fields; the others keep
                                // the defaults of a new JobProfile.
                                JobProfile list = new JobProfile();
                                list.account = "";
                                list.businessUnit = "";
                                list.financeDepartment = "";
                                list.grade = "";
                                list.jobName = "";
                                JobDetails = list;
                            }
                            if (result.employeeDetails.homeProject != null)
                            {
                                result.employeeDetails.homeProject.accountName = string.IsNullOrEmpty(result.employeeDetails.homeProject.accountName) ? "" : result.employeeDetails.homeProject.accountName;
                                result.employeeDetails.homeProject.offshoreAMName = string.IsNullOrEmpty(result.employeeDetails.homeProject.offshoreAMName) ? "" : result.employeeDetails.homeProject.offshoreAMName;
                                // offshorePMName also uses IsNullOrWhiteSpace, so blank-looking
                                // names are cleared just like null ones.
                                result.employeeDetails.homeProject.offshorePMName = string.IsNullOrWhiteSpace(result.employeeDetails.homeProject.offshorePMName) ? "" : result.employeeDetails.homeProject.offshorePMName;
                                HomeProjectDetails = result.employeeDetails.homeProject;

                            }
                            else
                            {
                                HomeProject list = new HomeProject();
                                list.offshoreAMName = "";
                                list.offshorePMName = "";
                                list.accountName = "";
                                HomeProjectDetails = list;
                            }
                            // Work location and seat each have one text field, normalized the same
                            // way before the object is assigned.
                            if (result.employeeDetails.workLocation != null)
                            {
                                result.employeeDetails.workLocation.description = string.IsNullOrEmpty(result.employeeDetails.workLocation.description) ? "" : result.employeeDetails.workLocation.description;
                                LocationDetails = result.employeeDetails.workLocation;
                            }
                            else
                            {
                                WorkLocation list = new WorkLocation();
                                list.description = "";
                                LocationDetails = list;
                            }
                            if (result.employeeDetails.seatInformation != null)
                            {
                                result.employeeDetails.seatInformation.seatName = string.IsNullOrEmpty(result.employeeDetails.seatInformation.seatName) ? "" : result.employeeDetails.seatInformation.seatName;
                                SeatDetails = result.employeeDetails.seatInformation;
                            }
                            else
                            {
                                SeatInformation list = new SeatInformation();
                                list.seatName = "";
                                SeatDetails = list;
                            }
                            // A photo is used only when both the photo object and its base64 text
                            // exist; otherwise the anonymous image stored in CommonSettings is
                            // shown.
                            if (result.employeeDetails.photo != null && result.employeeDetails.photo.imageBase64 != null)
                            {
                                // Decoding happens inside the stream factory, so the base64 text
                                // is converted each time the image source opens the stream, not
                                // when this line runs.
                                UserPhoto = ImageSource.FromStream(() => { return new System.IO.MemoryStream(Convert.FromBase64String(result.employeeDetails.photo.imageBase64)); });
                                // The raw base64 text is kept alongside the image source so other
                                // code can reuse it without re-encoding.
                                UserPhotoStream = result.employeeDetails.photo.imageBase64;
                            }
                            else
                            {
                                // The fallback sets both the stream text and the image from the
                                // same anonymous image, keeping the two properties consistent.
                                UserPhotoStream = CommonSettings.anonymousImage;
                                UserPhoto = ImageSource.FromStream(() => { return new System.IO.MemoryStream(Convert.FromBase64String(CommonSettings.anonymousImage)); });
                            }
                            // Reached only after every section has a value, so IsProfile true
                            // tells the view all section properties can be bound.
                            IsProfile = true;
                            OperationInProgress = false;
                        }
                        else
                        {
                            // A null response or missing employeeDetails is a no-data state, not
                            // an offline one, so NoInternet is left unchanged.
                            IsNoData = true;
                            IsProfile = false;
                            OperationInProgress = false;
                            return;
                        }
                    }
                }
                else
                {
                    // IsNoData is cleared so the view shows the offline message rather than the
                    // empty-data message.
                    IsNoData = false;
                    IsProfile = false;
                    NoInternet = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged with the "Profile_GetEmployee" tag; the exception is not rethrown, so the
                // caller sees only the flags as they stood when it happened.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "Profile_GetEmployee", "");
                return;
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so the busy
                // indicator is always cleared when this method ends.
                OperationInProgress = false;
            }
        }
        #endregion

        #region Get Reportees
        /// <summary>
        /// Loads the direct reportees of the given employee and records that employee's id, name
        /// and photo as the one currently shown.
        /// </summary>
        public async Task GetReportees(string id, string name, ImageSource photo)
        {
            OperationInProgress = true;
            try
            {
                // Uses the cached NoInternet flag; when it is true no request is made and the main
                // grid is hidden.
                if (!NoInternet)
                {
                    // These are overwritten before the request, so the header shows the chosen
                    // employee even if the reportee call then fails.
                    UserId = id;
                    UserPhoto = photo;
                    UserName = name;
                    string url = Config.GetSupervisorReporteesUrl;
                    string header = "?empId=" + UserId;
                    StringBuilder resultString = new StringBuilder();
                    SupervisorReportees result = await ServiceProvider.GetHttpService().GetAsync<SupervisorReportees>(header, url, resultString, true, true, false, false);
                    // A null response or missing selectReporteeDetails is handled the same way as
                    // an empty list, except for the order of flag updates.
                    if (result != null && result.selectReporteeDetails != null)
                    {
                        if (result.selectReporteeDetails.reporteesResponse.Any())
                        {
                            // The projection keeps only displayName and empId, so any other fields
                            // the server sent are dropped from the bound items.
                            MyReporteeDetails = result.selectReporteeDetails.reporteesResponse.Select(s => new ReporteesResponse()
                            {
                                displayName = s.displayName,
                                empId = s.empId
                            }).ToObservableCollection();
                            // IsMainGrid is not touched on success, so it keeps whatever value an
                            // earlier call left.
                            IsNoReportee = false;
                            OperationInProgress = false;
                        }
                        else
                        {
                            // An empty list hides the main grid and shows the no-reportee state.
                            IsNoReportee = true;
                            IsMainGrid = false;
                            OperationInProgress = false;
                            return;
                        }
                    }
                    else
                    {
                        IsMainGrid = false;
                        IsNoReportee = true;
                        OperationInProgress = false;
                        return;
                    }
                }
                else
                {
                    // IsNoReportee is false here so only the offline message is shown, not also
                    // the empty-list message.
                    IsMainGrid = false;
                    IsNoReportee = false;
                    NoInternet = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged with the "Profile_GetReportee" tag; the finally block below still clears
                // the busy flag.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "Profile_GetReportee", "");
                return;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion

        #region Get Project Details
        /// <summary>
        /// Loads project allocations for the given employee and splits them into previous and
        /// current lists by each item's flag value.
        /// </summary>
        public async Task GetProjectDetails(string id, string name, ImageSource photo)
        {
            OperationInProgress = true;
            try
            {
                // Like GetReportees, it trusts the NoInternet flag from construction instead of
                // checking the network again.
                if (!NoInternet)
                {
                    // The selected employee's id, name and photo are stored before the call, so
                    // the header reflects the request even when it returns nothing.
                    UserId = id;
                    UserPhoto = photo;
                    UserName = name;
                    string url = Config.GetProjectDetailsUrl;
                    string header = "?empId=" + UserId;
                    StringBuilder resultString = new StringBuilder();
                    ProjectAllocationDetails result = await ServiceProvider.GetHttpService().GetAsync<ProjectAllocationDetails>(header, url, resultString, true, true, false, false);
                    // All three levels must be present; a missing level is treated like a failed
                    // response and hides the main grid.
                    if (result != null && result.projectDetails != null && result.projectDetails.projectDetail != null)
                    {
                        
                        if (result.projectDetails.projectDetail.Any())
                        {
                            List<ProjectDetail> r = result.projectDetails.projectDetail;
                            // Where is lazily evaluated, so these properties hold queries over
                            // list r that run each time the view enumerates them. The match is
                            // exact and case-sensitive; an item flagged "previous" or with any
                            // other value lands in neither list.
                            MyPreviousProjectDetails = r.Where(s => s.flag == "PREVIOUS");
                            MyCurrentProjectDetails = r.Where(s => s.flag == "CURRENT");
                            // With items present the no-project state is cleared even if neither
                            // filter matches anything, in which case both lists enumerate empty.
                            IsNoProject = false;
                            OperationInProgress = false;
                        }
                        else
                        {
                            // An empty but present list shows the no-project state while leaving
                            // IsMainGrid as it was, unlike the missing-data branch below.
                            IsNoProject = true;
                            OperationInProgress = false;
                        }

                    }
                    else
                    {
                        IsMainGrid = false;
                        IsNoProject = true;
                        OperationInProgress = false;
                        return;
                    }
                }
                else
                {
                    // IsNoProject is cleared so the offline message is shown alone.
                    IsMainGrid = false;
                    IsNoProject = false;
                    NoInternet = true;
                    OperationInProgress = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged with the "Profile_ProjectDetails" tag; the exception is swallowed and the
                // finally block clears the busy flag.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "Profile_ProjectDetails", "");
                return;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion

        #region Get Category Mapping
        /// <summary>
        /// Fetches the signed-in employee's category list for one category code and routes it into
        /// the matching Category lists; only "GD" and "PD" are routed.
        /// </summary>
        public async Task GetCategoryMapping(string categoryCode)
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetCategoryMappingUrl;
                // Unlike the other loaders, this one does not check NoInternet first; the request
                // is always attempted and offline state is worked out afterwards.
                string header = "?empId=" + Config.UserId + "&categoryCode=" + categoryCode;
                StringBuilder resultString = new StringBuilder();               
                CategoryMapping result = await ServiceProvider.GetHttpService().GetAsync<CategoryMapping>(header, url, resultString, true, true, false, false);
                // A usable response proves connectivity, so it shows the main grid and clears
                // NoInternet that an earlier failure may have set.
                if (result != null && result.categoryDetails != null && result.categoryDetails.categories != null)
                {
                    IsMainGrid = true;
                    NoInternet = false;
                    if (result.categoryDetails.categories.Any())
                    {
                        List<Category> l = result.categoryDetails.categories;
                        // For "GD", items are split by itemCode: with codes GD-PH, GD-REPD and two
                        // others, the two others go to GeneralCategory and one each to
                        // PhoneCategory and ReporteeCategory.
                        if (categoryCode == "GD")
                        {
                            GeneralCategory = l.Where(s => s.itemCode != "GD-PH" && s.itemCode != "GD-REPD").ToList();
                            PhoneCategory = l.Where(s => s.itemCode == "GD-PH").ToList();
                            ReporteeCategory = l.Where(s => s.itemCode == "GD-REPD").ToList();
                        }
                        // For "PD" the whole list is used as is; any other code leaves every
                        // category list unchanged.
                        if (categoryCode == "PD")
                        {
                            ProjectCategory = l;
                        }
                        OperationInProgress = false;

                    }
                    else
                    {
                        // An empty category list changes no lists, so values from a previous call
                        // stay bound.
                        OperationInProgress = false;
                    }

                }
                else
                {
                    // A failed or empty response hides the main grid at once, while the offline
                    // check is deferred to the UI thread.
                    IsMainGrid = false;
                    // The queued check runs on the main thread after this method may already have
                    // returned; NoInternet becomes true only if the network is unreachable, and is
                    // otherwise left as it was.
                    Device.BeginInvokeOnMainThread(async () => {
                        //Stuff that updates the UI
                        if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                        {
                            NoInternet = true;

                        }
                    });
                    OperationInProgress = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged with the "Profile_Categorymapping" tag; the exception does not reach the
                // caller.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "Profile_Categorymapping", "");
                return;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion

        #region Background Image

        /// <summary> 
        /// Method to show the locally stored background image first and then replace it with the latest downloaded one. 
        /// </summary> 
        private async void SetImages()
        {
            try
            {
                string backgroundimage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

                if (!string.IsNullOrEmpty(backgroundimage) && Background == null)
                {
                    Background = ImageSource.FromFile(backgroundimage);
                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);

                string backgroundnew = await GetBackgroundImage(ScreenID_for_bg);

                if (!string.IsNullOrEmpty(backgroundnew))
                {
                    Background = ImageSource.FromFile(backgroundnew);
                }
            }

            catch(Exception ex)
            {               
            }
        }

        /// <summary>
        /// Asks GetImageTask for the background of the given screen, passing the value stored under
        /// that screen key so the helper can compare it with what it fetches.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // When the key has never been stored, an empty string is passed as the existing
                // value instead of reading a missing key.
                string existing = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, existing, Config.Scale);
            }
            catch (Exception ex)
            {
                // On any exception, from secure storage or the image fetch, the method returns
                // whatever App.BgAppReportDetails returns instead of rethrowing.
                return App.BgAppReportDetails();
            }
        }
        #endregion
    }
}
