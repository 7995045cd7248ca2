/*
 * Partial page class that builds its layout, fills its text, exposes the shared menu list and
 * pulses the profile image. getMenuItems asks App to load menus, logs any failure and returns
 * App.GetMenuItems. The hardware back button is swallowed while the page is shown.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalveTo.CustomController;
using JalveTo.Helper;
using JalveTo.Helper.Utils;
using JalveTo.Infrastructure;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Views.Dashboard;
using Xamarin.Forms;
using static JalveTo.Helper.GenericFunctions;

namespace JalveTo
{
    public partial class HomePageTiles : ContentPage
    {
        public HomePageTiles()
        {
            InitializeComponent();
            displayText();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async Task<List<ExternalMenus>> getMenuItems()
        {
            try
            {
               App.GetMenus();
            }
            catch (Exception ex)
            {
                Models.Config.WriteLogInfo("AppListPage", ex.Message, "", "", "GetMenus", "");
            }

            // Falls back to an empty list, so callers get a list even when GetMenus threw or set
            // nothing.
            App.GetMenuItems = App.GetMenuItems ?? new List<ExternalMenus>();

            return App.GetMenuItems;
        }

        public async Task animateLogoImage()
		{
            try
            {
                // The task completes once the animation is posted to the main thread, before it
                // plays: 1.5 s up to 1.3× scale, then 2 s back to 1.0.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await imgProfile.ScaleTo(1.3, 1500, Easing.CubicInOut);
                    await imgProfile.ScaleTo(1.0, 2000);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page stays open.
            return true;
        }
    }
}
