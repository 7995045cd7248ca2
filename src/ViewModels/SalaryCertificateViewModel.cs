/*
 * Drives the salary certificate screen. The constructor copies the signed-in user's photo, name
 * and id from User and starts SetImages to load the background for screen "12".
 * GetSalaryCertificate posts a request built by GetSalaryInput for Config.UserId and shows the
 * server's reply, or a retry text, in Message. The background load reports its progress through
 * ImageOperationInProgress, separately from OperationInProgress, which the certificate request
 * uses.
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
    public class SalaryCertificateViewModel : BaseViewModel
    {
        /// <summary>
        /// Key for this screen's cached image id in secure storage, and the screen id passed to the
        /// image service.
        /// </summary>
        public const string ScreenID_for_bg = "12";
        private ImageSource _userphoto;
        private string _username;
        private string _userid;
        private string _message;
        private string _flag;
        private ImageSource _background;
        private bool _imageoperations;
        /// <summary>
        /// This text is what ErrorMessage holds until something assigns a new value.
        /// </summary>
        string _errormessage = "Unable to generate salary certificate. Please try again later";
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
        public string Flag
        {
            get
            {
                return _flag;
            }
            set
            {
                if (_flag != value)
                {
                    _flag = value;
                    OnPropertyChanged("Flag");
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
        /// <summary>
        /// SetImages is not awaited, so the constructor returns before the background is set; the
        /// image appears later through the Background change notification.
        /// </summary>
        public SalaryCertificateViewModel()
        {
            UserPhoto = JalveTo.Models.User.Image;
            UserName = JalveTo.Models.User.Name;
            UserId = JalveTo.Models.User.Id;
             SetImages();
        }

        /// <summary>
        /// Never throws to its caller: every failure ends with Message set. OperationInProgress is
        /// reset after the try on every path, because the catch only assigns a string.
        /// </summary>
        public async Task GetSalaryCertificate()
        {
            try
            {
                OperationInProgress = true;
                string url = Config.GetSalaryCertificateUrl;

                StringBuilder message = new StringBuilder();
                // Any text the HTTP service collects into message is not shown by this method;
                // Message is taken from the response body instead.
                SalaryResponse result = await ServiceProvider.GetHttpService().PostAsync<SalaryResponse>(HttpMethod.Post, Common.Serialise(GetSalaryInput()), url, message);
                // Both outcomes show the server's message, so success and failure differ only in
                // the text the server sends. A null hrmsresponse throws and the catch shows a
                // retry message.
                if (result != null && result.GetType() == typeof(SalaryResponse))
                {
                    if (result.hrmsresponse.success == "true")
                    {
                        Message = result.hrmsresponse.message;
                    }
                    else
                    {
                        Message = result.hrmsresponse.message;
                    }
                   
                }
                else
                {
                    // Reached when the service returns null or an object of another type.
                    Message = "Please try again later !!";
                }

            }
            catch (Exception)
            {
                Message = "Please try again later !!";
            }
            OperationInProgress = false;
        }

        /// <summary>
        /// Reads the id from Config.UserId rather than from the UserId property, so the request
        /// follows the configured id whatever UserId currently shows.
        /// </summary>
        public SalaryInput GetSalaryInput() 
        {
            try
            {
                SalaryInput sl = new SalaryInput()
                {
                    salarycertificate = new salarycertificate()
                    {
                        empid = Config.UserId
                    }
                };
                return sl;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Shows the cached local file only if no background is set yet. It then checks the cache
        /// and replaces the image when a non-empty path comes back. All errors are swallowed.
        /// </summary>
        private async void SetImages()
        {
            try
            {
                string imagepath = await GetImageTask.GetImageLocal(SalaryCertificateViewModel.ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(imagepath) && Background == null)
                {
                    Background = ImageSource.FromFile(imagepath);
                }
                await GetImageTask.CheckInconsistency(SalaryCertificateViewModel.ScreenID_for_bg);
                string imagepath2 = await GetBackgroundImage(SalaryCertificateViewModel.ScreenID_for_bg);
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
        /// Follows the same flow as the other screens, but the loader flag is
        /// ImageOperationInProgress, which the try and catch paths reset only when this call raised
        /// it.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            bool running = false;
            try
            {
                //To prevent the effect of double-tap , incase cache is cleared this part checks if the main loader is already running and doesn't break it immediately
                string cachedimageid = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                // An empty cached id means nothing is stored for this screen, so a full download
                // is expected and the image loader is shown.
                if (cachedimageid == string.Empty)
                {
                    ImageOperationInProgress = true;
                    running = true;
                }
                var imagePath =  await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, cachedimageid, Config.Scale);
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return imagePath;
            }
            catch (Exception)
            {
                if (running)
                {
                    ImageOperationInProgress = false;
                }
                return App.BgAppReport();
            }
            finally
            {
                // Clears OperationInProgress, not ImageOperationInProgress, on every exit, so a
                // certificate request that is still running loses its busy flag when an image load
                // ends.
                OperationInProgress = false;
            }
        }
    }
}
