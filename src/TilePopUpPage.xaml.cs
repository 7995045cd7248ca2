/*
 * Lists the given tiles and, when one is tapped, broadcasts it under "LoadDashboardTile" before
 * closing the topmost popup.
 */
using System;
using System.Collections.Generic;
using Microsoft.PowerBI.Api.V2.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TilePopUpPage 
    {
        public TilePopUpPage(List<Tile> tile)
        {
            InitializeComponent();
            TileListView.ItemsSource = tile;
        }

        private async void TileListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Subscribers to "LoadDashboardTile" receive the tapped item; the cast gives null if
            // it is not a Tile.
            MessagingCenter.Send<Tile>(e.Item as Tile, "LoadDashboardTile");
           await PopupNavigation.PopAsync();

        }
    }
}
