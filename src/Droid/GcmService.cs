/*
 * Receives GCM push messages, turns them into Android notifications, and registers the device with
 * the server once GCM assigns a registration id. OnMessage picks one payload by priority: the
 * ticket payload, then the NewsNoon payload, then a plain message, and otherwise a dump of all
 * extras. It hands that payload to createNotification or createNewsNoonNotification. Both builders
 * share the static notificationId counter and the channel id set by CreateChanelIfNeeded, which
 * OnMessage calls before building. OnRegistered resolves a device id, stores it in Config and
 * blocks until the server-side registration finishes.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Net;
using Android.Support.V4.App;
using Android.Util;
using Android.Widget;

using Gcm.Client;

using WindowsAzure.Messaging;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Intune.Mam.Client.App;

using Newtonsoft.Json;

using Xamarin.Forms;

using JalveTo.Models;
using JalveTo.Models.NewsAtNoon;
using JalveTo.ViewModels;
using JalveTo.Droid;
using JalveTo.Services.AppSettingServices;

[assembly: Xamarin.Forms.Dependency(typeof(GcmService))]
namespace JalveTo.Droid
{
    [Service]
    public class GcmService: GcmServiceBase
    {
        /// <summary>
        /// Kept statically so ManualUnRegister can pass the last assigned id to the hub without a
        /// service instance.
        /// </summary>
        public static string GCMRegistrationID { get; private set; }

        /// <summary>
        /// Serves as both notification id and pending-intent request code; each builder increments
        /// it after Notify, so consecutive notifications get 0, 1, 2 and none replaces another
        /// within a process.
        /// </summary>
        private static int notificationId = 0;

        private static NotificationHub Hub { get; set; }
        public GcmService() : base("YOUR_GCM_SENDER_ID")
        {
        }

        protected override async void OnMessage(Context context, Intent intent)
        {
            try
            {
                Log.Info("PushHandlerBroadcastReceiver-GCM", "GCM Message Received!");

                var notificationmsg = new StringBuilder();
                // Builds a key=value line for every extra; only the fallback branch shows it.
                if (intent != null && intent.Extras != null)
                {
                    foreach (var key in intent.Extras.KeySet())
                        notificationmsg.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
                }


                CreateChanelIfNeeded();





                // Only the first non-empty payload is used: if the extras carry both a ticket
                // payload and a message, only the ticket notification is shown.
                var NewTickets = intent?.Extras?.GetString(NotificationIntents.New_Tickets);
                var NewsNoon = intent?.Extras?.GetString(NotificationIntents.NewsNoon);
                var Message = intent?.Extras?.GetString(NotificationIntents.Message);


                var otherData = intent?.Extras?.KeySet();

                if (!string.IsNullOrEmpty(NewTickets))
                {
                    try
                    {
                        var notification = JsonConvert.DeserializeObject<NewTickets>(NewTickets);
                        // Evaluate is called before Message and Type are read; Type becomes the
                        // LoaderPage extra of the notification intent.
                        notification.Evaluate();


                        createNotification("New Tickets!", notification.Message,notification.Type);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else if (!string.IsNullOrEmpty(NewsNoon))
                {
                    try
                    {
                        // A JSON null deserializes to null and is skipped; malformed JSON throws
                        // into the inner catch, so no notification appears.
                        var newsNoon = JsonConvert.DeserializeObject<NanNotification>(NewsNoon);

                        if (newsNoon != null)
                        {
                            createNewsNoonNotification(newsNoon, "NEWSNOON");
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                }
                else if (!string.IsNullOrEmpty(Message))
                {
                    createNotification("Hi " + User.Name, Message);
                }
                else
                {
                    
                    // Fallback for unrecognised payloads: the title is fixed and the body lists
                    // every extra, one key per line.
                    createNotification("Unknown Message", notificationmsg.ToString());
                }


            }

            catch (Exception ex)
            {
                Log.Error("PushHandlerBroadcastReceiver-GCM", "GCM Error! " + Newtonsoft.Json.JsonConvert.SerializeObject(ex));
                // Logs the error and reports it to crash tracking, so a failure is not hidden.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnRegistered(Context context, string gcmRegistrationId)
        {

            // Without a signed-in user id the server registration is skipped; the toast is posted
            // to the main looper so it is shown on the UI thread.
            if (string.IsNullOrEmpty(JalveTo.Models.Config.UserId))
            {
                new Handler(Looper.MainLooper).Post(() => Toast.MakeText(Application.Context, "Hii you have not been authenticated properly please close application and come back again", ToastLength.Short).Show());
                return;
            }


            var appSetting = DependencyService.Get<JalveTo.Services.AppSettingServices.IAppSettingService>().GetAppSetting();
            Log.Verbose("PushHandlerBroadcastReceiver-GCM", "GCM Registered: " + gcmRegistrationId);
            GCMRegistrationID = gcmRegistrationId;
            
            var messageAdminViewmodel = new MeassageAdminViewmodel();

            string deviceId = Android.OS.Build.Serial;

            // Build.Serial can be blank, "unknown" or "0"; in those cases the Android ID from
            // secure settings is used, and if that read throws, the serial value is kept.
            if (string.IsNullOrWhiteSpace(deviceId) || deviceId == "unknown" || deviceId == "0")
            {



                try
                {
                    deviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                }
                catch (Exception e)
                {
                    Log.Warn("DeviceInfo", "Unable to get id: " + e.ToString());

                }
            }

            JalveTo.Models.Config.JalveToDeviceId = deviceId;
            // Defaults to false when no app setting is loaded, since appSetting?.AllowNotification
            // is then null.
            var notification = appSetting?.AllowNotification != null ? appSetting.AllowNotification : false;

            try
            {
                // GetAwaiter().GetResult() blocks this callback until the server call completes,
                // and any failure is reported to crash tracking instead of escaping.
                messageAdminViewmodel.PushRegisterServerSide(gcmRegistrationId, notification, JalveTo.Models.Config.UserId, "Android", deviceId, "").GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Does nothing while Hub is null; otherwise removes the native registration and then every
        /// registration for the stored GCMRegistrationID, logging any error.
        /// </summary>
        public static void ManualUnRegister()
        {
            if (Hub != null)
            {
                try
                {
                    Hub?.Unregister();
                    Hub?.UnregisterAll(GCMRegistrationID);
                }
                catch (Exception ex)
                {
                    Log.Error("PushHandlerBroadcastReceiver-GCM", ex.Message);
                }
            }

        }

        /// <summary>
        /// Static, so it acts as a once-per-process flag shared by all service instances and holds
        /// the channel id passed to every notification builder.
        /// </summary>
        static string _chanelId = null;
        private void CreateChanelIfNeeded()
        {
            if (_chanelId != null) return;

            // A fixed id is used, so every run reuses the same channel on Android 8 and later.
            _chanelId = "push_notifications";
            
            var chanelTitle = "Contoso";


            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            // Channels exist only from API 26, so older devices skip creation but still get the id
            // set above.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel notificationChannel = new NotificationChannel(_chanelId, chanelTitle, NotificationImportance.Default)
                {

                };

                notificationManager.CreateNotificationChannel(notificationChannel);
            }
        }


        /// <summary>
        /// Shows one notification whose tap opens MainActivity through a task stack built with
        /// MainActivity's parent stack, carrying type and notificationData as the LoaderPage and
        /// LoaderPageData extras.
        /// </summary>
        public void createNotification(string title, string desc,string type="", string notificationData=null)
        {
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            var uiIntent = new Intent(this, typeof(MainActivity));

            uiIntent.PutExtra("LoaderPage", type);
            uiIntent.PutExtra("LoaderPageData", notificationData);

            var stackbuilder = MAMTaskStackBuilder.CreateTaskStackBuilder(this);
            stackbuilder.AddParentStack((Java.Lang.Class.FromType(typeof(MainActivity))));
            stackbuilder.AddNextIntent(uiIntent);

            // Each notification uses its own request code and updates any matching pending
            // intent; OneShot allows each one to fire only once.
            var pendingIntent = MAMTaskStackBuilder.GetPendingIntent(
                stackbuilder, notificationId, (int)(PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent));

            var builder = new Android.Support.V4.App.NotificationCompat.Builder(this, _chanelId);

            // BigTextStyle lets the full description show when expanded, while SetContentText
            // gives the collapsed line.
            var style = new NotificationCompat.BigTextStyle();
            style.BigText(desc);

            var notification = builder.SetContentIntent(pendingIntent)
                .SetSmallIcon(Resource.Drawable.icon_about)
                .SetTicker(title)
                .SetContentTitle(title)
                .SetContentText(desc)
                .SetVibrate(new long[] { 1000, 500, 500, 500 })
                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                .SetStyle(style)
                .SetAutoCancel(true)
                .Build();




            notificationManager.Notify(notificationId, notification);
            notificationId++;
        }
        /// <summary>
        /// Like createNotification, but title and body come from the item and the whole item is
        /// serialized into LoaderPageData so the opened page receives it in full.
        /// </summary>
        public void createNewsNoonNotification(NanNotification item, string type = "")
        {

            var desc = item.Description;
            string notificationData =  JsonConvert.SerializeObject(item);

            var uiIntent = new Intent(this, typeof(MainActivity));
            // ClearTop is added here, unlike in createNotification, so activities above a running
            // MainActivity are cleared when it opens.
            uiIntent.AddFlags(ActivityFlags.ClearTop);

            uiIntent.PutExtra("LoaderPage", type);
            uiIntent.PutExtra("LoaderPageData", notificationData);

            var stackbuilder = MAMTaskStackBuilder.CreateTaskStackBuilder(this);
            stackbuilder.AddParentStack((Java.Lang.Class.FromType(typeof(MainActivity))));
            stackbuilder.AddNextIntent(uiIntent);

            var pendingIntent = MAMTaskStackBuilder.GetPendingIntent(
                stackbuilder, notificationId, (int)(PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent));

            var builder = new Android.Support.V4.App.NotificationCompat.Builder(this, _chanelId);

            var style = new NotificationCompat.BigTextStyle();
            style.BigText(desc);

            var notification = builder.SetContentIntent(pendingIntent)
                .SetSmallIcon(Resource.Drawable.icon_about)
                .SetTicker(item.Title)
                .SetContentTitle(item.Title)
                .SetContentText(desc)
                .SetVibrate(new long[] { 1000, 500, 500, 500 })
                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                .SetStyle(style)
                .SetAutoCancel(true)
                .Build();

            // Fetched from the application context rather than the service; the notification id
            // still comes from the shared counter.
            var notificationManager = (NotificationManager)base.Application.ApplicationContext.GetSystemService(Context.NotificationService);

            notificationManager.Notify(notificationId, notification);
            notificationId++;
        }
        protected override void OnUnRegistered(Context context, string registrationId)
        {   
            Log.Verbose("PushHandlerBroadcastReceiver-GCM", "GCM Unregistered: " + registrationId);
            createNotification("GCM Unregistered...", "The device has been unregistered!");
        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn("PushHandlerBroadcastReceiver-GCM", "Recoverable Error: " + errorId);

            // Only logs, then returns whatever the base implementation decides.
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
            // Only logs the error id; unlike OnMessage failures, it is not sent to crash tracking.
            Log.Error("PushHandlerBroadcastReceiver-GCM", "GCM Error: " + errorId);
        }
    }

}
