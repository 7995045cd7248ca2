using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of the home tiles (HomePageTiles), kept by App.HomePageVM: the user's modules from
    /// the server as tiles, a search over their names, and the version update and message alert
    /// the home screen shows.
    /// </summary>
    public class HomePageTilesVM : BaseViewModel
    {
        private List<MstApplication> homeTiles = new List<MstApplication>();
        private ObservableCollection<MstApplication> getHomeTilesItems;
        private bool isTapEnabled = true;
        private string searchText;
        private bool isUpdateView;
        private string versionDescription;
        private string versionNumber;

        public HomePageTilesVM()
        {
            GetItems();
        }

        /// <summary>
        /// The tiles shown: every module of the user, or those whose name holds SearchText.
        /// </summary>
        public ObservableCollection<MstApplication> GetHomeTilesItems
        {
            get { return getHomeTilesItems; }
            set { getHomeTilesItems = value; OnPropertyChanged(nameof(GetHomeTilesItems)); }
        }

        public bool IsTapEnabled
        {
            get { return isTapEnabled; }
            set { isTapEnabled = value; OnPropertyChanged(nameof(IsTapEnabled)); }
        }

        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; OnPropertyChanged(nameof(SearchText)); }
        }

        public bool IsUpdateView
        {
            get { return isUpdateView; }
            set { isUpdateView = value; OnPropertyChanged(nameof(IsUpdateView)); }
        }

        public string VersionDescription
        {
            get { return versionDescription; }
            set { versionDescription = value; OnPropertyChanged(nameof(VersionDescription)); }
        }

        public string VersionNumber
        {
            get { return versionNumber; }
            set { versionNumber = value; OnPropertyChanged(nameof(VersionNumber)); }
        }

        /// <summary>
        /// Shows the tiles whose name holds the search text (any case); an empty text shows all.
        /// </summary>
        public ICommand PerformSearch => new Command(() =>
        {
            GetHomeTilesItems = new ObservableCollection<MstApplication>(string.IsNullOrWhiteSpace(SearchText)
                ? homeTiles
                : homeTiles.Where(x => (x.appName ?? x.applicationName ?? "").IndexOf(SearchText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
        });

        /// <summary>
        /// Loads the user's modules (with the pending approvals count) from the server. The count
        /// it shows is the stored one; the fetch of the counts it starts ends later, and the cache's
        /// update then sets the APPROVALS count from them.
        /// </summary>
        public async void GetItems()
        {
            try
            {
                OperationInProgress = true;
                DependencyService.Get<ITicketCountService>().OnCacheUpdated -= CountsUpdated;
                DependencyService.Get<ITicketCountService>().OnCacheUpdated += CountsUpdated;
                var modules = await GetModulesTask.GetAvaillableModulesWithCount(false);
                homeTiles = modules?.MstApplicationCollection?.MstApplication ?? new List<MstApplication>();
                RestValues();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("HomePageTilesVM", ex.Message, "", "", "GetItems", "");
            }
            finally
            {
                OperationInProgress = false;
            }
        }

        async void CountsUpdated()
        {
            await GetModulesTask.GetCountAlone(new ModuleApplication { MstApplicationCollection = new MstApplicationCollection { MstApplication = homeTiles } }, true);
            PerformSearch.Execute(null);
        }

        /// <summary>
        /// Back on the home screen: every tile is shown again, as loaded.
        /// </summary>
        public void RestValues()
        {
            GetHomeTilesItems = new ObservableCollection<MstApplication>(homeTiles);
        }

        public async Task<AppVersionInfo> GetAppVersionInfo()
        {
            var result = await ServiceProvider.GetHttpService().GetAsync<AppVersionInfo>("", Config.GetAppVersionUrl, new StringBuilder());
            return result ?? new AppVersionInfo();
        }

        public async Task<ShowAlertMessage> ShowMessageAlertInfo()
        {
            var result = await ServiceProvider.GetHttpService().GetAsync<ShowAlertMessage>("", Config.ShowAlertMessageUrl, new StringBuilder());
            return result ?? new ShowAlertMessage();
        }
    }
}
