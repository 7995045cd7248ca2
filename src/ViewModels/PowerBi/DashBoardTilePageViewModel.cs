/*
 * Loads the tiles of one Power BI dashboard and passes the tile the user picks to whatever
 * subscribes to the "LoadDashboardTile" message. The constructor only stores the dashboard id and
 * resolves the local index.html path. GetTiles must then be awaited to fetch a token, load and
 * sort the tiles, and fill TileCollection. SearchCommand shows that collection in a popup, and
 * assigning SelectedTile publishes the chosen tile.
 */
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using Xamarin.Forms;
using JalveTo.Services;

namespace JalveTo.ViewModels.PowerBi
{
    public class DashBoardTilePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once by the constructor and used as the dashboard key when requesting tiles.
        /// </summary>
        public string DashboardId;
        /// <summary>
        /// Overwritten on every GetTiles call, so it holds the most recently acquired access token.
        /// </summary>
        public string PowerBiToken;
        /// <summary>
        /// Stays null until GetTiles gets at least one tile; after that it is ordered by Title.
        /// </summary>
        public List<Tile> TileCollection
        {
            get { return tileCollection; }
            set
            {
                tileCollection = value;
                OnPropertyChanged("TileCollection");
            }
        }
        private List<Tile> tileCollection;
        public string SelectedTileName
        {
            get
            {
                return selectedTileName;
            }
            set
            {
                selectedTileName = value;
                OnPropertyChanged("SelectedTileName");

            }
        }
        private string selectedTileName;

        public Tile SelectedTile
        {
            get { return selectedTile; }
            set
            {
                selectedTile = value;
                OnPropertyChanged("SelectedTile");
                // Runs after the change notification, so every assignment republishes the tile,
                // even the same one again; assigning null publishes nothing.
                BindData();
            }

        }
        private Tile selectedTile;
        public string BaseURL
        {
            get { return baseURl; }
            set
            {
                baseURl = value;
                OnPropertyChanged("BaseURL");
            }
        }
        private string baseURl;
        public Command SearchCommand
        {
            get
            {
                // A new Command is built on each read, and the popup gets whatever TileCollection
                // holds at tap time, which is null before GetTiles has found tiles.
                return new Command(async () =>
                {
                    TilePopUpPage reportPopUPPage = new TilePopUpPage(TileCollection);
                    await PopupNavigation.Instance.PushAsync(reportPopUPPage);
                });
            }
        }
        /// <summary>
        /// Does not load tiles; callers await GetTiles separately.
        /// </summary>
        public DashBoardTilePageViewModel(string dashboardId)
        {
            DashboardId = dashboardId;
            var appBaseUrl = DependencyService.Get<IScriptBaseURL>().GetBaseUrl();
            var baseUri = System.IO.Path.Combine(appBaseUrl, @"index.html");
            BaseURL = baseUri;
        }
        public void BindData()
        {
            if (SelectedTile == null)
            {
                return;
            }
            // The tile itself is the sender, so only subscribers registered for the Tile type with
            // this message name receive it.
            MessagingCenter.Send(SelectedTile, "LoadDashboardTile");
        }
        public async Task GetTiles()
        {
            try
            {
                IsBusy = true;

                #region GetPowerBiToken
                PowerBiToken = await AuthCaller.GetAccessTokenByAuth(Config.PowerBiResourceURL);
                // The raw token is wrapped as a Bearer credential for the PowerBIClient.
                var tokenCredentials = new TokenCredentials(PowerBiToken, "Bearer");
                #endregion 

                #region Get Dashboards Metadata
                HttpOperationResponse<ODataResponseListTile> res = await new PowerBIClient(tokenCredentials).
                    Dashboards.GetTilesWithHttpMessagesAsync(DashboardId);
                // A null Value makes the count comparison false, so a null list and an empty list
                // both lead to the alert.
                if (res.Body != null && res.Body.Value?.Count > 0)
                {
                    TileCollection = res.Body?.Value?.OrderBy(x => x.Title)?.ToList();
                    // FirstOrDefault cannot return null here because the count check above
                    // guarantees at least one tile.
                    SelectedTileName = TileCollection.FirstOrDefault().Title;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert !", "No Data to show", "Cancel");
                }
                // Reached only after any alert is dismissed, because DisplayAlert is awaited, so
                // IsBusy stays true while the alert is open.
                IsBusy = false;
                #endregion
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Config.WriteLogInfo("GetTiles", ex.Message, "", "", "DashBoardTilePageViewModel", "");
                // Failures with an inner exception are told apart by the inner message; others are
                // told apart by the outer message, where an Unauthorized status is reported as a
                // missing license.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message.Contains("Error: TrustFailure (A call to SSPI failed, see inner exception."))
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Error: TrustFailure (A call to SSPI failed, see inner exception.). Please try again.", "cancel");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", ex.Message + ". Plesase try again.", "cancel");
                    }
                }
                else
                {
                    if (ex.Message.Contains("Operation returned an invalid status code 'Unauthorized"))
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Authorization Error.This account doesn't have power bi licenses", "cancel");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", ex.Message + ". Plesase try again.", "cancel");
                    }
                }
            }

        }

    }
}
