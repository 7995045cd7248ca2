/*
 * Drives a form that edits one MST_APPLICATION tile record at a time. The constructor starts
 * loading all tiles from Config.AddOrUpdateTileManagement into TileInformation without waiting for
 * the result. It also wires the cancel and add commands and records whether the network is
 * reachable. Selecting a tile through TileSelectedItem copies it into the form and switches to
 * update mode, with IsTileSaved false and the id locked; ClearValues switches back to entry mode.
 * Adding and updating both build a record from the fields, POST it to the same URL and show the
 * server's reply in an alert.
 */
using Plugin.SecureStorage;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.Tasks;
using JalveTo.Models;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    public class TileManagementViewModel : BaseViewModel
    {
        #region Fields

        private int _appId;
        private int _orderOfDisplay;
        private string _appName;
        private string _version;
        private string _groupIcon;
        private bool _isVisible;

        /// <summary>
        /// Becomes true when AssignValues loads a tile into the form, and false in the constructor
        /// and in ClearValues.
        /// </summary>
        private bool _isTileUpdated;

        private List<MST_APPLICATION> tileInformation;
        /// <summary>
        /// Backing field of TileItem; because the field is public, writing to it directly raises no
        /// property change.
        /// </summary>
        public MST_APPLICATION tileItem;
        private MST_APPLICATION tileSelectedItem;
        #endregion Fields

        #region Properties

        public int AppId
        {
            get { return _appId; }
            set
            {
                if (_appId != value)
                {
                    // Duplicate ids are only rejected while entering a new tile. When loading a
                    // selected tile, IsTileSaved is false so its own id is accepted.
                    // TileInformation is null until the async load finishes, so no duplicate can
                    // be found before then.
                    if (IsTileSaved)
                    {
                        var s = TileInformation != null && TileInformation.Exists(x => x.APPLICATION_ID == value);
                        if (s)
                        {
                            // The alert is not awaited, so the setter returns while the warning is
                            // still showing.
                            App.Current.MainPage.DisplayAlert("Warning!", value + " already exists", "OK");
                        }
                        else
                        {
                            _appId = value;
                        }
                    }
                    else
                    {
                        _appId = value;
                    }
                    
                    // A rejected duplicate keeps the old id but still raises the change, so the
                    // bound entry re-reads the property and shows the old id again.
                    OnPropertyChanged("AppId");
                }
            }
        }

        /// <summary>
        /// Starts true so an id can be typed for a new tile; AssignValues locks the field and
        /// ClearValues unlocks it.
        /// </summary>
        private bool _isEnableAppId = true;
        public bool IsEnableAppId
        {
            get { return _isEnableAppId; }
            set
            {
                if (_isEnableAppId != value)
                {
                    _isEnableAppId = value;
                    OnPropertyChanged("IsEnableAppId");
                }
            }
        }

        public int OrderOfDisplay
        {
            get { return _orderOfDisplay; }
            set
            {
                if (_orderOfDisplay != value)
                {
                    _orderOfDisplay = value;
                    OnPropertyChanged("OrderOfDisplay");
                }
            }
        }

        public string AppName
        {
            get { return _appName; }
            set
            {
                if (_appName != value)
                {
                    _appName = value;
                    OnPropertyChanged("AppName");
                }
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged("Version");
                }
            }
        }

        public string GroupIcon
        {
            get { return _groupIcon; }
            set
            {
                if (_groupIcon != value)
                {
                    _groupIcon = value;
                    OnPropertyChanged("GroupIcon");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public bool IsTileUpdated
        {
            get { return _isTileUpdated; }
            set
            {
                if (_isTileUpdated != value)
                {
                    _isTileUpdated = value;
                    OnPropertyChanged("IsTileUpdated");
                }
            }
        }

        /// <summary>
        /// True in entry mode; in that mode AppId checks each new id against TileInformation.
        /// </summary>
        private bool _isTileSaved = true;
        public bool IsTileSaved
        {
            get { return _isTileSaved; }
            set
            {
                if (_isTileSaved != value)
                {
                    _isTileSaved = value;
                    OnPropertyChanged("IsTileSaved");
                }
            }
        }

        #endregion Properties

        #region list and other properties

        /// <summary>
        /// The setter raises a change on every assignment, even when the same list is assigned.
        /// </summary>
        public List<MST_APPLICATION> TileInformation
        {
            get
            {
                return tileInformation;
            }

            set
            {
                tileInformation = value;
                OnPropertyChanged("TileInformation");
            }
        }

        public MST_APPLICATION TileItem
        {
            get
            {
                return tileItem;
            }

            set
            {
                tileItem = value;
                OnPropertyChanged("TileItem");
            }
        }

        public MST_APPLICATION TileSelectedItem
        {
            get
            {
                return tileSelectedItem;
            }

            set
            {
                tileSelectedItem = value;
                OnPropertyChanged("TileSelectedItem");
                // Selecting a tile copies its values into the edit fields. A null selection leaves
                // the fields as they are.
                if (tileSelectedItem != null)
                    AssignValues(tileSelectedItem);
            }
        }

        /// <summary>
        /// IsTileSaved is turned off before AppId is set, so the tile's own id is not flagged as a
        /// duplicate. STATUS "A" maps to visible, and any other value, including null, maps to
        /// hidden. The last two steps lock the id and mark the form as holding a loaded tile.
        /// </summary>
        private void AssignValues(MST_APPLICATION application)
        {
            IsTileSaved = false;
            AppId = application.APPLICATION_ID;
            AppName = application.APPLICATION_NAME;
            Version = application.APPLIATION_VERSION;
            IsVisible = application.STATUS == "A" ? true : false;
            GroupIcon = application.GROUP_ICON;
            OrderOfDisplay = application.ORDER_OF_DISPLAY;
            IsEnableAppId = false;
            IsTileUpdated = true;
        }

        #endregion list and other properties


        Command _cancelCommand;
        public Command CancelCommand
        {
            get
            {
                ClearValues();
                return _cancelCommand;
            }
        }

        Command _addCommand;
        public Command AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        /// <summary>
        /// Each read returns a new Command. Running it posts the form through UpdateData and shows
        /// the reply in an alert, even when the reply is an empty string. The busy flag is cleared
        /// before the alert, so the indicator stops while the message shows.
        /// </summary>
        public Command UpdateCommand
        {
            get
            {
                return new Command(async () =>
                {
                    OperationInProgress = true;

                    var s = await UpdateData();

                    OperationInProgress = false;
                    await Application.Current.MainPage.DisplayAlert("", s, "OK");
                });
            }
        }

        /// <summary>
        /// Builds a record from the form fields, mapping IsVisible to STATUS "A" and its absence to
        /// "I", and POSTs it serialised; UPDATED_DATE keeps its default value. Returns the server's
        /// string, or an empty string when the reply is null.
        /// </summary>
        private async Task<string> UpdateData()
        {
            string url = Config.AddOrUpdateTileManagement;
            StringBuilder sb = new StringBuilder();

            MST_APPLICATION MST_APPLICATION = new MST_APPLICATION();
            MST_APPLICATION.APPLIATION_VERSION = this.Version;
            MST_APPLICATION.APPLICATION_ID = this.AppId;
            MST_APPLICATION.APPLICATION_NAME = this.AppName;
            MST_APPLICATION.GROUP_ICON = this.GroupIcon;
            MST_APPLICATION.ORDER_OF_DISPLAY = this.OrderOfDisplay;

            if (IsVisible)
            {
                MST_APPLICATION.STATUS = "A";
            }
            else
            {
                MST_APPLICATION.STATUS = "I";
            }            

            var result = await ServiceProvider.GetHttpService().PostAsync<string>(System.Net.Http.HttpMethod.Post,
                Common.Serialise(MST_APPLICATION), url, sb, true, true);

            if (result != null)
                return result;

            return "";
        }

        /// <summary>
        /// Posts the form as a new tile, as UpdateCommand posts a changed one, and shows the server's
        /// message.
        /// </summary>
        private async void AddData()
        {
            OperationInProgress = true;
            var s = await UpdateData();
            OperationInProgress = false;
            await Application.Current.MainPage.DisplayAlert("", s, "OK");
        }

        #region Service request methods

        /// <summary>
        /// Resets the form to entry mode. Coming from update mode, AppId is cleared to 0 while
        /// IsTileSaved is still false, so 0 skips the duplicate check; IsTileSaved is turned back
        /// on afterwards.
        /// </summary>
        private void ClearValues()
        {
            AppId = 0;
            AppName = string.Empty;
            Version = string.Empty;
            IsVisible = false;
            GroupIcon = string.Empty;
            IsEnableAppId = true;
            IsTileSaved = true;
            IsTileUpdated = false;
        }
        #endregion Service request methods        

        /// <summary>
        /// GetTilesData starts the load without awaiting it, so TileInformation stays null until
        /// the GET finishes and AppId finds no duplicates before then.
        /// </summary>
        public TileManagementViewModel()
        {           
            IsTileUpdated = false;
            GetTilesData();            
            _cancelCommand = new Command(ClearValues);
            _addCommand = new Command(AddData);

            // Reachability is checked only here; nothing in this class updates NoInternet later.
            if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
            {
                this.NoInternet = true;
            }
            else
            {
                this.NoInternet = false;
            }
        }

        private void GetTilesData()
        {
            GetMSTApplicationInformation();
        }

        /// <summary>
        /// This function retrieves data for Tiling information
        /// </summary>
        /// <returns></returns>
        private async Task<List<MST_APPLICATION>> GetMSTApplicationInformation()
        {
            // GETs every tile from the same URL that is used for posting. A non-null list becomes
            // TileInformation and is returned; otherwise an empty list is returned and
            // TileInformation stays as it was.
            string url = Config.AddOrUpdateTileManagement;
            StringBuilder sb = new StringBuilder();

            string endpoint = "";

            var result = await ServiceProvider.GetHttpService().GetAsync<List<MST_APPLICATION>>(
                endpoint, url, sb, true, true, false, false);

            if (result != null)
                return TileInformation = result;

            return new List<MST_APPLICATION>();

        }
    }
}
