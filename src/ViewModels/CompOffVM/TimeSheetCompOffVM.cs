/*
 * Backs the employee's comp-off request form. The constructor fills the defaults the form starts
 * from: today's date as text, a picker window from three days ago to today, the popup's header and
 * image, and the current user's id. SubmitComppOff posts the request and drives the result popup
 * through the Popup and Save properties. Every failure goes through ShowSaveError, so error popups
 * look the same whichever way the request failed.
 */
using Plugin.SecureStorage;
using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels.CompOffVM
{
    public class TimeSheetCompOffVM:BaseViewModel
    {
        public const string ScreenID_for_bg = "5";
        private ImageSource _userphoto;
        public ImageSource UserPhoto
        {
            get
            {
                return _userphoto;
            }
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged("UserPhoto");
                }
            }
        }
        private string _username;
        public string UserName
        {
            get
            {
                return _username;
            }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    this.OnPropertyChanged("UserName");
                }
            }
        }
        private string _projectID;
        public string ProjectID
        {
            get
            {
                return _projectID;
            }
            set
            {
                if (_projectID != value)
                {
                    _projectID = value;
                    this.OnPropertyChanged("ProjectID");
                }
            }
        }
        private string _userid;
        public string UserId
        {
            get
            {
                return _userid;
            }
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    this.OnPropertyChanged("UserId");
                }
            }
        }
        private ImageSource _background;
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
        private bool _imageoperations;
        public bool ImageOperationInProgress
        {
            get
            {
                return _imageoperations;
            }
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
        /// Holds the chosen date as day/month/year text, not as a DateTime.
        /// </summary>
        string from_Date;
        public string From_Date
        {
            get { return from_Date; }
            set
            {
                if (from_Date != value)
                {
                    from_Date = value;
                    OnPropertyChanged(nameof(From_Date));
                }
            }
        }
        bool _isSavePopup;
        public bool IsSavePopup
        {
            get { return _isSavePopup; }
            set
            {
                if (_isSavePopup != value)
                {
                    _isSavePopup = value;
                    OnPropertyChanged("IsSavePopup");
                }
            }
        }
        string _popupViewHeader;
        public string PopupViewHeader
        {
            get { return _popupViewHeader; }
            set
            {
                if (_popupViewHeader != value)
                {
                    _popupViewHeader = value;
                    OnPropertyChanged("PopupViewHeader");
                }
            }
        }
        private string _saveResponseMsg;
        public string SaveResponseMsg
        {
            get { return _saveResponseMsg; }
            set
            {
                if (_saveResponseMsg != value)
                {
                    _saveResponseMsg = value;
                    OnPropertyChanged("SaveResponseMsg");
                }
            }
        }
        bool _btnCancel;
        public bool BtnCancel
        {
            get { return _btnCancel; }
            set
            {
                if (_btnCancel != value)
                {
                    _btnCancel = value;
                    OnPropertyChanged("BtnCancel");
                }
            }
        }
        bool _isSaveSuccess;
        public bool IsSaveSuccess
        {
            get { return _isSaveSuccess; }
            set
            {
                if (_isSaveSuccess != value)
                {
                    _isSaveSuccess = value;
                    OnPropertyChanged("IsSaveSuccess");
                }
            }
        }
        bool _popupIndicator;
        public bool PopupIndicator
        {
            get { return _popupIndicator; }
            set
            {
                if (_popupIndicator != value)
                {
                    _popupIndicator = value;
                    OnPropertyChanged("PopupIndicator");
                }

            }
        }
        bool _popupImage;
        public bool PopupImage
        {
            get { return _popupImage; }
            set
            {
                if (_popupImage != value)
                {
                    _popupImage = value;
                    OnPropertyChanged("PopupImage");
                }

            }
        }
        string _popupImageSource;
        public string PopupImageSource
        {
            get { return _popupImageSource; }
            set
            {
                if (_popupImageSource != value)
                {
                    _popupImageSource = value;
                    OnPropertyChanged("PopupImageSource");
                }

            }
        }
        /// <summary>
        /// Together with MaxDate, holds the date range set in the constructor; neither value
        /// changes in this class.
        /// </summary>
        private DateTime _minimumDate;
        public DateTime MinimumDate
        {
            get
            {
                return _minimumDate;
            }
            set
            {
                if (_minimumDate != value)
                {
                    _minimumDate = value;
                    OnPropertyChanged("MinimumDate");
                }
            }
        }
        private DateTime _maxDate;
        public DateTime MaxDate
        {
            get
            {
                return _maxDate;
            }
            set
            {
                if (_maxDate != value)
                {
                    _maxDate = value;
                    OnPropertyChanged("MaxDate");
                }
            }
        }
        /// <summary>
        /// Backing fields are set directly, so no change events fire for them; a binding made later
        /// reads the current values. UserId goes through its property and does raise one.
        /// </summary>
        public TimeSheetCompOffVM()
        {
            // The quoted slashes are literal, so the separator is always '/' even in a culture
            // whose date separator is '.' or '-'. Day 7 of month 5 gives "07/05/" followed by the
            // year.
            from_Date = DateTime.Now.ToString(@"dd'/'MM'/'yyyy");
            _popupViewHeader = "Warning!";
            _popupImageSource = "ic_action_sucess.png";
            // Date-only bounds, so the range allows today and the three days before it, four days
            // in all, whatever the current time; on the 10th it spans the 7th to the 10th.
            _minimumDate = DateTime.Now.Date.AddDays(-3);
            _maxDate = DateTime.Now.Date;
            // Read once here; a later change to User.Id isn't picked up.
            UserId = User.Id;
        }
        /// <summary>
        /// Posts the request and fills the result popup. A null response or a response with no body
        /// shows the HTTP service's message as an error.
        /// </summary>
        public async Task SubmitComppOff(EmpCompOffRequestDetails compOffRequest)
        {
            try
            {
                var url = Config.PostCompoffReg;
                // Starts empty; when no body comes back, its text becomes the error message.
                StringBuilder headerInfo = new StringBuilder();
                EmpCompoffRequestResponse response = await ServiceProvider.GetHttpService().PostAsync<EmpCompoffRequestResponse>
                       (System.Net.Http.HttpMethod.Post, Common.Serialise(compOffRequest), url, headerInfo);
                if (response != null && response.empCompOffResponse != null)
                {
                    // Cleared before the status is read; ShowSaveError clears it again on the
                    // other paths.
                    PopupIndicator = false;
                    // The status check ignores case; a null status throws into the catch, which
                    // logs and shows the error popup.
                    if (response.empCompOffResponse.status.ToLower() == "success")
                    {
                        // Success uses the approved image and sets IsSaveSuccess, which the error
                        // path sets false, so the popup can tell the two outcomes apart.
                        PopupViewHeader = "Success";
                        PopupImageSource = "approvedImg.png";
                        PopupImage = true;
                        SaveResponseMsg = response.empCompOffResponse.message;
                        BtnCancel = true;
                        IsSaveSuccess = true;
                    }
                    else
                    {
                        ShowSaveError(response.empCompOffResponse.message);
                    }

                }
                else
                {
                    ShowSaveError(headerInfo.ToString());
                }
            }
            
                catch (Exception ex)
            {
                Config.WriteLogInfo("CompoffReqPage", ex.Message, "", "",
                "CompoffReqPage_Submit", "");
                // The raw exception text is what the user sees in the popup.
                ShowSaveError(ex.Message);
            }
        }

        /// <summary>
        /// Shows a refused or failed request in the result popup, with its message and the Close
        /// button that keeps the form open.
        /// </summary>
        void ShowSaveError(string message)
        {
            // Cleared here as well because the no-body and exception paths never reach the clear
            // in SubmitComppOff.
            PopupIndicator = false;
            PopupViewHeader = "Error";
            PopupImageSource = "rejectedImg.png";
            PopupImage = true;
            SaveResponseMsg = message;
            BtnCancel = true;
            // Reset so that a failure after an earlier success isn't shown as a success.
            IsSaveSuccess = false;
        }
    }
}
