/*
 * Holds the state and server calls behind a leave request screen. The constructor reads the
 * signed-in employee's profile, then requests the absence types open to that employee, and for
 * some countries a list of reasons, along with the page background. When a type is chosen,
 * ViewVisiblity sets a group of boolean flags by country and type text so the bound view shows the
 * matching fields, and GetCountryDuration fills the start and end duration values. Submission
 * takes one of two paths: SubmitAbsenceRequest posts the date-and-time form built by
 * GetSubmitInput, and SubmitAbsNotCommonRequest posts the planned and actual birth-date form built
 * by GetRequestInput. GetResult and GetResponse then turn the reply into the Result text, the
 * Success flag and the summary fields. The absence service calls set OperationInProgress while
 * they run, and abs_type must hold the chosen type before durations are loaded.
 */
using FFImageLoading;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using RequestAbsence = JalveTo.Models.Leave;

namespace JalveTo
{
    public class LeaveRequestVM : BaseViewModel
    {
        /// <summary>
        /// Key for this screen's background image. SetImages passes it for the local lookup and the
        /// consistency check, and GetBackgroundImage uses it both as the secure-storage key and as
        /// the screen id sent for the remote image.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        /// <summary>
        /// Held for the view. The submit methods take the entry id as their own parameter and do
        /// not read this property, so a caller that wants this value sent must pass it in.
        /// </summary>
        private string _PAbsenceEntryId;
        public string PAbsenceEntryId
        {
            get { return _PAbsenceEntryId; }

            set
            {
                if (_PAbsenceEntryId != value)
                {
                    _PAbsenceEntryId = value;
                    OnPropertyChanged(nameof(PAbsenceEntryId));
                }
            }
        }
        /// <summary>
        /// Held for the view. Only GetRequestInput and SubmitAbsNotCommonRequest take a maternity
        /// id, and they take it as a parameter rather than reading this property.
        /// </summary>
        private string _PAbsenceMaternityId;
        public string PAbsenceMaternityId
        {
            get { return _PAbsenceMaternityId; }

            set
            {
                if (_PAbsenceMaternityId != value)
                {
                    _PAbsenceMaternityId = value;
                    OnPropertyChanged(nameof(PAbsenceMaternityId));
                }
            }
        }
        /// <summary>
        /// Held for the view. The submit methods receive the approval status through their
        /// approvalStatus argument, not from this property.
        /// </summary>
        private string _ApprovedStatusCD;
        public string ApprovedStatusCD
        {
            get { return _ApprovedStatusCD; }

            set
            {
                if (_ApprovedStatusCD != value)
                {
                    _ApprovedStatusCD = value;
                    OnPropertyChanged(nameof(ApprovedStatusCD));
                }
            }
        }
        /// <summary>
        /// Last set of duration options returned by GetCountryDuration. It stays null until the
        /// first successful call, and a later null reply or exception leaves the previous value in
        /// place.
        /// </summary>
        public AbsenceDuration absenceDuration { get; set; }
        private bool _imageoperations;
        public bool ImageOperationInProgress
        {
            get { return _imageoperations; }

            set
            {
                if (_imageoperations != value)
                {
                    _imageoperations = value;
                    OnPropertyChanged(nameof(ImageOperationInProgress));
                }
            }
        }      
        public int abs_index;
        /// <summary>
        /// Name of the absence type the user picked. GetCountryDuration tests it for "Half", both
        /// request builders send it as absenceType, and the result handlers copy it into
        /// AbsTypeSubmitted, so it must be set before any of these runs.
        /// </summary>
        public string abs_type;
        /// <summary>
        /// Started from the constructor without being awaited, so the page can show before the
        /// image work finishes. It runs in two stages: first a quick local image, then a
        /// consistency check and a remote lookup whose result wins. Every exception is caught and
        /// logged here, because an exception escaping an async void method could not be caught by
        /// any caller.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                // The local copy is used only while Background is still null, so a background that
                // is already set is not replaced by a possibly older local file.
                string _bgimagesource = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(_bgimagesource))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(_bgimagesource);
                    }
                }
                // The consistency check is awaited before the remote lookup, so the lookup sees
                // its outcome. Any non-empty path returned afterwards replaces the background,
                // even one set moments earlier from the local copy.
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string backroundimageforinconsistency = await GetBackgroundImage(ScreenID_for_bg);

                if (!string.IsNullOrEmpty(backroundimageforinconsistency))
                {
                    Background = ImageSource.FromFile(backroundimageforinconsistency);
                }
            }
            catch (Exception ex)
            {
                // A failure at any stage ends the method here, so Background keeps whatever the
                // earlier stages had set, possibly still null.
                Config.WriteLogInfo("SetImage", ex.Message, "", "", "LaeaveReqVM","");
            }
        }

        /// <summary>
        /// Returns a path for the screen's background image. It sends the image id stored for the
        /// screen, together with the app id, version and scale from Config, and returns whatever
        /// path the image task gives back.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // With no stored key the id is an empty string rather than null. The remote lookup
                // is still made in that case.
                string imageId = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, imageId, Config.Scale);
            }
            catch (Exception)
            {
                // On any exception the path comes from App.BgAppReportFeedback instead. SetImages
                // then applies it as the background if it is non-empty.
                return App.BgAppReportFeedback();
            }
        }

        #region Properties
        /// <summary>
        /// Page background. SetImages sets it from the local copy only when it is still null, then
        /// replaces it whenever the remote lookup gives a non-empty path.
        /// </summary>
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
        /// UserPhoto, UserName and UserId are set once from Models.User in the constructor. Nothing
        /// in this class refreshes them later.
        /// </summary>
        private ImageSource _userphoto;
        public ImageSource UserPhoto
        {
            get { return _userphoto; }

            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged(nameof(UserPhoto));
                }
            }
        }
        private string _username;
        public string UserName
        {
            get { return _username; }

            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }
        private string _userid;
        public string UserId
        {
            get { return _userid; }

            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }

        /// <summary>
        /// IsSingleDay and IsNotSingleDay start as false and true, and SingleDayTapped keeps them
        /// opposite. Setting either property directly does not update the other.
        /// </summary>
        private bool _IsSingleDay = false;
        public bool IsSingleDay
        {
            get { return _IsSingleDay; }

            set
            {
                if (_IsSingleDay != value)
                {
                    _IsSingleDay = value;
                    OnPropertyChanged(nameof(IsSingleDay));
                }
            }
        }

        private bool _IsNotSingleDay = true;
        public bool IsNotSingleDay
        {
            get { return _IsNotSingleDay; }

            set
            {
                if (_IsNotSingleDay != value)
                {
                    _IsNotSingleDay = value;
                    OnPropertyChanged(nameof(IsNotSingleDay));
                }
            }
        }

        /// <summary>
        /// ViewVisiblity sets this to false for the two Philippines branches that show PHLtime and
        /// to true for the United States, Canada, Mexico, the first two Poland branches and the
        /// fallback. Branches that do not assign it keep the value from the previous call.
        /// </summary>
        private bool _SingleDayView = true;
        public bool SingleDayView
        {
            get { return _SingleDayView; }

            set
            {
                if (_SingleDayView != value)
                {
                    _SingleDayView = value;
                    OnPropertyChanged(nameof(SingleDayView));
                }
            }
        }

        private bool _EndDateView = true;
        public bool EndDateView
        {
            get { return _EndDateView; }

            set
            {
                if (_EndDateView != value)
                {
                    _EndDateView = value;
                    OnPropertyChanged(nameof(EndDateView));
                }
            }
        }

        /// <summary>
        /// Starts true, which is also the only value the India and Philippines maternity or
        /// paternity branch sets. Every other branch of ViewVisiblity sets it false.
        /// </summary>
        private bool _IndBirthDate = true;
        public bool IndBirthDate
        {
            get { return _IndBirthDate; }

            set
            {
                if (_IndBirthDate != value)
                {
                    _IndBirthDate = value;
                    OnPropertyChanged(nameof(IndBirthDate));
                }
            }
        }

        /// <summary>
        /// Set true by the Singapore, United Kingdom and Poland paternity, maternity and shared
        /// parental branches of ViewVisiblity, and false by the other branches that assign it.
        /// </summary>
        private bool _UKBirthDate = true;
        public bool UKBirthDate
        {
            get { return _UKBirthDate; }

            set
            {
                if (_UKBirthDate != value)
                {
                    _UKBirthDate = value;
                    OnPropertyChanged(nameof(UKBirthDate));
                }
            }
        }

        /// <summary>
        /// Set true only by the United Kingdom "Ordinary Maternity" branch. The other branches that
        /// assign it set false, and the Philippines Sick branch leaves it as it was.
        /// </summary>
        private bool _UKMaternity = true;
        public bool UKMaternity
        {
            get { return _UKMaternity; }

            set
            {
                if (_UKMaternity != value)
                {
                    _UKMaternity = value;
                    OnPropertyChanged(nameof(UKMaternity));
                }
            }
        }

        /// <summary>
        /// A visibility flag for the reason field, not the reason text. ViewVisiblity sets it true
        /// for Philippines Sick, the United States and Canada sick types, Poland Family Sickness,
        /// Marriage or Bereavement, and Poland Maternity.
        /// </summary>
        private bool _Reason = true;
        public bool Reason
        {
            get { return _Reason; }

            set
            {
                if (_Reason != value)
                {
                    _Reason = value;
                    OnPropertyChanged(nameof(Reason));
                }
            }
        }

        /// <summary>
        /// Holds the theme resource "checkedIcon" as a string, read once in the constructor.
        /// UncheckedImg likewise holds "uncheckedIcon".
        /// </summary>
        private string _CheckedImg;
        public string CheckedImg
        {
            get { return _CheckedImg; }

            set
            {
                if (_CheckedImg != value)
                {
                    _CheckedImg = value;
                    OnPropertyChanged(nameof(CheckedImg));
                }
            }
        }
        
        /// <summary>
        /// Set true by GetReasons and GetPolandReasons when a saved reason exists. Neither method
        /// sets it back to false, so it stays true for later types.
        /// </summary>
        private bool reason_visibile;
        public bool Reason_visibile
        {
            get { return reason_visibile; }

            set
            {
                if (reason_visibile != value)
                {
                    reason_visibile = value;
                    OnPropertyChanged(nameof(Reason_visibile));
                }
            }
        }
        private string _UncheckedImg;
        public string UncheckedImg
        {
            get { return _UncheckedImg; }

            set
            {
                if (_UncheckedImg != value)
                {
                    _UncheckedImg = value;
                    OnPropertyChanged(nameof(UncheckedImg));
                }
            }
        }

        /// <summary>
        /// This setter, like the others in this class that have no equality test, raises
        /// PropertyChanged on every assignment, even when the value is unchanged. ViewVisiblity's
        /// branches can therefore refresh bindings with the same value.
        /// </summary>
        private bool detailView;
        public bool DetailView
        {
            get { return detailView; }

            set
            {
                detailView = value;
                OnPropertyChanged(nameof(DetailView));
            }
        }

        private bool _PHLSplBenefit;
        public bool PHLSplBenefit
        {
            get { return _PHLSplBenefit; }

            set
            {
                _PHLSplBenefit = value;
                OnPropertyChanged(nameof(PHLSplBenefit));
            }
        }

        private bool _PHLCommon;
        public bool PHLCommon
        {
            get { return _PHLCommon; }

            set
            {
                _PHLCommon = value;
                OnPropertyChanged(nameof(PHLCommon));
            }
        }

        private bool _PHLNotCommon;
        public bool PHLNotCommon
        {
            get { return _PHLNotCommon; }

            set
            {
                _PHLNotCommon = value;
                OnPropertyChanged(nameof(PHLNotCommon));
            }
        }

        private bool _PHLMaternity;
        public bool PHLMaternity
        {
            get { return _PHLMaternity; }

            set
            {
                _PHLMaternity = value;
                OnPropertyChanged(nameof(PHLMaternity));
            }
        }

        /// <summary>
        /// Set true only by the Philippines Miscarriage branch of ViewVisiblity.
        /// </summary>
        private bool _PHLMiscarriage;
        public bool PHLMiscarriage
        {
            get { return _PHLMiscarriage; }

            set
            {
                _PHLMiscarriage = value;
                OnPropertyChanged(nameof(PHLMiscarriage));
            }
        }

        private bool _DtDuration;
        public bool DtDuration
        {
            get { return _DtDuration; }

            set
            {
                _DtDuration = value;
                OnPropertyChanged(nameof(DtDuration));
            }
        }

        private bool _USALeaves;
        public bool USALeaves
        {
            get { return _USALeaves; }

            set
            {
                _USALeaves = value;
                OnPropertyChanged(nameof(USALeaves));
            }
        }

        private bool _IndNotCommon;
        public bool IndNotCommon
        {
            get { return _IndNotCommon; }

            set
            {
                _IndNotCommon = value;
                OnPropertyChanged(nameof(IndNotCommon));
            }
        }

        private bool _IndCommon;
        public bool IndCommon
        {
            get { return _IndCommon; }

            set
            {
                _IndCommon = value;
                OnPropertyChanged(nameof(IndCommon));
            }
        }
       
        private bool _MalaysiaNotCommon;
        public bool MalaysiaNotCommon
        {
            get { return _MalaysiaNotCommon; }

            set
            {
                _MalaysiaNotCommon = value;
                OnPropertyChanged(nameof(MalaysiaNotCommon));
            }
        }

        /// <summary>
        /// Starts true. Every branch of ViewVisiblity sets it false and sets FinalView true, so any
        /// call with a non-empty type and country moves the view to its final layout.
        /// </summary>
        private bool _FirstView = true; 
        public bool FirstView
        {
            get { return _FirstView; }

            set
            {
                _FirstView = value;
                OnPropertyChanged(nameof(FirstView));
            }
        }

        private bool _FinalView;
        public bool FinalView
        {
            get { return _FinalView; }

            set
            {
                _FinalView = value;
                OnPropertyChanged(nameof(FinalView));
            }
        }

        private bool _SaveView;
        public bool SaveView
        {
            get { return _SaveView; }

            set
            {
                _SaveView = value;
                OnPropertyChanged(nameof(SaveView));
            }
        }

        /// <summary>
        /// Set by GetResult and GetResponse: true only for a SUBMITTED reply, false for SAVED and
        /// for most failures.
        /// </summary>
        private bool _Success;
        public bool Success
        {
            get { return _Success; }

            set
            {
                _Success = value;
                OnPropertyChanged(nameof(Success));
            }
        }
        
        private ObservableCollection<string> philReasons;
        public ObservableCollection<string> PhilReasons
        {
            get
            {
                return philReasons;
            }
            set
            {
                philReasons = value;
                OnPropertyChanged(nameof(PhilReasons));
            }
        }

        public int reasons_index;
        public int philreason_index;
        public string USAReason;

        private ObservableCollection<string> reasons;
        public ObservableCollection<string> Reasons
        {
            get
            {
                return reasons;
            }
            set
            {
                reasons = value;
                OnPropertyChanged(nameof(Reasons));
            }
        }
        
        private string durationHours;
        public string DurationHours
        {
            get { return durationHours; }
            set
            {
                durationHours = value;
                OnPropertyChanged(nameof(DurationHours));
            }
        }
        
        /// <summary>
        /// GetCountryDuration fills StartDtDuration and EndDtDuration with one shared value and
        /// blanks both when the lookup returns null. GetSubmitInput sends them as the start and end
        /// date durations.
        /// </summary>
        private string startdtduration;
        public string StartDtDuration
        {
            get { return startdtduration; }
            set
            {
                startdtduration = value;
                OnPropertyChanged(nameof(StartDtDuration));
            }
        }

        private string enddtduration;
        public string EndDtDuration
        {
            get { return enddtduration; }
            set
            {
                enddtduration = value;
                OnPropertyChanged(nameof(EndDtDuration));
            }
        }

        /// <summary>
        /// Filled in step with the Dt pair above, from the date-level duration fields of the same
        /// reply.
        /// </summary>
        private string startduration;
        public string StartDuration
        {
            get { return startduration; }
            set
            {
                startduration = value;
                OnPropertyChanged(nameof(StartDuration));
            }
        }

        private string endduration;
        public string EndDuration
        {
            get { return endduration; }
            set
            {
                endduration = value;
                OnPropertyChanged(nameof(EndDuration));
            }
        }

        private string halfDtDuration;
        public string HalfDtDuration
        {
            get { return halfDtDuration; }
            set
            {
                halfDtDuration = value;
                OnPropertyChanged(nameof(HalfDtDuration));
            }
        }

        private string halfDateDuration;
        public string HalfDateDuration
        {
            get { return halfDateDuration; }
            set
            {
                halfDateDuration = value;
                OnPropertyChanged(nameof(HalfDateDuration));
            }
        }

        /// <summary>
        /// MaritalStatus, Gender, Country, EmployeeType, CustomCategory and PersonType are copied
        /// from EmpProfile.MyProfile in the constructor. GetAbsenceTypeInput maps MaritalStatus and
        /// Gender to enums by exact text.
        /// </summary>
        private string maritalStatus;
        public string MaritalStatus
        {
            get { return maritalStatus; }
            set
            {
                maritalStatus = value;
                OnPropertyChanged(nameof(MaritalStatus));
            }
        }

        private string gender;
        public string Gender
        {
            get { return gender; }
            set
            {
                gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }

        /// <summary>
        /// Read by the constructor, ViewVisiblity and GetResult. GetResult reports the total in
        /// days only when this is exactly "Poland".
        /// </summary>
        public string country;
        public string Country
        {
            get { return country; }
            set
            {
                country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        private string _empType;
        public string EmployeeType
        {
            get { return _empType; }

            set
            {
                if (_empType != value)
                {
                    _empType = value;
                    OnPropertyChanged(nameof(EmployeeType));
                }
            }
        }
        /// <summary>
        /// Sent as CustomCategory when absence types are fetched. ViewVisiblity also tests it for
        /// exactly "Non Exempt" in three of its United States branches.
        /// </summary>
        private string _CustomCategory;
        public string CustomCategory
        {
            get { return _CustomCategory; }

            set
            {
                if (_CustomCategory != value)
                {
                    _CustomCategory = value;
                    OnPropertyChanged(nameof(CustomCategory));
                }
            }
        }

        private string _PersonType;
        public string PersonType
        {
            get { return _PersonType; }

            set
            {
                if (_PersonType != value)
                {
                    _PersonType = value;
                    OnPropertyChanged(nameof(PersonType));
                }
            }
        }
        /// <summary>
        /// StartDate and EndDate are strings that GetSubmitInput sends unchanged. After a SUBMITTED
        /// reply, GetResult and GetResponse overwrite them with the dates the server returns.
        /// </summary>
        private string startDate;
        public string StartDate
        {
            get { return startDate; }
            set
            {
                if (startDate != value)
                {
                    startDate = value;
                    OnPropertyChanged(nameof(StartDate));
                }
            }
        }

        private string actualBDate;
        public string ActualBDate
        {
            get { return actualBDate; }
            set
            {
                if (actualBDate != value)
                {
                    actualBDate = value;
                    OnPropertyChanged(nameof(ActualBDate));
                }
            }
        }

        private string endDate;
        public string EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// Set only on a SUBMITTED reply: the server duration plus " Hours", or plus " Days" when
        /// GetResult runs with Country "Poland". For example, a duration of 16 gives "16 Hours".
        /// </summary>
        private string _TotalDuration;
        public string TotalDuration
        {
            get { return _TotalDuration; }
            set
            {
                if (_TotalDuration != value)
                {
                    _TotalDuration = value;
                    OnPropertyChanged(nameof(TotalDuration));
                }
            }
        }

        /// <summary>
        /// Copy of abs_type taken when a SUBMITTED reply arrives, so the summary shows the type
        /// that was actually sent.
        /// </summary>
        private string _AbsTypeSubmitted;
        public string AbsTypeSubmitted
        {
            get { return _AbsTypeSubmitted; }
            set
            {
                if (_AbsTypeSubmitted != value)
                {
                    _AbsTypeSubmitted = value;
                    OnPropertyChanged(nameof(AbsTypeSubmitted));
                }
            }
        }

        /// <summary>
        /// Holds the status code from the reply, either "SUBMITTED" or "SAVED". Failure replies
        /// leave it unchanged.
        /// </summary>
        private string _AbsStatus;
        public string AbsStatus
        {
            get { return _AbsStatus; }
            set
            {
                if (_AbsStatus != value)
                {
                    _AbsStatus = value;
                    OnPropertyChanged(nameof(AbsStatus));
                }
            }
        }

        /// <summary>
        /// StartTime and EndTime are sent only by GetSubmitInput. GetRequestInput always sends
        /// fixed times instead.
        /// </summary>
        private string startTime;
        public string StartTime
        {
            get { return startTime; }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    OnPropertyChanged(nameof(StartTime));
                }
            }
        }

        private string endTime;
        public string EndTime
        {
            get { return endTime; }
            set
            {
                if (endTime != value)
                {
                    endTime = value;
                    OnPropertyChanged(nameof(EndTime));
                }
            }
        }

        private DateTime _startdate;
        public DateTime StartDt
        {
            get { return _startdate; }
            set
            {
                if (_startdate != value)
                {
                    _startdate = value;
                    OnPropertyChanged(nameof(StartDt));
                }
            }
        }

        /// <summary>
        /// The planned and actual start and return dates, and the expected and actual birth dates,
        /// are the string values that GetRequestInput sends.
        /// </summary>
        private string _plannedStartDate;
        public string PlannedStartDate
        {
            get { return _plannedStartDate; }
            set
            {
                if (_plannedStartDate != value)
                {
                    _plannedStartDate = value;
                    OnPropertyChanged(nameof(PlannedStartDate));
                }
            }
        }

        private DateTime _plannedStartdt;
        public DateTime PlannedStartDt
        {
            get { return _plannedStartdt; }
            set
            {
                if (_plannedStartdt != value)
                {
                    _plannedStartdt = value;
                    OnPropertyChanged(nameof(PlannedStartDt));
                }
            }
        }

        private string _plannedEndDate;
        public string PlannedEndDate
        {
            get { return _plannedEndDate; }
            set
            {
                if (_plannedEndDate != value)
                {
                    _plannedEndDate = value;
                    OnPropertyChanged(nameof(PlannedEndDate));
                }
            }
        }

        private DateTime _plannedEnddt;
        public DateTime PlannedEndDt
        {
            get { return _plannedEnddt; }
            set
            {
                if (_plannedEnddt != value)
                {
                    _plannedEnddt = value;
                    OnPropertyChanged(nameof(PlannedEndDt));
                }
            }
        }

        private DateTime _enddate;
        public DateTime EndDt
        {
            get { return _enddate; }
            set
            {
                if (_enddate != value)
                {
                    _enddate = value;
                    OnPropertyChanged(nameof(EndDt));
                }
            }
        }

        private string actualstartDate;
        public string ActualStartDate                                 
        {
            get { return actualstartDate; }
            set
            {
                if (actualstartDate != value)
                {
                    actualstartDate = value;
                    OnPropertyChanged(nameof(ActualStartDate));
                }
            }
        }

        private string actualendDate;
        public string ActualEndDate
        {
            get { return actualendDate; }
            set
            {
                if (actualendDate != value)
                {
                    actualendDate = value;
                    OnPropertyChanged(nameof(ActualEndDate));
                }
            }
        }

        private string actualbirthDate;
        public string ActualBirthDate
        {
            get { return actualbirthDate; }
            set
            {
                if (actualbirthDate != value)
                {
                    actualbirthDate = value;
                    OnPropertyChanged(nameof(ActualBirthDate));
                }
            }
        }

        private string _expectedBirthDate;
        public string ExpectedBirthDate
        {
            get { return _expectedBirthDate; }
            set
            {
                if (_expectedBirthDate != value)
                {
                    _expectedBirthDate = value;
                    OnPropertyChanged(nameof(ExpectedBirthDate));
                }
            }
        }

        private string _errormessage;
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

        /// <summary>
        /// Message shown after a submission, also returned by GetResult and GetResponse. A
        /// SUBMITTED or SAVED reply returns an empty string, while this property still holds the
        /// success or saved message.
        /// </summary>
        private string _result;
        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }        

        private string _CustomCodeYesorNo;
        public string CustomCodeYesorNo
        {
            get { return _CustomCodeYesorNo; }

            set
            {
                if (_CustomCodeYesorNo != value)
                {
                    _CustomCodeYesorNo = value;
                    OnPropertyChanged(nameof(CustomCodeYesorNo));
                }
            }
        }

        private string _abssaveType;
        public string AbsSaveType
        {
            get { return _abssaveType; }
            set
            {
                if (_abssaveType != value)
                {
                    _abssaveType = value;
                    OnPropertyChanged(nameof(AbsSaveType));
                }
            }
        }

        private string _Status;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        private string _AbsTypeView;
        public string AbsTypeView
        {
            get { return _AbsTypeView; }
            set
            {
                if (_AbsTypeView != value)
                {
                    _AbsTypeView = value;
                    OnPropertyChanged(nameof(AbsTypeView));
                }
            }
        }

        /// <summary>
        /// Reason from an earlier saved request. After a successful fetch, GetReasons and
        /// GetPolandReasons copy it into Savedreason2 and show the reason field when it is
        /// non-empty.
        /// </summary>
        private string _savedreason;
        public string SavedReason
        {
            get { return _savedreason; }
            set
            {
                if (_savedreason != value)
                {
                    _savedreason = value;
                    OnPropertyChanged(nameof(SavedReason));
                }
            }
        }

        private DateTime _start_date;
        public DateTime start_date
        {
            get { return _start_date; }
            set
            {
                if (_start_date != value)
                {
                    _start_date = value;
                    OnPropertyChanged(nameof(start_date));
                }
            }
        }

        private string _savedreason2;
        public string Savedreason2
        {
            get { return _savedreason2; }
            set
            {
                if (_savedreason2 != value)
                {
                    _savedreason2 = value;
                    OnPropertyChanged(nameof(Savedreason2));
                }
            }
        }

        /// <summary>
        /// VotingLeave and NonVotingLeave start as false and true, and most ViewVisiblity branches
        /// set them as opposites. The two Philippines PHLtime branches set both to false.
        /// GetAbsenceDuration skips loading durations while VotingLeave is true.
        /// </summary>
        private bool _votingLeave;
        public bool VotingLeave
        {
            get { return _votingLeave; }

            set
            {
                if (_votingLeave != value)
                {
                    _votingLeave = value;
                    OnPropertyChanged(nameof(VotingLeave));
                }
            }
        }

        private bool _nonVotingLeave = true;
        public bool NonVotingLeave
        {
            get { return _nonVotingLeave; }

            set
            {
                if (_nonVotingLeave != value)
                {
                    _nonVotingLeave = value;
                    OnPropertyChanged(nameof(NonVotingLeave));
                }
            }
        }

        /// <summary>
        /// Set false by the Philippines PHLtime branches and the Poland paternity, maternity and
        /// shared parental branches, and true by the first two Poland branches. All other branches
        /// keep the previous value.
        /// </summary>
        private bool _DurationVisible = true;
        public bool DurationVisible
        {
            get { return _DurationVisible; }

            set
            {
                if (_DurationVisible != value)
                {
                    _DurationVisible = value;
                    OnPropertyChanged(nameof(DurationVisible));
                }
            }
        }

        /// <summary>
        /// Set true only by the Philippines branches for Sick and for types that are not maternity,
        /// paternity or miscarriage.
        /// </summary>
        private bool _PHLtime;
        public bool PHLtime
        {
            get { return _PHLtime; }

            set
            {
                if (_PHLtime != value)
                {
                    _PHLtime = value;
                    OnPropertyChanged(nameof(PHLtime));
                }
            }
        }

        private bool _MPM;
        public bool MPM
        {
            get { return _MPM; }

            set
            {
                if (_MPM != value)
                {
                    _MPM = value;
                    OnPropertyChanged(nameof(MPM));
                }
            }
        }
        #endregion
        #region Themeing
        /// <summary>
        /// Looks the key up in the application resources and returns null when it is missing. The
        /// constructor casts the result to string, so a resource of any other type would throw an
        /// InvalidCastException there.
        /// </summary>
        private object GetThemeImage(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object image);
            return image;
        }
        #endregion

        public LeaveRequestVM()
        {
            // Everything below reads static user and profile data, so that data must already be
            // loaded before this view model is built.
            UserPhoto = Models.User.Image;
            UserName = Models.User.Name;
            UserId = Models.User.Id;
            MaritalStatus = EmpProfile.MyProfile.maritalStatus;           
            Gender = EmpProfile.MyProfile.Gender;
            Country = EmpProfile.MyProfile.locationCountry;
            EmployeeType = EmpProfile.MyProfile.type;
            CustomCategory = EmpProfile.MyProfile.AssignmentCategory;
            PersonType = EmpProfile.MyProfile.personType;

            #region Theme images
            CheckedImg = (string)GetThemeImage("checkedIcon");
            UncheckedImg = (string)GetThemeImage("uncheckedIcon");
            #endregion
            // Started without await: the absence types arrive later through the AbsenceTypes
            // setter. Any failure is logged inside the call and does not reach the constructor.
            GetAbsenceTypes(MaritalStatus, Gender, Country, PersonType, CustomCategory);
            // Only these three countries load a reason list at start-up. Poland reasons depend on
            // the chosen type and are fetched through GetPolandReasons instead.
            if (Country == "United States" || Country == "Philippines" || Country == "Canada")
            {
                GetReasons(Country);
            }
            // Fire-and-forget as well; the background appears whenever SetImages completes.
            SetImages(); 
        }

        /// <summary>
        /// async void, so callers cannot await it, and the durations are filled in later through
        /// the property setters. Nothing is loaded while VotingLeave is true, as for the United
        /// States LWOP or Voting types.
        /// </summary>
        public async void GetAbsenceDuration()
        {
            if (!VotingLeave)
            {
                await GetCountryDuration(Country);
            }
        }

        /// <summary>
        /// Leave Without Pay of United States Non Exempt staff: the durations are loaded again
        /// after each date change.
        /// </summary>
        public async Task ReloadLWOPDurations()
        {
            // Unlike GetAbsenceDuration, this skips the VotingLeave test. It therefore reloads
            // even for the LWOP type, whose ViewVisiblity branch sets VotingLeave true.
            await GetCountryDuration(Country);
        }

        /// <summary>
        /// Backs the reason picker. The fetch methods replace the whole list, so the reference test
        /// in the setter raises a change even when the new list has the same items.
        /// </summary>
        private List<string> reasonPicker = new List<string>();
        public List<string> AbsenceReason
        {
            get
            {
                return reasonPicker;
            }
            set
            {
                if (reasonPicker != value)
                {
                    reasonPicker = value;
                    OnPropertyChanged(nameof(AbsenceReason));
                }
            }
        }

        /// <summary>
        /// Names of the available absence types, in the order the server returned them, projected
        /// from GetAbsenceTypes.
        /// </summary>
        private List<string> absTypePicker = new List<string>();
        public List<string> AbsenceTypes
        {
            get
            {
                return absTypePicker;
            }
            set
            {
                if (absTypePicker != value)
                {
                    absTypePicker = value;
                    OnPropertyChanged(nameof(AbsenceTypes));
                }
            }
        }

        /// <summary>
        /// A plain field, so filling it through GetAbsenceCountry does not notify bindings.
        /// </summary>
        public List<string> AbsenceCountries = new List<string>();       
                    
        /// <summary>
        /// Posts the employee's profile as JSON and returns the full type records, keeping only
        /// their names in AbsenceTypes. A null reply returns null. An exception is logged and
        /// returns an empty list, so callers can get either null or an empty list on failure.
        /// </summary>
        public async Task<List<AbsenceTypes>> GetAbsenceTypes(string maritalstatus, string gender, string country, string personType, string customCategory)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetAbsenceType;
                // The body comes from GetAbsenceTypeInput. If that builder fails it returns null,
                // and null is what gets serialised.
                List<AbsenceTypes> result = await ServiceProvider.GetHttpService().PostAsync<List<AbsenceTypes>>(HttpMethod.Post, Common.Serialise(GetAbsenceTypeInput(maritalstatus, gender, country, personType, customCategory)), url, new StringBuilder(), true, true);
                if (result != null)
                {
                    // AbsenceTypes is replaced only on a non-null reply, so a failed call leaves
                    // the previous picker list in place.
                    AbsenceTypes = result.Select(x => x.AbsenceType).ToList();
                    return result;
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetAbsenceType", ex.Message, "", "", "LaeaveReqVM","");
            }
            finally
            {
                // Runs on every path, including the early returns above, so the busy flag is
                // always cleared when this method finishes.
                OperationInProgress = false;
            }

            // Reached only after an exception, because both branches of the try block return.
            return new List<AbsenceTypes>();
        }

        /// <summary>
        /// Builds the request body for the absence type lookup from raw profile strings. Region,
        /// PersonType and CustomCategory are copied as given, while gender and marital status are
        /// reduced to two-valued enums.
        /// </summary>
        public Absence GetAbsenceTypeInput(string maritalstatus, string gender, string country, string personType, string customCategory) 
        {
            try
            {
                Absence output = new Absence();
                // Exact, case-sensitive match: only "Female" maps to Female. Any other value,
                // including null, "female" or empty, maps to Male.
                if (gender == "Female")
                {
                    output.Gender = Models.Gender.Female;
                }
                else
                {
                    output.Gender = Models.Gender.Male;
                }

                output.CustomCategory = customCategory;
                output.PersonType = personType;
                output.Region = country;

                // Only "Single" maps to UnMarried. Any other status, such as "Divorced" or null,
                // is sent as Married.
                if (maritalstatus == "Single")
                {
                    output.MaritalStatus = Models.MaritalStatus.UnMarried;
                }
                else
                {
                    output.MaritalStatus = Models.MaritalStatus.Married;
                }
                return output;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetAbsenceTypeInpt", ex.Message, "", "", "LaeaveReqVM","");
                return null;
            }
        }

        /// <summary>
        /// Loads the duration options for a country and fills the four duration properties from
        /// them. The full-day or half-day fields are chosen by the selected type. Returns the
        /// reply, or null when the reply is null or an exception occurs.
        /// </summary>
        public async Task<AbsenceDuration> GetCountryDuration(string Country)
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetCountryDuration;
                // The country is appended as given. For example, Country "Canada" gives
                // "?Country=Canada".
                string query_string = "?Country=" + Country;
                AbsenceDuration result = await ServiceProvider.GetHttpService().GetAsync<AbsenceDuration>(query_string, url, new StringBuilder(), true, true);
                if (result != null)
                {
                    absenceDuration = result;
                    // abs_type must be set before this call; if it is null, the exception is
                    // caught and logged below, and the durations keep their old values. A type
                    // such as "Half Day Leave" selects the half-day fields.
                    if (abs_type.Contains("Half"))
                    {
                        // Start and end receive the same value, so both ends of a request default
                        // to one duration.
                        StartDtDuration = EndDtDuration = absenceDuration.StartEndDtHalfDuration;
                        StartDuration = EndDuration = absenceDuration.StartEndDateHalfDuration;
                    }
                    else
                    {
                        StartDtDuration = EndDtDuration = absenceDuration.StartEndDtDuration;
                        StartDuration = EndDuration = absenceDuration.StartEndDateDuration;
                    }
                    return result;
                }
                else
                {
                    // A null reply blanks all four durations, while absenceDuration keeps its
                    // previous value.
                    StartDuration = "";
                    EndDuration = "";
                    StartDtDuration = "";
                    EndDtDuration = "";
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("CountryDuration", ex.Message, "", "","LaeaveReqVM", "");
            }
            finally
            {                
                OperationInProgress = false;
            }

            return null;
        }

        /// <summary>
        /// Fetches the reason list for a country into AbsenceReason. On success it also restores
        /// the saved reason and shows the reason field if one exists. On a null reply or an
        /// exception the picker is reset to an empty list.
        /// </summary>
        public async Task<List<string>> GetReasons(string Country)
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetReasons;
                string query_string = "?Country=" + Country;
                List<string> result = await ServiceProvider.GetHttpService().GetAsync<List<string>>(query_string, url, new StringBuilder(), true, true);
                if (result != null)
                {
                    AbsenceReason = result;
                    // SavedReason is copied only after a successful fetch, so the picker and the
                    // restored reason appear together.
                    Savedreason2 = SavedReason;
                    if (!string.IsNullOrEmpty(Savedreason2))
                    {
                        Reason_visibile = true;
                    }
                    return AbsenceReason;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetReason", ex.Message, "", "","LaeaveReqVM", "");
            }
            finally
            {
                OperationInProgress = false;
            }

            // Assigns a new empty list as well as returning it, so a failed fetch clears any
            // reasons shown for the previous type.
            return AbsenceReason = new List<string>();
        }
        /// <summary>
        /// Poland reasons depend on the absence type rather than the country. Otherwise this works
        /// like GetReasons, including the saved-reason restore and the empty-list fallback.
        /// </summary>
        public async Task<List<string>> GetPolandReasons(string absence_type)
        {
            OperationInProgress = true;

            try
            {
                string url = Config.GetPolandReasons;
                // The type name is appended as given, the same way the country is in GetReasons.
                string query_string = "?absence_type=" + absence_type;
                List<string> result = await ServiceProvider.GetHttpService().GetAsync<List<string>>(query_string, url, new StringBuilder(), true, true);
               
                if (result != null)
                {
                    AbsenceReason = result;
                    Savedreason2 = SavedReason;
                    if (!string.IsNullOrEmpty(Savedreason2))
                    {
                        Reason_visibile = true;
                    }
                    return AbsenceReason;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Poland", ex.Message, "", "", "LaeaveReqVM", "");
            }
            finally
            {
                OperationInProgress = false;
            }

            return AbsenceReason = new List<string>();
        }


        /// <summary>
        /// Fetches the list of countries with absence support into AbsenceCountries. Errors are
        /// silently swallowed, and the list already held is returned, empty at first.
        /// </summary>
        public async Task<List<string>> GetAbsenceCountry()
        {
            OperationInProgress = true;
            try
            {
                string url = Config.GetCountries;
                string query_string = "";
                List<string> result = await ServiceProvider.GetHttpService().GetAsync<List<string>>(query_string, url, new StringBuilder(), true, true);
                if (result != null)
                {
                    AbsenceCountries = result;
                    return result;
                }
            }
            catch  
            {

            }
            finally
            {
                OperationInProgress = false;
            }

            // Reached after a null reply or an exception. It returns whatever list was stored
            // before this call.
            return AbsenceCountries;
        }

        /// <summary>
        /// Flips the single-day choice while keeping the pair opposite. For example, from the
        /// starting values false and true, one tap gives true and false.
        /// </summary>
        public void SingleDayTapped()
        {
            if (IsSingleDay)
            {
                IsSingleDay = false;
                IsNotSingleDay = true;
            }
            else
            {
                IsSingleDay = true;
                IsNotSingleDay = false;
            }
        }
        
        /// <summary>
        /// Sets the view flags for a chosen type and country. The branches are tested in order, the
        /// first match wins, and the type is matched by case-sensitive substring. Each branch
        /// assigns only some flags, and the rest keep the values from the previous type. Nothing
        /// changes when the type or country is null or empty.
        /// </summary>
        public void ViewVisiblity(string type, string country)
        {
            if(!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(country))
            {
                // These first branches test the country argument, while the branches from
                // Singapore onward test the Country property. A call with a different argument can
                // therefore match different branches. For example, a Philippines "Maternity" type
                // lands here with IndBirthDate true, before the miscarriage branches are tested.
                if((country == "India" || country == "Philippines") && (type.Contains("Maternity") || type.Contains("Paternity")))
                {
                    PHLMiscarriage = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = true;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;                        
                    FinalView = true;
                    UKBirthDate = false;
                    UKMaternity = false;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (country == "India" && (type.Contains("Miscarriage")))
                {
                    // India miscarriage uses the same detailed layout without the birth date. The
                    // voting and PHLtime flags are not assigned, so they keep their earlier
                    // values.
                    PHLMiscarriage = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    FinalView = true;
                    UKBirthDate = false;
                    UKMaternity = false;
                    MalaysiaNotCommon = false;
                }
                else if (country == "Philippines" && (type.Contains("Miscarriage")))
                {
                    // Same as the India miscarriage layout, except that the Philippines
                    // miscarriage field is shown.
                    PHLMiscarriage = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    FinalView = true;
                    UKBirthDate = false;
                    UKMaternity = false;
                    MalaysiaNotCommon = false;
                }
                else if (country == "Philippines" && (type.Contains("Sick")))
                {
                    // Philippines "Sick" types show PHLtime and the reason field, hide the
                    // duration and single-day options, and set both voting flags false.
                    SingleDayView = false;
                    DetailView = true;
                    Reason = true;
                    PHLMiscarriage = false;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    FinalView = true;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = false;
                    DurationVisible = false;
                    PHLtime = true;
                }
                else if (country == "Philippines" && (!type.Contains("Paternity") && !type.Contains("Maternity") && !type.Contains("Miscarriage")))
                {
                    // Every other Philippines type that is not maternity, paternity or miscarriage
                    // gets the PHLtime layout without a reason field. Sick types never reach this
                    // branch, because the branch above catches them first.
                    SingleDayView = false;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    FinalView = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    USALeaves = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = false;
                    DurationVisible = false;
                    PHLtime = true;
                }
                else if (Country == "Singapore" && type.Contains("Paternity"))
                {
                    // Singapore paternity and maternity share the layout with the birth-date
                    // field. The two branches set the same values.
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "Singapore" && type.Contains("Maternity"))
                {
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "United Kingdom" && type.Contains("Paternity"))
                {
                    // The United Kingdom paternity and "Additional Maternity" branches match
                    // Singapore's layout. Only "Ordinary Maternity" below also turns on
                    // UKMaternity.
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "United Kingdom" && type.Contains("Additional Maternity"))
                {
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "United Kingdom" && type.Contains("Ordinary Maternity"))
                {
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "United States" && type.Contains("Sick Leave - Exempt") )
                {
                    // "Sick Leave - Exempt" matches whatever CustomCategory is. "Sick Leave - Non
                    // Exempt" does not contain this text, so it falls through to the Non Exempt
                    // branches below.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = true;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "United States" && CustomCategory == "Non Exempt" && type.Contains("Vacation Leave - Non Exempt"))
                {
                    // Requires CustomCategory exactly "Non Exempt". An employee of any other
                    // category choosing this type reaches the fallback branch instead. VotingLeave
                    // true means GetAbsenceDuration will not load durations.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "United States" && CustomCategory == "Non Exempt" && type.Contains("Bereavement"))
                {
                    // Non Exempt bereavement keeps NonVotingLeave true, so its durations load
                    // through GetAbsenceDuration.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "United States" && CustomCategory == "Non Exempt" && type.Contains("Sick Leave - Non Exempt"))
                {
                    // Non Exempt sick leave shows the reason field and, like vacation, sets
                    // VotingLeave true, which skips the GetAbsenceDuration load.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = true;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "United States" && type.Contains("Voting"))
                {
                    // Voting and LWOP types in the United States need no CustomCategory match.
                    // Both set VotingLeave true, and LWOP reloads its durations through
                    // ReloadLWOPDurations instead.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "United States" && type.Contains("LWOP"))
                {
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "Canada" && type.Contains("Sick Leave - Non Exempt"))
                {
                    // Canada sick leave shows the reason field and keeps durations loadable, while
                    // Canada voting sets VotingLeave true.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = true;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "Canada" && type.Contains("Voting"))
                {
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "Malaysia" && (type.Contains("Maternity") || type.Contains("Paternity")))
                {
                    // Malaysia maternity and paternity use a layout of their own: only
                    // MalaysiaNotCommon is on, among the common and not-common flags.
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    FinalView = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    USALeaves = false;
                    IndNotCommon = false;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = true;
                }
                else if (Country == "Mexico" && type.Contains("Adoption"))
                {
                    // Mexico adoption sets VotingLeave true, so its durations are not loaded by
                    // GetAbsenceDuration. Mexico pregnancy keeps them loadable.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = true;
                    NonVotingLeave = false;
                    PHLtime = false;
                }
                else if (Country == "Mexico" && type.Contains("Pregnancy"))
                {
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "Poland" && (type.Contains("Family Sickness" ) || type.Contains("Marriage") || type.Contains("Bereavement")))
                {
                    // Tested before the next Poland branch, so "Family Sickness" lands here with
                    // the reason field shown, even though it also contains "Sick".
                    SingleDayView = true;
                    DurationVisible = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    FinalView = true;
                    Reason = true;
                    DetailView = true;
                    IndBirthDate = false;
                    USALeaves = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "Poland" && (type.Contains("Annual") || type.Contains("Blood Donation") || type.Contains("Childcare") || type.Contains("Shared Parental") || type.Contains("Sick")))
                {
                    // Poland types without a reason field. Because a type containing "Shared
                    // Parental" matches here, it takes this layout rather than that of the later
                    // "Shared Parental" branch.
                    SingleDayView = true;
                    DurationVisible = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    FinalView = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    USALeaves = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
                else if (Country == "Poland" && type.Contains("Paternity"))
                {
                    // Poland paternity, maternity and shared parental hide the duration and show
                    // the birth-date field. Only maternity also shows the reason field.
                    DurationVisible = false;
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "Poland" && type.Contains("Maternity"))
                {
                    DurationVisible = false;
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = true;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else if (Country == "Poland" && type.Contains("Shared Parental"))
                {
                    DurationVisible = false;
                    PHLMiscarriage = false;
                    UKBirthDate = true;
                    UKMaternity = false;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    IndNotCommon = true;
                    IndCommon = false;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    FinalView = true;
                }
                else
                {
                    // Fallback for any other country and type: a plain date layout with no reason
                    // field, and durations loadable.
                    SingleDayView = true;
                    PHLMiscarriage = false;
                    UKBirthDate = false;
                    UKMaternity = false;
                    FinalView = true;
                    Reason = false;
                    DetailView = true;
                    IndBirthDate = false;
                    USALeaves = false;
                    IndNotCommon = false;
                    IndCommon = true;
                    FirstView = false;
                    MalaysiaNotCommon = false;
                    VotingLeave = false;
                    NonVotingLeave = true;
                    PHLtime = false;
                }
            }
        }

        /// <summary>
        /// Builds the date-and-time request from the current view model values and the given
        /// arguments. The arguments shadow the properties of the same names, and PAbsenceEntryId is
        /// taken from the argument. Returns null if building fails.
        /// </summary>
        public SubmitAbsence GetSubmitInput(string absencestatus, string comments, string reason, string PAbsenceEntryId, string approvalStatus)
        {
            try
            {
                // Sends the date-level durations (StartDtDuration and EndDtDuration), not
                // StartDuration and EndDuration, and takes the employee id directly from
                // Models.User.
                SubmitAbsence input = new SubmitAbsence()
                {
                   CreateAbsence = new CreateAbsence()
                   {
                       consumer = "JalveTo",
                       EmpID = Models.User.Id,
                       absenceType = abs_type,
                       startDate = StartDate,
                       startTime = StartTime,
                       startDateDuration = StartDtDuration,
                       endDate = EndDate,
                       endTime = EndTime,
                       endDateDuration = EndDtDuration,
                       comments = comments,
                       PAbsenceEntryId = PAbsenceEntryId,
                       absenceReason = reason,
                       absenceStatusCd = absencestatus,
                       approvalStatusCd = approvalStatus
                   }
                };

                return input;
            }
            catch (Exception ex)
            {
                // Logged under its own tag. The null it returns is then serialised by
                // SubmitAbsenceRequest.
                Config.WriteLogInfo("GetSubmitInput", ex.Message, "", "", "LaeaveReqVM","");
                return null;
            }

        }
          
        /// <summary>
        /// Builds the request for the birth-related types from the planned and actual date strings,
        /// using the Leave model types under the RequestAbsence alias. Start and end times are
        /// always fixed at "9:00" and "17:00", whatever StartTime and EndTime hold.
        /// </summary>
        public RequestAbsence.SubmitAbsence GetRequestInput(string absencestatus, string comments, string PAbsenceEntryId, string PAbsenceMaternityId, string approvalStatus, string reason)
        {
            try
            {
                RequestAbsence.SubmitAbsence input = new RequestAbsence.SubmitAbsence()
                {
                    CreateAbsence = new RequestAbsence.CreateAbsence()
                    {
                        consumer = "JalveTo",
                        EmpID = Models.User.Id,
                        absenceType = abs_type,
                        expectedChildBirthDate = ExpectedBirthDate,
                        plannedStartDate = PlannedStartDate,
                        plannedReturnDate = PlannedEndDate,
                        actualChildBirthDate = ActualBirthDate,
                        actualStartDate = ActualStartDate,
                        startTime = "9:00",
                        actualReturnDate = ActualEndDate,
                        endTime = "17:00",
                        PAbsenceEntryId = PAbsenceEntryId,
                        PAbsenceMaternityId = PAbsenceMaternityId,
                        comments = comments,
                        absenceReason = reason,
                        absenceStatusCd = absencestatus,
                        approvalStatusCd = approvalStatus
                    }
                };

                return input;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("GetReqInput", ex.Message, "", "", "LaeaveReqVM", "");
                return null;
            }

        }

        /// <summary>
        /// Posts the date-and-time request and returns the text to show. An empty string means the
        /// request was submitted or saved, and any other text is the error message, also stored in
        /// Result. Exceptions from the post are not caught here and reach the caller.
        /// </summary>
        public async Task<string> SubmitAbsenceRequest(string absencestatus, string comments, string reason, string PAbsenceEntryId, string approvalStatus)
        {
            OperationInProgress = true;
            string url = Config.CreateAbsenceRequest;
            AbsenceOutput result = await ServiceProvider.GetHttpService().PostAsync<AbsenceOutput>(HttpMethod.Post, Common.Serialise(GetSubmitInput(absencestatus, comments, reason, PAbsenceEntryId, approvalStatus)), url, new StringBuilder(), true, true);
            // Requires the exact AbsenceOutput type; an instance of a subclass would take the
            // failure branch.
            if (result != null && result.GetType() == typeof(AbsenceOutput))
            {
                OperationInProgress = false;
                return GetResult(result);
            }
            else
            {
                OperationInProgress = false;
                // A null reply gets the generic failure message and leaves Success unchanged.
                Result = "The absence request has failed. Please try again later.";
                return Result;
            }
        }

        /// <summary>
        /// Same flow as SubmitAbsenceRequest, but posts the birth-related request to its own
        /// endpoint and reads the reply through GetResponse.
        /// </summary>
        public async Task<string> SubmitAbsNotCommonRequest(string absencestatus, string comments, string PAbsenceEntryId, string PAbsenceMaternityId, string approvalStatus, string reason)
        {
            OperationInProgress = true;
            string url = Config.CreateAbsRequest;
            RequestAbsence.AbsenceOutput result = await ServiceProvider.GetHttpService().PostAsync<RequestAbsence.AbsenceOutput>(HttpMethod.Post, Common.Serialise(GetRequestInput(absencestatus, comments, PAbsenceEntryId, PAbsenceMaternityId, approvalStatus, reason)), url, new StringBuilder(), true, true);
            if (result != null && result.GetType() == typeof(RequestAbsence.AbsenceOutput))
            {
                OperationInProgress = false;
                return GetResponse(result);
            }
            else
            {
                OperationInProgress = false;
                Result = "The absence request has failed. Please try again later.";
                return Result;
            }
        }

        /// <summary>
        /// Turns a reply from the date-and-time endpoint into view state. A reply of SUBMITTED or
        /// SAVED returns an empty string and fills the summary. Other replies return an error
        /// message, taken from a CDATA description where one exists and otherwise generic.
        /// </summary>
        private string GetResult(AbsenceOutput absenceoutput)
        {
            // Set before any status check, so it is set for failures as well as successes.
            App.IsFirstTime = true;

            if (absenceoutput != null)
            {
                if (absenceoutput.CreateAbsenceStatus != null)
                {                    
                    // Outside Poland the total is reported in hours. For example, a duration of 8
                    // becomes "8 Hours".
                    if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "SUBMITTED" && Country != "Poland")
                    {
                        Result = "Absence entry was submitted.";
                        StartDate = absenceoutput.CreateAbsenceStatus.StartDate;
                        EndDate = absenceoutput.CreateAbsenceStatus.EndDate;
                        TotalDuration = absenceoutput.CreateAbsenceStatus.duration + " Hours";
                        AbsTypeSubmitted = abs_type;
                        AbsStatus = absenceoutput.CreateAbsenceStatus.absenceStatusCd;
                        Success = true;
                        return "";
                    }
                    else if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "SUBMITTED" && Country == "Poland")
                    {
                        // For Poland the same duration is reported in days. For example, 3 becomes
                        // "3 Days".
                        Result = "Absence entry was submitted.";
                        StartDate = absenceoutput.CreateAbsenceStatus.StartDate;
                        EndDate = absenceoutput.CreateAbsenceStatus.EndDate;
                        TotalDuration = absenceoutput.CreateAbsenceStatus.duration + " Days";
                        AbsTypeSubmitted = abs_type;
                        AbsStatus = absenceoutput.CreateAbsenceStatus.absenceStatusCd;
                        Success = true;
                        return "";
                    }
                    else if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "SAVED")
                    {
                        // A saved draft is not a submission, so Success stays false and the dates
                        // and total are left as they were.
                        Result = "Your changes were saved.";
                        AbsStatus = absenceoutput.CreateAbsenceStatus.absenceStatusCd;
                        Success = false;
                        return "";
                    }
                    else if (!string.IsNullOrEmpty(absenceoutput.CreateAbsenceStatus.error.errorDescription))
                    {
                        // Only a description starting with the CDATA marker is parsed. Any other
                        // text gets the generic failure message without changing Success.
                        string result = absenceoutput.CreateAbsenceStatus.error.errorDescription;
                        if (result.StartsWith("<![CDATA["))
                        {
                            // Splitting on the marker with empty entries removed drops the empty
                            // piece before the marker, so split[0] is the text after it.
                            string[] split = result.Split(new string[] { "<![CDATA[" }, StringSplitOptions.RemoveEmptyEntries);
                            string DisplayError = string.Empty;
                            if (split.Count() >= 1)
                            {
                                // Only the text before the first full stop is kept. For example,
                                // "The value of the attribute endTime is not valid. Row 3]]>"
                                // keeps "The value of the attribute endTime is not valid".
                                string[] splits = split[0].Split('.');
                                if (splits.Count() > 0)
                                {  
                                    // Known server sentences are replaced by user-facing text.
                                    // Both the startTime and endTime sentences map to the shift
                                    // message.
                                    if (splits[0] == "The value of the attribute startTime is not valid")
                                    {
                                        DisplayError = "Please enter time details based on your shift";
                                    }
                                    else if (splits[0] == "The value of the attribute endTime is not valid")
                                    {
                                        DisplayError = "Please enter time details based on your shift";
                                    }
                                    else if (splits[0] == "The value of the attribute Employer or AbsenceType is not valid")
                                    {
                                        DisplayError = "The absence request has failed. Please try again later";
                                    }
                                    else if (splits[0] == "Object ABSENCE_TYPE_ROWSET of type View Row Set already exists")
                                    {
                                        // This sentence is shown to the user as an overlap with
                                        // another absence.
                                        DisplayError = "Some dates in this absence overlap with another absence";
                                    }
                                    else
                                    {
                                        // Unknown sentences are shown as they are. Because the cut
                                        // is at the first full stop, text such as "Bad input.
                                        // Retry" shows as "Bad input."
                                        DisplayError = splits[0];
                                    }
                                }
                            }

                            // A full stop is added back after the cut. For example, the shift
                            // message ends as "Please enter time details based on your shift."
                            Result = DisplayError + ".";
                            Success = false;
                            return Result;
                        }
                        else
                        {
                            Result = "The absence request has failed. Please try again later.";
                            return Result;
                        }
                    }
                    else
                    {
                        Result = "The absence request has failed. Please try again later.";
                        Success = false;
                        return Result;
                    }
                }
                else
                {
                    Result = "The absence request has failed. Please try again later.";
                    Success = false;
                    return Result;
                }
            }
            else
            {
                Result = "The absence request has failed. Please try again later.";
                Success = false;
                return Result;
            }                       
        }

        /// <summary>
        /// Same result handling as GetResult, for the birth-related endpoint. The total is always
        /// given in hours, and CDATA errors are shown as their first sentence with no mapping to
        /// friendlier text.
        /// </summary>
        private string GetResponse(RequestAbsence.AbsenceOutput absenceoutput)
        {
            App.IsFirstTime = true;

            if (absenceoutput != null)
            {
                if (absenceoutput.CreateAbsenceStatus != null)
                {
                    if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "SUBMITTED")
                    {
                        Result = "Absence entry was submitted.";
                        StartDate = absenceoutput.CreateAbsenceStatus.StartDate;
                        EndDate = absenceoutput.CreateAbsenceStatus.EndDate;
                        // There is no Poland case here, so a Poland maternity or paternity total
                        // still reads "Hours".
                        TotalDuration = absenceoutput.CreateAbsenceStatus.duration + " Hours";
                        AbsTypeSubmitted = abs_type;
                        AbsStatus = absenceoutput.CreateAbsenceStatus.absenceStatusCd;
                        Success = true;
                        return "";
                    }
                    else if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "SAVED")
                    {
                        Result = "Your changes were saved.";
                        AbsStatus = absenceoutput.CreateAbsenceStatus.absenceStatusCd;
                        Success = false;
                        return "";
                    }
                    else if (!string.IsNullOrEmpty(absenceoutput.CreateAbsenceStatus.error.errorDescription))
                    {
                        string result = absenceoutput.CreateAbsenceStatus.error.errorDescription;
                        if (result.StartsWith("<![CDATA["))
                        {
                            // Same CDATA cut as in GetResult. For example, "<![CDATA[Dates
                            // overlap. See details]]>" becomes "Dates overlap."
                            string[] split = result.Split(new string[] { "<![CDATA[" }, StringSplitOptions.RemoveEmptyEntries);
                            string DisplayError = string.Empty;
                            if (split.Count() >= 1)
                            {
                                string[] splits = split[0].Split('.');
                                if (splits.Count() > 0)
                                {
                                    DisplayError = splits[0];
                                }
                                else
                                {
                                    DisplayError = "The absence request has failed. Please try again later.";
                                }
                                Result = DisplayError + ".";
                                Success = false;
                                return Result;
                            }
                            else
                            {
                                Result = "The absence request has failed. Please try again later.";
                                Success = false;
                                return Result;
                            }
                        }
                        else
                        {
                            Result = "The absence request has failed. Please try again later.";
                            return Result;
                        }
                    }                   
                    else
                    {
                        Result = "The absence request has failed. Please try again later.";
                        Success = false;
                        return Result;
                    }
                }
                else
                {
                    Result = "The absence request has failed. Please try again later.";
                    Success = false;
                    return Result;
                }
            }
            else
            {
                Result = "The absence request has failed. Please try again later.";
                Success = false;
                return Result;
            }
        }
    }
}
