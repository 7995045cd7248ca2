/*
 * Drives a satisfaction survey screen. The constructor copies the user's details, records network
 * reachability in NoInternet and starts GetUserStatusAsync to ask whether this employee has
 * already answered. The reply switches between the form view and the done view through IsFormView
 * and IsDoneView. Submitsurvey later posts the answers and puts the outcome in Message. Both
 * requests raise OperationInProgress while running, and exceptions go to Config.WriteLogInfo
 * rather than to the screen.
 */
using Plugin.SecureStorage;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Common = JalveTo.Tasks.Common;

namespace JalveTo.ViewModels
{
    public class SatisfactionSurveyVM : BaseViewModel
    {
        private ImageSource _background;
        private int _pendingrequests;
        private string _errormessage;
        /// <summary>
        /// Screen id for the background image; SetImages passes the same value as the literal "5".
        /// </summary>
        public const string ScreenID_for_bg = "5";
        private string _userid;
        private bool _IsDoneView;
        private bool _IsFormView;
        private ImageSource _userphoto;
        private string _message;
      
        private string _username;

        /// <summary>
        /// uid is only the id sent to the status request, while UserId is filled from User.Id.
        /// getStatusAsync is not awaited, so the view flags change some time after construction.
        /// </summary>
        public SatisfactionSurveyVM(string uid)
        {
       
            UserPhoto = JalveTo.Models.User.Image;
            UserName = JalveTo.Models.User.Name;
            UserId = JalveTo.Models.User.Id;
            Networkcheck();
            getStatusAsync(uid);
        }
        public async Task getStatusAsync(string uid)
        {
            await GetUserStatusAsync(uid);
        }
        /// <summary>
        /// Only the first branch below touches IsDoneView and Message; the failure branch sets only
        /// ErrorMessage and possibly NoInternet.
        /// </summary>
        public async Task GetUserStatusAsync(string uid)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetSurvey;
                string querystring = "";
                // For uid "42" the query becomes ?employeeId=42.
                querystring = querystring + "?employeeId=" + uid;
                StringBuilder message = new StringBuilder();
                var ob = await ServiceProvider.GetHttpService().GetAsync<ResponseData>(querystring, url,  message);

                if (ob != null && ob.GetType() == typeof(ResponseData))
                {
                    // A true successflag means a submission already exists, so the form is hidden
                    // and the done view shows the fixed message.
                    if (ob.successflag)
                    {
                        Message = "You have already submitted this survey";
                        IsFormView = false;
                        IsDoneView = true;
                    }
                    else
                    {
                        // IsDoneView keeps its earlier value here, which is false on a new
                        // instance.
                        IsFormView = true;
                    }
                    
                    
                }
                else {
                    // Only a null reply triggers a fresh reachability check; a reply of another
                    // type leaves NoInternet unchanged.
                    if (ob == null)
                    {
                        if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                        {
                            NoInternet = true;
                        }
                        else
                        {
                            NoInternet = false;
                        }
                    }
                    ErrorMessage = message.ToString();
                }
                
              
            }
            catch (Exception ex)
            {
                // Errors are logged under the tag "FormSubmissionStatus" and not shown; the view
                // flags keep whatever values they had before.
                Config.WriteLogInfo("Retail Survey",ex.Message, "", "", "FormSubmissionStatus", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        /// <summary>
        /// Sets NoInternet from the platform IDeviceState service obtained through
        /// DependencyService; GetUserStatusAsync repeats the same test after a null reply.
        /// </summary>
        private void Networkcheck()
        {
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }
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
                    OnPropertyChanged("UserId");
                }
            }
        }
        public bool IsDoneView
        {
            get
            {
                return _IsDoneView;
            }
            set
            {
                if (_IsDoneView != value)
                {
                    _IsDoneView = value;
                    OnPropertyChanged("IsDoneView");
                }
            }
        }
        public bool IsFormView
        {
            get
            {
                return _IsFormView;
            }
            set
            {
                if (_IsFormView != value)
                {
                    _IsFormView = value;
                    OnPropertyChanged("IsFormView");
                }
            }
        }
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
        public string ErrorMessage
        {
            get
            {
                return _errormessage;
            }
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public ImageSource Background
        {
            get
            {
                return _background;
            }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }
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
                    OnPropertyChanged("Message");
                }
            }
        }
        /// <summary>
        /// The answers object is serialised as it is and posted to Config.PostSurveyAnswers; the
        /// busy flag is reset after the try on every path.
        /// </summary>
        public async Task Submitsurvey(SatisfationSurvey SurveyAnswers)
        {
            try
            {
                OperationInProgress = true;
                string url = Config.PostSurveyAnswers;

                StringBuilder message = new StringBuilder();
                var ob = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(HttpMethod.Post, Common.Serialise(SurveyAnswers), url,  message, true, true);
                // Success requires a ResponseData whose successflag is true; a null reply, a reply
                // of another type or a false flag all show the retry text.
                if (ob != null && ob.GetType() == typeof(ResponseData) && ob.successflag)
                {
                    Message = "Your feedback has been submitted";
                }
                else
                {
                    Message = "Sorry! Please try again later";
                }
            }
            catch (Exception ex1)
            {
                // Message is left unchanged when an exception occurs; only the log receives the
                // error, tagged "FormSubmission".
                Config.WriteLogInfo("Retail Survey", ex1.Message,"","","FormSubmission", "");
            }
            OperationInProgress = false;
        }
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
                    OnPropertyChanged("UserName");
                }
            }
        }
        /// <summary>
        /// Uses the literal "5", equal to ScreenID_for_bg, for the local lookup, the cache check
        /// and the fetch. The local file is used only while Background is null, and a non-empty
        /// fetched path replaces it.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string imagepath = await GetImageTask.GetImageLocal("5", "Images");
                if (!string.IsNullOrEmpty(imagepath) && Background == null)
                {
                    Background = ImageSource.FromFile(imagepath);
                }
                await GetImageTask.CheckInconsistency("5");
                string imagepath2 = await GetBackgroundImage("5");
                if (!string.IsNullOrEmpty(imagepath2))
                {
                    Background = ImageSource.FromFile(imagepath2);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Returns the path produced by GetImageTask.GetImage, or App.BgAppReport()'s value if
        /// anything throws.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                //To prevent the effect of double-tap , incase cache is cleared this part checks if the main loader is already running and doesn't break it immediately
                string cachedimageid = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // An empty cached id means no image is stored for this screen yet, so the loader
                // stays up during the download.
                if (cachedimageid == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var base64img =  await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, cachedimageid, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return base64img;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                // Clears OperationInProgress on every exit. The status and submit requests use the
                // same flag, so an image load that finishes first also clears their busy state.
                OperationInProgress = false;
            }
        }
    }
}
