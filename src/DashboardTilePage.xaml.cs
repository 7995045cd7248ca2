/*
 * Shows a dashboard's tiles in a web view. The page builds a view model from the dashboard id. On
 * its first appearance with a network, it loads the tiles and embeds the first one by running a
 * script in the web view. Any other tile is embedded when a Tile is sent with the
 * "LoadDashboardTile" message. Failures are logged, and embedding failures also raise an alert.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Services;
using JalveTo.Models;
using JalveTo.ViewModels.PowerBi;
using Microsoft.PowerBI.Api.V2.Models;
using JalveTo.Views.PowerBi;
using Newtonsoft.Json;

namespace JalveTo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardTilePage : global::Xamarin.Forms.ContentPage {
        DashBoardTilePageViewModel viewModel;
        /// <summary>
        /// Set only after a load with network succeeds, so an offline or failed appearance retries
        /// on the next one.
        /// </summary>
        bool IsPageAppearied = false;
        public DashboardTilePage(string id, string title) {
            InitializeComponent();
            // Change the back button text of the next page to be No title
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext =viewModel= new DashBoardTilePageViewModel(id);
            GeneralTitle.Title = title;
            MessagingCenter.Subscribe<Tile>(this, "LoadDashboardTile", (sender) =>
            {
                viewModel.SelectedTileName = sender.Title;
                EmbedTile(sender, viewModel.PowerBiToken, viewModel.DashboardId);
            });
        }
        static string ToScriptString(object value)
        {
            // Wraps the value as a double-quoted, escaped script literal, so tokens and ids cannot
            // break the call; null becomes "". Example: ab"c gives "ab\"c".
            return JsonConvert.ToString(value?.ToString() ?? "", '"', StringEscapeHandling.EscapeNonAscii);
        }
        /// <summary>
        /// Callers don't await this, so every error must be caught here.
        /// </summary>
        async void EmbedTile(Tile tile,string token, string dashbordID)
        {
            try
            {
           // Arguments go in the order token, tile id, dashboard id.
           await tileWebView?.EvaluateJavaScriptAsync("embedTile(" + ToScriptString(token) + "," + ToScriptString(tile.Id) + "," + ToScriptString(dashbordID) + ")");
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo("EmbedTile", ex.Message, "","","DashboardTilePage", "");
                await DisplayAlert("Alert", "Error occured while embeding the report.Please try again", "cancel");
            }
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (!IsPageAppearied)
                {
                    var isNetworkReachable = DependencyService.Get<IDeviceState>().isNetworkReachable(false);
                    if (!isNetworkReachable)
                    {
                        lblNoInternet.IsVisible = true;
                        MainView.IsVisible = false;
                    }
                    else
                    {
                        await viewModel.GetTiles();
                        // Nothing is embedded when the dashboard has no tiles.
                        if(viewModel.TileCollection.Count()>0)
                        {
                            EmbedTile(viewModel.TileCollection.FirstOrDefault(), viewModel.PowerBiToken, viewModel.DashboardId);
                        }
                        IsPageAppearied = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("OnAppearing", ex.Message, "", "", "DashboardTilePage", "");

            }
        }
    }
}
