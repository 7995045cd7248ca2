/*
 * Backs a page where an employee submits a weekly status list. It exposes bindable user, message,
 * error and background-image properties, posts the status entries to a configured URL and reports
 * the outcome through Message. The constructor fills the user fields and records network
 * availability in NoInternet, so bound views can read them as soon as the view model exists.
 * Background images are looked up by a screen ID, with OperationInProgress shown while a first
 * download runs.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Auth;

using JalveTo.Models;
using JalveTo.Tasks;
using System.Xml.Serialization;
using JalveTo.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Services;

namespace JalveTo.ViewModels
{
    public class EmpWeekStatusViewModel : BaseViewModel
    {
        /// <summary>
        /// Key passed to the image helpers and also the secure-storage key under which a background
        /// image URL is looked up.
        /// </summary>
        public const string ScreenID_for_bg = "12";
        private ImageSource _background;

        private string _errormessage;
        private string _username;
        private string _userid;

        private ImageSource _userphoto;
        private string _message;


        /// <summary>
        /// Each setter raises PropertyChanged only when the new value differs. For ImageSource that
        /// is a reference comparison, so assigning a new source object for the same file still
        /// notifies the view.
        /// </summary>
        public ImageSource Background
        {
            get => _background;
            set
            {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged(nameof(Background));
                }
            }
        }

        public string ErrorMessage
        {
            get => _errormessage;
            set
            {
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        

        public string UserName
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(UserName));
                }
            }
        }

        public string UserId
        {
            get => _userid;
            set
            {
                if (_userid != value)
                {
                    _userid = value;
                    OnPropertyChanged(nameof(UserId));
                }
            }
        }


        public ImageSource UserPhoto
        {
            get => _userphoto;
            set
            {
                if (_userphoto != value)
                {
                    _userphoto = value;
                    OnPropertyChanged(nameof(UserPhoto));
                }
            }
        }

        public string Message
        {
            get => _message;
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
        /// Copies the user's photo, name and id into the bindable properties and runs the network
        /// check once; nothing here refreshes NoInternet later.
        /// </summary>
        public EmpWeekStatusViewModel()
        {
            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            Networkcheck();
        }

        void Networkcheck()
        {
            // NoInternet ends up true when the device service reports no reachable network, and
            // false otherwise.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {

                NoInternet = true;


                return;

            }
            NoInternet = false;
        }

        /// <summary>
        /// Serialises the whole list into one POST body. Success needs a non-null reply whose
        /// runtime type is exactly ResponseData, so a derived type fails the check, and whose
        /// successflag is set. Any other reply, including a thrown exception, shows the retry
        /// message.
        /// </summary>
        public async Task SubmitCandidateForm(List<EmpweeklyStatus> CandidateStatusInput)
        {
            try
            {

                OperationInProgress = true;
                string url = Config.GetCandidateWeeklyStatusUrl;
                StringBuilder responseData = new StringBuilder();
                ResponseData res = await ServiceProvider.GetHttpService().PostAsync<ResponseData>(
                    HttpMethod.Post,
                    Common.Serialise(CandidateStatusInput),
                    url,
                    responseData, true,true);


                if (res != null && (res.GetType() == typeof(ResponseData)) && res.successflag)
                {

                    Message = "Your Feedback Form is submitted";
                }
                else
                {
                    Message = "Sorry!  Please try later";

                }
            }
            catch (Exception ex)
            {
                // A thrown exception is logged and the retry message is shown.
                Config.WriteLogInfo("Survey Employye weekly Report", ex.Message, "", "", "SubmitCandidateForm", "");
                Message = "Sorry!  Please try later";
            }
            // Reached on both success and failure because the catch block does not rethrow, so the
            // busy flag is cleared after every attempt.
            OperationInProgress = false;
        }


        private async void SetImages()
        {
            try
            {
                string imgpath = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");
                if (!string.IsNullOrEmpty(imgpath) && Background == null)
                    Background = ImageSource.FromFile(imgpath);

                await GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string ImageData = await GetBackgroundImage(EmpWeekStatusViewModel.ScreenID_for_bg);
                if (!string.IsNullOrEmpty(ImageData))
                    Background = ImageSource.FromFile(ImageData);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the local path of the background image for screenid. It passes the stored URL,
        /// or an empty string, along with app id, version and scale to GetImageTask.GetImage. On
        /// any exception it returns the value from App.BgAppReport instead.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                // An empty string here means no image URL is stored for this screen yet, so the
                // busy indicator is shown only for that first download.
                string storedImageUrl = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";
                if (storedImageUrl == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                string imagepath = await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storedImageUrl, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return imagepath;
            }
            catch (Exception)
            {
                return App.BgAppReport();
            }
            finally
            {
                // Runs after both return paths, so OperationInProgress is false when the method
                // finishes, whether or not this call set it.
                OperationInProgress = false;
            }
        }
    }
}
