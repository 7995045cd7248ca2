/*
 * Drives the candidate onboarding-experience screen: it copies the signed-in user's photo, name
 * and id, then uses the profile hire date and a server lookup to decide whether to show the
 * seven-question form or a message. IsMainGrid and IsMessage are set as opposite pairs on every
 * branch of that check, so once it ends either the form or the message is visible.
 * OnBoardFeedbackSubmit turns the seven Question answers into one record each and posts them as a
 * single list. GetBackgroundImage and SetImages resolve the screen background through the shared
 * image task, first from a local file and then from a versioned fetch.
 */
using Plugin.SecureStorage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    public class CandidateOnboardingExperienceViewModel : BaseViewModel
    {
        /// <summary>
        /// Screen id used both as the key for image lookups and as the secure-storage key that
        /// holds the stored image version for this screen.
        /// </summary>
        public const string ScreenID_for_bg = "9";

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
        /// The default text is what the message view shows when the server reports an existing
        /// submission; the other message paths overwrite it before showing it.
        /// </summary>
        string _message = "You have already submitted form";

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// Starts true, but the constructor sets it false at once, so the form stays hidden until
        /// the eligibility check decides.
        /// </summary>
        bool _isMainGrid = true;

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
                    OnPropertyChanged(nameof(IsMainGrid));
                }
            }
        }
        private bool _isMessage;

        public bool IsMessage
        {
            get
            {
                return _isMessage;
            }
            set
            {
                if (_isMessage != value)
                {
                    _isMessage = value;
                    OnPropertyChanged(nameof(IsMessage));
                }
            }
        }

        ImageSource _userphoto;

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

        string _username;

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

        string _question1;

        public string Question1
        {
            get { return _question1; }
            set
            {
                if (_question1 != value)
                {
                    _question1 = value;
                    OnPropertyChanged(nameof(Question1));
                }
            }
        }

        string _question2;

        public string Question2
        {
            get { return _question2; }
            set
            {
                if (_question2 != value)
                {
                    _question2 = value;
                    OnPropertyChanged(nameof(Question2));
                }
            }
        }
        
        string _question3;

        public string Question3
        {
            get { return _question3; }
            set
            {
                if (_question3 != value)
                {
                    _question3 = value;
                    OnPropertyChanged(nameof(Question3));
                }
            }
        }
        
        string _question4;

        public string Question4
        {
            get { return _question4; }
            set
            {
                if (_question4 != value)
                {
                    _question4 = value;
                    OnPropertyChanged(nameof(Question4));
                }
            }
        }
        
        string _question5;

        public string Question5
        {
            get { return _question5; }
            set
            {
                if (_question5 != value)
                {
                    _question5 = value;
                    OnPropertyChanged(nameof(Question5));
                }
            }
        }
        
        string _question6;

        public string Question6
        {
            get { return _question6; }
            set
            {
                if (_question6 != value)
                {
                    _question6 = value;
                    OnPropertyChanged(nameof(Question6));
                }
            }
        }
        
        string _question7;

        public string Question7
        {
            get { return _question7; }
            set
            {
                if (_question7 != value)
                {
                    _question7 = value;
                    OnPropertyChanged(nameof(Question7));
                }
            }
        }

        string _emplyeeId;

        public string EmployeeId
        {
            get { return _emplyeeId; }
            set
            {
                if (_emplyeeId != value)
                {
                    _emplyeeId = value;
                    OnPropertyChanged(nameof(EmployeeId));
                }
            }
        }


        /// <summary>
        /// Tracks only the download spinner raised by GetBackgroundImage, kept apart from the base
        /// OperationInProgress flag.
        /// </summary>
        bool _imageoperations;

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
                    OnPropertyChanged(nameof(ImageOperationInProgress));
                }
            }
        }
        
        string _errormessage;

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
        /// Rebuilt on each submit; after a submit it holds the list that was last posted.
        /// </summary>
        List<OnBoardFeedBack> objOnboardFeedback;
        /// <summary>
        /// AssignDataToProperties is async void, so the constructor can return before the server
        /// check finishes, and IsNetworkReachable may run while that check is still pending.
        /// </summary>
        public CandidateOnboardingExperienceViewModel()
        {
            IsMainGrid = false;
            AssignDataToProperties();
            IsNetworkReachable();
        }
        /// <summary>
        /// Eligible only when the hire date is not before Config.EffectiveDate and at least
        /// Config.Enable_onboard_days days have passed since it. For example, with a value of 30, a
        /// hire date 20 days ago gives a date 10 days ahead of today, so false; a hire date 45 days
        /// ago gives a date 15 days back, so true. The second test compares dates only, while the
        /// first compares full DateTime values including the time of day.
        /// </summary>
        private bool IsValidToShowForms(DateTime EmployeejoingDate)
        {
            var date = EmployeejoingDate.AddDays(Config.Enable_onboard_days);

            if (EmployeejoingDate < Config.EffectiveDate || date.Date > DateTime.Now.Date)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the view: an unreadable or ineligible hire date shows a fixed message, and an
        /// eligible user is checked against the server. OperationInProgress is cleared after every
        /// branch, which also ends the busy state that GetOnboardRecords raises.
        /// </summary>
        private async void AssignDataToProperties()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            EmployeeId = User.Id;

            // An empty or unparseable hire date cannot be checked for eligibility, so the user is
            // sent to the contact address instead.
            DateTime hiredDate;
            if (!string.IsNullOrEmpty(EmpProfile.MyProfile.hiredDate) && DateTime.TryParse(EmpProfile.MyProfile.hiredDate, out hiredDate))
            {
                // DateTime.TryParse uses the current culture.
                if (IsValidToShowForms(hiredDate))
                {

                    // A successful lookup means feedback already exists, so the default Message is
                    // shown; a false result, including one from an exception caught inside the
                    // lookup, shows the form instead.
                    if (await GetOnboardRecords())
                    {
                        IsMessage = true;
                        IsMainGrid = false;
                    }
                    else
                    {
                        
                        IsMessage = false;
                        IsMainGrid = true;
                    }

                }
                else
                {
                    // Reached both when the hire date is before the effective date and when it is
                    // too recent; the two cases show the same message.
                    Message = "You don't have any forms";
                    IsMessage = true;
                    IsMainGrid = false;
                }
            }
            else
            {
                Message = "Hire Date Exception. " + Config.sContactEmail;
                IsMessage = true;
                IsMainGrid = false;
            }
            OperationInProgress = false;

        }

        /// <summary>
        /// Shows a cached background file at once, but only if no background is set yet, then runs
        /// the consistency check and replaces it with whatever path GetBackgroundImage returns.
        /// Exceptions are caught here so a failed image load does not escape this async void
        /// method.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                var localImage = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(localImage) && Background == null)
                {
                    Background = ImageSource.FromFile(localImage);
                }

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                // An empty path leaves the cached image, if any, in place.
                var path = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(path))
                {
                    Background = ImageSource.FromFile(path);
                }

            }
            catch (Exception)
            {
                //Loading Background Image failed due to some reason. Developer need to analyse the logs.
            }
        }

        /// <summary>
        /// Sets the base NoInternet flag from the platform IDeviceState service; it is called from
        /// the constructor.
        /// </summary>
        private void IsNetworkReachable()
        {
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }

        /// <summary>
        /// Asks the server for this employee's onboarding feedback and returns true only when a
        /// response arrives with successflag set. A null response, a false flag or any exception
        /// all return false. It raises OperationInProgress but leaves clearing it to the caller.
        /// </summary>
        public async Task<bool> GetOnboardRecords()
        {
            try
            {
                string methodname = Config.GetOnboardingFeedback;
                // The id comes from Config.UserId here, while the submitted records use the
                // EmployeeId property copied from User.Id.
                var requestparameter = "?employeeId=" + Config.UserId;

                // Collects error text from the HTTP service; it is not read in this method.
                StringBuilder message = new StringBuilder();
                OperationInProgress = true;
                ResponseData response = await ServiceProvider.GetHttpService().GetAsync<ResponseData>(requestparameter, methodname, message);

                if (response != null && response.successflag)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Sends all seven answers as one list under question set C-OE-1, numbered 1 to 7 in
        /// question order. Answers are sent as they are, null included, with no check in this
        /// method. On success it switches to the message view with a confirmation; on failure it
        /// sets a retry message but leaves IsMainGrid and IsMessage unchanged, so the form stays
        /// visible.
        /// </summary>
        public async Task<bool> OnBoardFeedbackSubmit()
        {
            OperationInProgress = true;



            // A new list on each call, so a repeated submit never carries records from an earlier
            // attempt.
            objOnboardFeedback = new List<OnBoardFeedBack>();
            // Each record reads DateTime.Now separately, so created and modified times can differ
            // slightly across records and between the two fields.
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 1,
                selected_ans_desc = Question1,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 2,
                selected_ans_desc = Question2,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 3,
                selected_ans_desc = Question3,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 4,
                selected_ans_desc = Question4,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 5,
                selected_ans_desc = Question5,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 6,
                selected_ans_desc = Question6,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            objOnboardFeedback.Add(new OnBoardFeedBack
            {
                employee_ID = EmployeeId,
                employee_name = UserName,
                quest_set_ID = "C-OE-1",
                quest_no = 7,
                selected_ans_desc = Question7,
                created_date = DateTime.Now,
                created_by = EmployeeId,
                modified_date = DateTime.Now,
                modified_by = EmployeeId
            });
            StringBuilder message = new StringBuilder();
            // The whole list is serialised with Common.Serialise and posted to
            // Config.SendOnboardingFeedback in one request.
            ResponseData response = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(HttpMethod.Post, Common.Serialise(objOnboardFeedback), Config.SendOnboardingFeedback, message);
            OperationInProgress = false;

            // The exact type check rejects any subclass of ResponseData, so only a plain
            // ResponseData with successflag set counts as success.
            if (response != null && response.GetType() == typeof(ResponseData) && response.successflag)
            {

                IsMessage = true;
                IsMainGrid = false;
                Message = "Your Form is successfully submitted";
                return true;
            }
            else
            {
                Message = "Sorry please try again later!";
                return false;
            }
            
        }

        /// <summary>
        /// Reads the image version stored under the screen id in secure storage, treating a missing
        /// key as empty, and passes it to GetImageTask.GetImage with the app id, version and scale
        /// from Config. The image spinner is raised only when no version is stored, and the running
        /// flag makes sure only a call that raised it lowers it, on both the normal and the
        /// exception path. On any exception it returns the result of App.BgAppReport() in place of
        /// a path.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            bool running = false;
            try
            {
                string storedversionnumber = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // A stored empty value counts the same as a missing key.
                if (storedversionnumber == string.Empty)
                {

                    ImageOperationInProgress = true;
                    running = true;
                }
                var imagepath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storedversionnumber, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }

                return imagepath;
            }

            catch (Exception)
            {
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return App.BgAppReport();
            }
        }

    }
}
