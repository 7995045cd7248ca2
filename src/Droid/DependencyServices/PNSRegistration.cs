/*
 * Registers the device for GCM push notifications. It checks the device and the manifest,
 * registers with a sender id, and then records the registered user through a view model. Failures
 * are shown to the user in an alert dialog and do not propagate.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Gcm.Client;
using System;
using JalveTo.Services;
using Xamarin.Forms;
using static Android.App.ActivityManager;
using JalveTo.ViewModels;
using Microsoft.Intune.Mam.Client.App;


namespace JalveTo.Droid.DependencyServices
{
    class PNSRegistration : IPNSRegistration
    {
        public void Register()
        {
            try
            {
                // The checks run first, so an exception from either one skips both the
                // registration and the user insert.
                GcmClient.CheckDevice(Android.App.Application.Context);
                GcmClient.CheckManifest(Android.App.Application.Context);
                GcmClient.Register(Android.App.Application.Context, new string[] { "YOUR_GCM_SENDER_ID" });                
                var viewmodel = new MeassageAdminViewmodel();
                // The user record is written only after Register returns without throwing.
                viewmodel.InsertRegUserToTable();
            }
            catch (Java.Net.MalformedURLException)
            {
                // A malformed URL gets a fixed message; every other exception shows its own
                // Message text.
                CreateAndShowDialog("There was an error creating the client. Verify the URL.", "Error");
            }
            catch (Exception e)
            {
                CreateAndShowDialog(e.Message, "Error");
            }
        }

        /// <summary>
        /// Builds the dialog on the Forms activity context.
        /// </summary>
        private void CreateAndShowDialog(String message, String title)
        {
            MAMAlertDialogBuilder builder = new MAMAlertDialogBuilder(Xamarin.Forms.Forms.Context);
            builder.SetMessage(message);
            builder.SetTitle(title);
            builder.Create().Show();
        }
    }
}
