/*
 * View model for a page that lists people-finder results, exposing bindable counts, an error
 * message, a background image and the results collection, each raising a change notification only
 * when its value actually changes. The background is shown in two stages: a locally stored image
 * for screen "11" is applied first, then a fetched image replaces it. The fetch passes the version
 * saved in secure storage under the same screen ID and shows the busy flag only when no version is
 * saved.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.SecureStorage;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalveTo
{
	public class PeopleFinderResultsPageViewModel: BaseViewModel
	{
        private int _newrequests;
        private ImageSource _background;
        private int _pendingrequests;
        private string _errormessage;
        /// <summary>
        /// Used as the key for the local image lookup, the secure storage entry and the image
        /// fetch.
        /// </summary>
        public const string ScreenID_for_bg = "11";
        /// <summary>
        /// Starts as an empty collection, so bindings never see null before a list is assigned.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Models.PF.Details> _PeopleFinderResultsList = new System.Collections.ObjectModel.ObservableCollection<Models.PF.Details>();
    

        public PeopleFinderResultsPageViewModel()
        {
            
        }

        public string ErrorMessage
        {
            get => _errormessage;
            set
            {
                // Assigning the same value again raises no notification, which keeps bound views
                // from redrawing needlessly.
                if (_errormessage != value)
                {
                    _errormessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        public int NewRequests
        {
            get { return _newrequests; }
            set
            {
                if (_newrequests != value)
                {
                    _newrequests = value;
                    OnPropertyChanged("NewRequests");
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
        public int PendingRequests
        {
            get { return _pendingrequests; }
            set
            {
                if (_pendingrequests != value)
                {
                    _pendingrequests = value;
                    OnPropertyChanged("PendingRequests");
                }
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<Models.PF.Details> PeopleFinderResultsList
        {
            get { return _PeopleFinderResultsList; }
            set
            {
                if (_PeopleFinderResultsList != value)
                {
                    _PeopleFinderResultsList = value;
                    OnPropertyChanged("PeopleFinderResultsList");
                }
            }
        }

        public void refresh()
        {
            InitialiseViewModel();
        }
        public void InitialiseViewModel()
        {

        }
        async void SetImages()
        {
            try
            {                               
                string b = await Tasks.GetImageTask.GetImageLocal(ScreenID_for_bg,"Images");
                // The local image is applied only while no background is set yet, so it never
                // overwrites one already shown.
                if (!string.IsNullOrEmpty(b)&& Background== null)
                {
                    Background = ImageSource.FromFile(b);
                }

                // After the local check, any non-empty path returned by the fetch replaces the
                // current background.
                await Tasks.GetImageTask.CheckInconsistency(ScreenID_for_bg);
                string a = await GetBackgroundImage(ScreenID_for_bg);
                if (!string.IsNullOrEmpty(a))
                {
                    Background = ImageSource.FromFile(a);
                }
            }
            catch (Exception)
            {

            }
        }
        public async Task<string> GetBackgroundImage(string screenid)
        {
            try
            {
                bool running = false;
                // A missing key yields an empty string, which is then passed on as the image
                // version.
                string imversion = CrossSecureStorage.Current.HasKey(screenid) ? CrossSecureStorage.Current.GetValue(screenid, null) : "";
                // The busy indicator is raised only when no version is stored, which is the case
                // before any image has been downloaded.
                if (imversion == string.Empty)
                {
                    OperationInProgress = true;
                    running = true;
                }
                var imgsourc = await Tasks.GetImageTask.GetImage(Config.Appid, Config.Version, screenid, imversion, Config.Scale);
                if (running)
                {
                    OperationInProgress = false;
                }
                return imgsourc;
            }
            catch (Exception)
            {
                // On an exception the caller gets the result of App.BgAppReport() instead of a
                // fetched path.
                return App.BgAppReport();
            }
            finally{
                // Runs on every path, so the busy flag is cleared even after an exception or when
                // it was never set.
                OperationInProgress = false;
            }
        }
    }
}
