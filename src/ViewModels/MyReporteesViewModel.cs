/*
 * Backs the reportees screen. At construction it copies the signed-in user's photo, name and id,
 * and records network reachability in NoInternet. GetSupervisorReportee then fetches the reportee
 * list for the current user on demand, returning the data only when the nested list is present and
 * null otherwise. The background-image helpers show a locally stored file first, then replace it
 * with the path returned by GetImageTask.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using JalveTo.Cache;
using JalveTo.Models;
using Xamarin.Forms;
using JalveTo.Models.EmpProfile;
using JalveTo.Services;
using JalveTo.Tasks;
using Plugin.SecureStorage;
using System.Text;

namespace JalveTo.ViewModels
{
    public class MyReporteesViewModel : BaseViewModel
    {

        #region screen id
        /// <summary>
        /// Screen id for this page's background. It is the key for the local image, the
        /// inconsistency check, the remote fetch and the secure-storage lookup.
        /// </summary>
        public const string ScreenID_for_bg = "12";
        #endregion
        #region properties

        private ImageSource _background;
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
        private string _errormessage;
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
                    OnPropertyChanged("UserName");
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
                    OnPropertyChanged("UserId");
                }
            }
        }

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


        #endregion


        #region Constructor
        /// <summary>
        /// Reachability is checked once, here. NoInternet is not refreshed later by the code shown.
        /// </summary>
        public MyReporteesViewModel() : base()
        {


            UserPhoto = User.Image;
            UserName = User.Name;
            UserId = User.Id;
            Networkcheck();


        }
        #endregion

        #region Network

        void Networkcheck()
        {
            var stateService = DependencyService.Get<IDeviceState>();
            if (!stateService.isNetworkReachable(false))
            {
                NoInternet = true;
            }
            else
            {
                NoInternet = false;
            }
        }

        #endregion

        #region Reportees
        /// <summary>
        /// InputValue is passed through unchanged as a query parameter. App.IsModuleServiceUp is
        /// set to true before the request and is not changed again here.
        /// </summary>
        public async Task<SupervisorReporteesData> GetSupervisorReportee(int InputValue)
        {
            OperationInProgress = true;
            App.IsModuleServiceUp = true;
            try
            {
                string uri = Config.GetReporteesListUrl;
                // The effective date goes into the query through ToString() with the current
                // culture.
                string param = "?SupervisorEmpID=" + Config.UserId + "&EfftDate=" + Config.EffectiveDate.Date.ToString() + "&InputValue=" + InputValue.ToString();

                var response = new StringBuilder();
                SupervisorReporteesData result = await ServiceProvider.GetHttpService().GetAsync<SupervisorReporteesData>(param, uri, response, true, true, false, false);

                // Requires both nested levels, SupervisorReporteesList and its SupervisorReportee,
                // to be non-null, so callers only need a single null check on the returned object.
                if (result != null && result.SupervisorReporteesList != null && result.GetType() == typeof(SupervisorReporteesData) && result.SupervisorReporteesList.SupervisorReportee != null)
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed and reported as null, the same result as a missing
                // list, so the caller cannot tell the two apart. The finally block still clears
                // the busy flag.
                return null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
        #endregion



        #region Background Image

        /// <summary>
        /// Shows the local background file only if none is set yet, runs the inconsistency check,
        /// and then replaces the background with the remote path when it is non-empty. Exceptions
        /// are ignored.
        /// </summary>
        private async void SetImages()
        {
            try
            {

                var bg = await GetImageTask.GetImageLocal(ScreenID_for_bg, "Images");

                if (!string.IsNullOrEmpty(bg))
                {
                    if (Background == null)
                    {
                        Background = ImageSource.FromFile(bg);

                    }
                }

                await GetImageTask.CheckInconsistency(screenid: ScreenID_for_bg);


                string backImageSource = await GetBackgroundImage(screenid: ScreenID_for_bg);

                if (!string.IsNullOrEmpty(backImageSource))
                {

                    Background = ImageSource.FromFile(backImageSource);
                }




            }

            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Unlike the profile screen's version, this one sets no loading flags. It returns
        /// GetImageTask's result, or App.BgAppReport() if anything throws, including a
        /// secure-storage read.
        /// </summary>
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                var storage = string.Empty;
                storage = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid) : "";


                return await GetImageTask.GetImage(Config.Appid, Config.Version, screenid, storage, Config.Scale);
            }

            catch (Exception)
            {
                return App.BgAppReport();
            }


        }
        #endregion

    }
}
