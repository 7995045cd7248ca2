/*
 * Backs an absence history screen: the constructor copies the signed-in user's photo, name and id
 * into bindable properties and records whether the network is reachable. GetLeaveHistory fetches
 * that employee's history and turns an empty or failed reply into disclaimer or error state for
 * the view. Cancelling an approved absence builds a request with status ORA_WITHDRAWN, posts it,
 * and turns the reply into a message string, where an empty string means success. There are two
 * parallel paths for this: the regular one through SubmitWithDrawn_Input and GetResult, and an MPM
 * one using the Leave model types through SubmitWithDrawn_Input_ForMPM and GetResponse. Each
 * network method sets OperationInProgress before its call and clears it afterwards.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Leave = JalveTo.Models.Leave;

namespace JalveTo.ViewModels
{
    public class AbsenceHistoryVM : BaseViewModel
    {
        /// <summary>
        /// Screen id for this page's background image; GetBackgroundImage also uses it as the
        /// secure storage key for the stored etag.
        /// </summary>
        public const string ScreenID_for_bg = "9";
        private String _errormessage;
        #region Properties
        private ImageSource _userphoto;
        private String _username;
        private String _userid;
        private bool _IsServiceDown;
        private ImageSource _background;
        private bool _DisclaimerView;
        private string _disclaimer;
        private string _duration;
        /// <summary>
        /// Every property below follows the same pattern: the change notification fires only when
        /// the new value differs, so assigning an equal value does not refresh bindings.
        /// </summary>
        public ImageSource UserPhoto
        {
            get { return _userphoto; }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        public string UserName
        {
            get { return this._username; }
            set
            {
                if (this._username != value)
                {
                    this._username = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        public string UserId
        {
            get { return this._userid; }
            set
            {
                if (this._userid != value)
                {
                    this._userid = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        /// <summary>
        /// Set to true by GetLeaveHistory when the history reply is missing or of the wrong type.
        /// </summary>
        public Boolean IsServiceDown
        {
            get { return _IsServiceDown; }
            set
            {
                if (_IsServiceDown != value)
                {
                    _IsServiceDown = value;
                    OnPropertyChanged("IsServiceDown");
                }
            }
        }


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

        public String ErrorMessage
        {
            get { return _errormessage; }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }

            }
        }
        /// <summary>
        /// Set together with Disclaimer when a history reply arrives without any history list.
        /// </summary>
        public bool DisclaimerView
        {
            get { return _DisclaimerView; }
            set
            {
                if (_DisclaimerView != value)
                {
                    _DisclaimerView = value;
                    OnPropertyChanged("DisclaimerView");
                }

            }
        }
        public string Disclaimer
        {
            get { return _disclaimer; }
            set
            {
                if (_disclaimer != value)
                {
                    _disclaimer = value;
                    OnPropertyChanged("Disclaimer");
                }

            }
        }
        public string Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }
        #endregion
        /// <summary>
        /// The user fields are filled before the network check, so they are populated whether or
        /// not the device is online.
        /// </summary>
        public AbsenceHistoryVM()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            var service = DependencyService.Get<IDeviceState>();
            // When the network is unreachable, NoInternet becomes true and the constructor returns
            // early; nothing is fetched here either way.
            if (!service.isNetworkReachable())
            {
                NoInternet = true;
                return;
            }
            NoInternet = false;
        }

        /// <summary>
        /// Returns the parsed history, or null on failure; failure also sets IsServiceDown and
        /// ErrorMessage for the view.
        /// </summary>
        public async Task<AbsenceHistoryRootObject> GetLeaveHistory()
        {
            OperationInProgress = true;
            // Marked up at the start of every call; nothing in this method sets it back to false.
            App.IsModuleServiceUp = true;
            try
            {
                var getURL = Config.GetLeaveHistory;
                // The id is appended as-is, so Id "123" gives "?employeeId=123" against the
                // Config.GetLeaveHistory address.
                var queryString = "?employeeId=" + User.Id;
                var message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<AbsenceHistoryRootObject>(queryString, getURL, message);
                // The exact type comparison rejects a null reply and also any derived type.
                if (result != null && result.GetType() == typeof(AbsenceHistoryRootObject))
                {
                    // A reply with no history list still counts as success and is returned; the
                    // view shows a disclaimer instead of an error.
                    if (result.EmpAbsenceHistory == null)
                    {
                        DisclaimerView = true;
                        Disclaimer = "No History information available";
                    }
                    return result;
                }
                IsServiceDown = true;
                // The same StringBuilder handed to GetAsync supplies the error text shown to the
                // user.
                ErrorMessage = message.ToString();
                return null;
            }
            finally
            {
                // The finally block clears the busy flag even if GetAsync throws, and the
                // exception still propagates to the caller.
                OperationInProgress = false;
            }
        }
        /// <summary>
        /// Shows the locally cached background first, then checks for a newer one and replaces it.
        /// Because the method is async void, callers cannot await it, and any exception is
        /// swallowed by the empty catch.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                var imagePath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images"); //get local image
                if (!string.IsNullOrEmpty(imagePath))
                {
                    // The cached file is applied only when no background is set yet, so it never
                    // replaces an image already on screen.
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(imagePath);
                    }

                }
                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                // A non-empty path from the latest fetch always overwrites whatever background was
                // shown before.
                var imagePath1 = await GetBackgroundImage(ScreenID_for_bg); //get latest image
                if (!string.IsNullOrEmpty(imagePath1))
                {
                    Background = ImageSource.FromFile(imagePath1);
                }
            }
            catch (Exception ex)
            {

            }
        }
        #region Image
        /// <summary>
        /// To get Background Image
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                // Uses the etag stored under the screen id, or an empty string when none exists,
                // and passes it to GetImage with the app id, version and scale.
                var etag = (Plugin.SecureStorage.CrossSecureStorage.Current.HasKey(screenid)) ? Plugin.SecureStorage.CrossSecureStorage.Current.GetValue(screenid) : "";
                var imagePath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, etag, Config.Scale);
                return imagePath;
            }
            catch (Exception ex)
            {
                // On any failure, returns whatever App.BgAppReport() gives in place of an image
                // path.
                return App.BgAppReport();
            }
        }
        #endregion

        /// <summary>
        /// Turns a withdraw reply into a user message. An empty string means success, whether the
        /// status echoes ORA_WITHDRAWN or comes back empty; otherwise it uses the error
        /// description, cut down from CDATA wrapping, or a generic failure text.
        /// </summary>
        private string GetResult(AbsenceOutput absenceoutput)
        {
            if (absenceoutput != null)
            {
                if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "ORA_WITHDRAWN" || absenceoutput.CreateAbsenceStatus.absenceStatusCd == "")
                {
                    return "";
                }
                else if (absenceoutput.CreateAbsenceStatus.error != null && !string.IsNullOrEmpty(absenceoutput.CreateAbsenceStatus.error.errorDescription))
                {
                    String strDescription = absenceoutput.CreateAbsenceStatus.error.errorDescription;
                    // For example, "<![CDATA[Entry overlaps. Retry]]>" splits into one piece,
                    // "Entry overlaps. Retry]]>", and the text before its first period, "Entry
                    // overlaps", is returned.
                    if (strDescription.StartsWith("<![CDATA["))
                    {
                        string[] separator = new string[] { "<![CDATA[" };
                        string[] strArrDescription = strDescription.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        string strDescriptionFormatted = string.Empty;
                        if (strArrDescription.Count() >= 1)
                        {
                            String[] strDescriptionArr = strArrDescription[0].Split('.');
                            if (strDescriptionArr.Count() > 0)
                            {
                                strDescriptionFormatted = strDescriptionArr[0];
                            }
                            else
                            {
                                strDescriptionFormatted = "Please try again later";
                            }

                            return strDescriptionFormatted;
                        }
                        return "Please try again later";
                    }
                    else if (strDescription.Contains("><![CDATA["))
                    {
                        string[] separator = new string[] { "><![CDATA[" };
                        string[] strArrDescription = strDescription.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        string strDescriptionFormatted = string.Empty;
                        if (strArrDescription.Count() >= 1)
                        {
                            String[] strDescriptionArr = strArrDescription[strArrDescription.Count() > 1 ? 1 : 0].Split('.');
                            if (strDescriptionArr.Count() > 0)
                            {
                                strDescriptionFormatted = strDescriptionArr[0];
                            }
                        }
                        return strDescriptionFormatted;
                    }
                    // A description with neither marker is returned unchanged.
                    return strDescription;
                }
                // A non-null reply with a status other than ORA_WITHDRAWN or empty, and no error
                // text, falls back to the generic failure message.
                return "The absence cancel has failed";
            }
            return "The absence cancel has failed";
        }

        /// <summary>
        /// Serialises the withdraw request and posts it to Config.CreateAbsenceRequest. It returns
        /// GetResult's message on a typed reply; otherwise it stores and returns the generic
        /// failure text.
        /// </summary>
        public async Task<string> SubmitedWithdrawnRequest(AbsencesApprovedStatus absence)
        {
            OperationInProgress = true;
            var getURL = Config.CreateAbsenceRequest;
            var message = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().PostAsync<AbsenceOutput>(HttpMethod.Post, Common.Serialise(SubmitWithDrawn_Input(absence, "ORA_WITHDRAWN")), getURL, message);
            if (result != null && result.GetType() == typeof(AbsenceOutput))
            {
                OperationInProgress = false;
                return GetResult(result);
            }
            OperationInProgress = false;
            // The assignment also returns the value, so ErrorMessage and the return value carry
            // the same text.
            return ErrorMessage = "The absence cancel has failed";
        }

        /// <summary>
        /// Supplies both the start and end day durations. For a profile in Poland, any value other
        /// than "1" or "0.5" is sent as "1": "2" becomes "1", while "0.5" stays "0.5". Other
        /// countries pass the stored duration through unchanged.
        /// </summary>
        private string GetDateDuration(AbsencesApprovedStatus absencesApprovedStatus)
        {
            if (EmpProfile.MyProfile.locationCountry == "Poland")
            {
                if (absencesApprovedStatus.duration != "1" && absencesApprovedStatus.duration != "0.5")
                    return "1";
                else
                    return absencesApprovedStatus.duration;
            }
            else
            {
                return absencesApprovedStatus.duration;
            }
        }

        #region ABSENCE_WITHDRAWN_INPUT

        public SubmitAbsence SubmitWithDrawn_Input(AbsencesApprovedStatus absence, string absenceStatus = "ORA_WITHDRAWN")
        {
            try
            {

                // Empty start and end times default to "00:00" and "23:59", covering the whole
                // day. An approval status of SAVED is sent as AWAITING, and any other status is
                // copied as-is. The consumer name and the user id come from here, not from the
                // absence.
                SubmitAbsence submitAbsence = new SubmitAbsence()
                {
                    CreateAbsence = new CreateAbsence()
                    {
                        consumer = "JalveTo",
                        EmpID = User.Id,
                        absenceType = absence.absenceType,
                        startDate = absence.from_Date,
                        startTime = string.IsNullOrEmpty(absence.startTime) ? "00:00" : absence.startTime,
                        startDateDuration = GetDateDuration(absence),
                        endDate = absence.to_Date,
                        endTime = string.IsNullOrEmpty(absence.EndTime) ? "23:59" : absence.EndTime,
                        endDateDuration = GetDateDuration(absence),
                        comments = absence.comments,
                        PAbsenceEntryId = absence.PAbsenceEntryId,
                        absenceReason = absence.absenceReason,
                        absenceStatusCd = absenceStatus,
                        approvalStatusCd = absence.approvalStatusCd == "SAVED" ? "AWAITING" : absence.approvalStatusCd,
                        
                    }
                };
                return submitAbsence;
            }
            catch (Exception ex)
            {
                // Any exception while building the request is logged under this method's name, and
                // null is returned instead of a request.
                Config.WriteLogInfo("Absence History", ex.Message, "", "", "SubmitWithDrawn_Input", "");
                return null;
            }
        }

        /// <summary>
        /// The MPM request uses the Leave model types. It carries the maternity fields (expected
        /// and actual birth dates, planned and actual start and return dates, PAbsenceMaternityId)
        /// but no start or end dates or day durations. It has the same time defaults and the same
        /// SAVED-to-AWAITING mapping.
        /// </summary>
        public Leave.SubmitAbsence SubmitWithDrawn_Input_ForMPM(AbsencesApprovedStatus absence, string absenceStatus = "ORA_WITHDRAWN")
        {
            try
            {

                Leave.SubmitAbsence submitAbsence = new Leave.SubmitAbsence()
                {
                    CreateAbsence = new Leave.CreateAbsence()
                    {
                        consumer = "JalveTo",
                        EmpID = User.Id,
                        absenceType = absence.absenceType,
                        PAbsenceEntryId = absence.PAbsenceEntryId,
                        absenceReason = absence.absenceReason,
                        absenceStatusCd = absenceStatus,
                        expectedChildBirthDate = absence.expectedChildBirthDate,
                        plannedStartDate = absence.plannedStartDate,
                        plannedReturnDate = absence.plannedReturnDate,
                        actualChildBirthDate = absence.actualChildBirthDate,
                        actualStartDate = absence.actualStartDate,
                        actualReturnDate = absence.actualReturnDate,
                        PAbsenceMaternityId = absence.PAbsenceMaternityId,
                        startTime = string.IsNullOrEmpty(absence.startTime) ? "00:00" : absence.startTime,
                        endTime = string.IsNullOrEmpty(absence.EndTime) ? "23:59" : absence.EndTime,
                        comments = absence.comments,
                        approvalStatusCd = absence.approvalStatusCd == "SAVED" ? "AWAITING" : absence.approvalStatusCd
                    }
                };
                return submitAbsence;
            }
            catch (Exception ex)
            {
                // As in the regular builder, the failure is logged and null is returned.
                Config.WriteLogInfo("Absence History", ex.Message, "", "", "SubmitWithDrawn_Input_ForMPM", "");
                return null;
            }
        }


        #endregion
        #region ABSENCE_WITHDRAWN_OUTPUT
        /// <summary>
        /// Posts to Config.CreateAbsRequest rather than CreateAbsenceRequest. Unlike the regular
        /// path, a failed reply returns the failure text without setting ErrorMessage.
        /// </summary>
        public async Task<string> SubmitedLeaveWithDrawnRequestForMPM(AbsencesApprovedStatus absence)
        {
            OperationInProgress = true;
            var getURL = Config.CreateAbsRequest;
            var message = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().PostAsync<Leave.AbsenceOutput>(HttpMethod.Post, Common.Serialise(SubmitWithDrawn_Input_ForMPM(absence, "ORA_WITHDRAWN")), getURL, message);
            if (result != null && result.GetType() == typeof(Leave.AbsenceOutput))
            {
                OperationInProgress = false;
                return GetResponse(result);
            }
            OperationInProgress = false;
            return "The absence cancel has failed";
        }

        /// <summary>
        /// Same parsing as GetResult, applied to Leave.AbsenceOutput. Its fallbacks differ: the
        /// CDATA branch returns "The absence cancel has failed", while the final fallbacks say
        /// "withdrawn" instead of "cancel".
        /// </summary>
        private string GetResponse(Leave.AbsenceOutput absenceoutput)
        {
            if (absenceoutput != null)
            {
                if (absenceoutput.CreateAbsenceStatus.absenceStatusCd == "ORA_WITHDRAWN" || absenceoutput.CreateAbsenceStatus.absenceStatusCd == "")
                {
                    return "";
                }
                else if (absenceoutput.CreateAbsenceStatus.error != null && !string.IsNullOrEmpty(absenceoutput.CreateAbsenceStatus.error.errorDescription))
                {
                    String strDescription = absenceoutput.CreateAbsenceStatus.error.errorDescription;
                    if (strDescription.StartsWith("<![CDATA["))
                    {
                        string[] separator = new string[] { "<![CDATA[" };
                        string[] strArrDescription = strDescription.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        string strDescriptionFormatted = string.Empty;
                        if (strArrDescription.Count() >= 1)
                        {
                            String[] strDescriptionArr = strArrDescription[0].Split('.');
                            if (strDescriptionArr.Count() > 0)
                            {
                                strDescriptionFormatted = strDescriptionArr[0];
                            }
                            else
                            {
                                strDescriptionFormatted = "The absence cancel has failed";
                            }

                            return strDescriptionFormatted;
                        }
                        return "The absence cancel has failed";
                    }
                    else if (strDescription.Contains("><![CDATA["))
                    {
                        string[] separator = new string[] { "><![CDATA[" };
                        string[] strArrDescription = strDescription.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        string strDescriptionFormatted = string.Empty;
                        if (strArrDescription.Count() >= 1)
                        {
                            // As in GetResult, the second piece is preferred when the split yields
                            // more than one, and the text before its first period is returned.
                            String[] strDescriptionArr = strArrDescription[strArrDescription.Count() > 1 ? 1 : 0].Split('.');
                            if (strDescriptionArr.Count() > 0)
                            {
                                strDescriptionFormatted = strDescriptionArr[0];
                            }
                        }
                        return strDescriptionFormatted;
                    }
                    return strDescription;
                }
                return "The absence withdrawn has failed";
            }
            return "The absence withdrawn has failed";
        }
        #endregion
    }
}
