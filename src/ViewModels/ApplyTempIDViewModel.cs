/*
 * Reads instructions, facilities and the user's past requests from the HTTP service, posts new
 * requests, and fetches a request's QR image, copying the results into bindable properties. Every
 * call sets OperationInProgress while it runs and clears it in finally, so the busy state drops
 * even when the call throws. The one exception is a pull-to-refresh history load, which leaves the
 * flag alone. Exceptions are logged through Config.WriteLogInfo and become empty lists or null
 * instead of being rethrown. Because pages share one instance, ResetValues must run before a new
 * request so the last request's Message, Done, QRNumber and Category don't carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.EmpProfile;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// Temporary ID card requests: the instructions, the facilities a card is issued at, the
    /// user's past requests, a new request and the QR code of a request. One instance is shared by
    /// the instructions page and the pages it opens.
    /// </summary>
    public class ApplyTempIDViewModel : BaseViewModel
    {
        List<string> _instructions;
        /// <summary>
        /// Starts as an empty list, not null, so bindings see an empty list until
        /// GetFacilityDetails succeeds.
        /// </summary>
        List<LOCATION> _facilityCategory = new List<LOCATION>();
        List<TEMPCARDREQUEST> _history;
        LOCATION _category;
        string _message;
        string _qrNumber;
        bool _isMessage;
        bool _done;
        /// <summary>
        /// Starts true and ResetValues sets it back to true; no other method in this class changes
        /// it.
        /// </summary>
        bool _visible = true;

        public List<string> Instructions
        {
            get => _instructions;
            set { _instructions = value; OnPropertyChanged(nameof(Instructions)); }
        }

        public List<LOCATION> FacilityCategory
        {
            get => _facilityCategory;
            set { _facilityCategory = value; OnPropertyChanged(nameof(FacilityCategory)); }
        }

        public List<TEMPCARDREQUEST> History
        {
            get => _history;
            set { _history = value; OnPropertyChanged(nameof(History)); }
        }

        public LOCATION Category
        {
            get => _category;
            set { _category = value; OnPropertyChanged(nameof(Category)); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public string QRNumber
        {
            get => _qrNumber;
            set { _qrNumber = value; OnPropertyChanged(nameof(QRNumber)); }
        }

        public bool IsMessage
        {
            get => _isMessage;
            set { _isMessage = value; OnPropertyChanged(nameof(IsMessage)); }
        }

        public bool Done
        {
            get => _done;
            set { _done = value; OnPropertyChanged(nameof(Done)); }
        }

        public bool Visible
        {
            get => _visible;
            set { _visible = value; OnPropertyChanged(nameof(Visible)); }
        }

        public ApplyTempIDViewModel()
        {
            // Network reachability is read once, at construction; this class never updates
            // NoInternet afterwards.
            NoInternet = !DependencyService.Get<IDeviceState>().isNetworkReachable(false);
        }

        /// <summary>
        /// Clears what an earlier request left on the shared view model.
        /// </summary>
        public void ResetValues()
        {
            Message = string.Empty;
            IsMessage = false;
            Done = false;
            QRNumber = string.Empty;
            // A null Category means no facility is chosen, so each new request starts without one.
            Category = null;
            Visible = true;
        }

        public async Task<List<string>> GetTempIdInstructions()
        {
            OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().GetAsync<List<string>>("", Config.GetInstructions, new StringBuilder());
                // A null reply becomes an empty list, so callers never need a null check.
                return result ?? new List<string>();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TempIdInstructions", "");
                return new List<string>();
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// The user's requests; an empty list shows the "No Data Found" message.
        /// </summary>
        public async Task<List<TEMPCARDREQUEST>> GetTempCardDetails(bool pullrefresh)
        {
            // On a pull-to-refresh the busy flag is left untouched. The finally block checks the
            // same argument, so it clears the flag only when this call set it.
            if (!pullrefresh)
                OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().GetAsync<TempCardRequestList>("?empId=" + Config.UserId, Config.GetAndInsertTempData, new StringBuilder());
                // Traced example: a reply with TEMP_CARD_REQUEST null gives an empty History, so
                // IsMessage is true and Message is "No Data Found". If the call throws, History
                // and Message keep their earlier values.
                History = result?.TEMP_CARD_REQUEST ?? new List<TEMPCARDREQUEST>();
                IsMessage = !History.Any();
                Message = IsMessage ? "No Data Found" : string.Empty;
                return History;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TempIdHistory", "");
                return new List<TEMPCARDREQUEST>();
            }
            finally
            {
                if (!pullrefresh)
                    OperationInProgress = false;
            }
        }

        public async Task GetFacilityDetails()
        {
            OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().GetAsync<TempCardFacilityList>("", Config.GetFacility, new StringBuilder());
                // The list is replaced only when the reply has locations. A null reply or an
                // exception keeps the earlier FacilityCategory.
                if (result?.LOCATION != null)
                {
                    FacilityCategory = result.LOCATION;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TempIdFacility", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// The QR image (Base64) of an earlier request, or null when the service has none.
        /// </summary>
        public async Task<string> GetQRDetails(TempPinInfo tempInfo)
        {
            OperationInProgress = true;
            try
            {
                var result = await ServiceProvider.GetHttpService().PostAsync<TempPassQRDetails>(HttpMethod.Post, Common.Serialise(tempInfo), Config.GetQR, new StringBuilder());
                // The request info is serialised as the POST body. A null reply and a false
                // Successflag both give null, so the caller cannot tell them apart.
                return result != null && result.Successflag ? result.QRCodeImage : null;
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TempIdQR", "");
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        /// <summary>
        /// Posts a new request for the signed-in employee, to be issued at the facility whose code
        /// is given. Returns the QR image (Base64), or null when the request failed; Message says
        /// which.
        /// </summary>
        public async Task<string> PushDetails(string contact, string location)
        {
            OperationInProgress = true;
            try
            {
                // REQUESTED_DATE is device local time. The offset is in hours, e.g. a zone of
                // UTC+5:30 gives 5.5. The location, account, project and manager come from
                // MyProfile's static values, not from the page.
                var request = new TEMPCARDREQUEST
                {
                    EMP_ID = Config.UserId,
                    REQUESTED_BY = Config.UserId,
                    REQUESTED_DATE = DateTime.Now,
                    TimeZineOffSetTime = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours,
                    EMP_CONTACT = contact,
                    ISSUED_LOCATION = location,
                    EMP_LOCATION = MyProfile.currentLocation,
                    EMP_ACCOUNT = MyProfile.accountName,
                    EMP_PROJECT = MyProfile.projectName,
                    EMP_MANAGER = MyProfile.supervisorName
                };
                var result = await ServiceProvider.GetHttpService().PostAsync<TempPassQRDetails>(HttpMethod.Post, Common.Serialise(request), Config.GetAndInsertTempData, new StringBuilder());
                // Success: the service's message is shown if it sent one, otherwise a default. The
                // QR code ID is kept and Done is set so the page switches to its result view.
                if (result != null && result.Successflag)
                {
                    Message = string.IsNullOrEmpty(result.Message) ? "Your request is submitted" : result.Message;
                    QRNumber = result.QRCodeID;
                    Done = true;
                    return result.QRCodeImage;
                }
                // Failure also sets Done, so the page shows Message either way. A null reply gets
                // the unavailable text.
                Message = result?.Message ?? "Back-end service is not available. Please try again later.";
                Done = true;
                return null;
            }
            catch (Exception ex)
            {
                // On an exception, Message and Done stay as they were, so the page shows no
                // result.
                Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TempIdRequest", "");
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
