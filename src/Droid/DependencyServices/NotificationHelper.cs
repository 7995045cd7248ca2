/*
 * Posts local notifications on Android 8.0 (API 26) and above through a single notification
 * channel. Tapping a notification opens MainActivity with the type passed in the "LoaderPage"
 * extra. The id of a badge notification is stored in secure storage under "BadgeNotificationId",
 * and ClearBadgeCount reads that value to cancel the notification. Below API 26, and on any
 * exception, CreateNotification returns -1 and ClearBadgeCount does nothing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Support.V4.Media;
using JalveTo.Droid.DependencyServices;
using JalveTo.Helper;
using Uri = Android.Net.Uri;
using Microsoft.Intune.Mam.Client.App;
using Xamarin.Forms;
using Plugin.SecureStorage;

[assembly: Dependency(typeof(NotificationHelper))]
namespace JalveTo.Droid.DependencyServices
{
    public class NotificationHelper : INotificationHelper
    {
        /// <summary>
        /// Per-instance counter that starts at 0. It supplies both the notification id and the
        /// pending-intent request code, and both notification kinds share it.
        /// </summary>
        int _notificationId;
        /// <summary>
        /// Id of the most recent badge notification. It is also written to secure storage.
        /// </summary>
        int _badgeNotificationId;
        /// <summary>
        /// Fetched lazily by CreateNotification or ClearBadgeCount, whichever runs first.
        /// </summary>
        NotificationManager _notificationManager;
        readonly string _notificationChannel;


        public NotificationHelper()
        {
            _notificationChannel = "com.oblelin.jalveto";
        }

        /// <summary>
        /// Returns the id used for the posted notification. For example, a first plain call returns
        /// 0 and leaves the counter at 1. If posting a badge notification throws, the counter has
        /// already advanced; a plain notification advances it only on success.
        /// </summary>
        public int CreateNotification(string title, string desc, string type = "", int badgeCount = 0)
        {
            // API 26 is the first level where notifications must belong to a channel.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
            {
                try
                {
                    _notificationManager = global::Android.App.Application.Context.GetSystemService(Context.NotificationService) as NotificationManager;
                    // Creating a channel whose id already exists leaves it in place, so repeating
                    // this on every call is harmless.
                    NotificationChannel notificationChannel = new NotificationChannel(_notificationChannel, "Notification channel", NotificationImportance.Default)
                    {
                        LockscreenVisibility = NotificationVisibility.Private
                    };
                    _notificationManager.CreateNotificationChannel(notificationChannel);

                    Intent mainIntent = new Intent(global::Android.App.Application.Context, typeof(MainActivity));
                    // The type string travels to MainActivity in the "LoaderPage" extra.
                    mainIntent.PutExtra("LoaderPage", type);

                    var stackBuilder = MAMTaskStackBuilder.CreateTaskStackBuilder(Android.App.Application.Context);
                    // The back stack is built from MainActivity's declared parents, followed by
                    // the intent itself.
                    stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
                    stackBuilder.AddNextIntent(mainIntent);
                    // Request code is the notification id with OneShot: each tap intent can fire only once.
                    var resultPendingIntent = MAMTaskStackBuilder.GetPendingIntent(stackBuilder, _notificationId, (int)(PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent));

                    NotificationCompat.Builder notificationCompatBuilder =
                        new NotificationCompat.Builder(global::Android.App.Application.Context, _notificationChannel);

                    NotificationCompat.BigTextStyle bigTextStyle = new NotificationCompat.BigTextStyle();
                    bigTextStyle.BigText(desc);

                    Notification notification = null;

                    // Any badgeCount above 0 takes the badge branch; 0 or a negative value posts a
                    // plain notification.
                    if (badgeCount > 0)
                    {
                        // Post-increment: with the counter at 3, the badge notification gets id 3
                        // and the counter moves to 4.
                        _badgeNotificationId = _notificationId++;
                        // SetNumber carries the count shown on the launcher badge. The vibration
                        // pattern waits 1000 ms, vibrates 500 ms, pauses 500 ms and vibrates 500
                        // ms.
                        notification = notificationCompatBuilder.SetContentIntent(resultPendingIntent)
                            .SetSmallIcon(Resource.Drawable.sp_cancel)
                            .SetTicker(title)
                            .SetContentTitle(title)
                            .SetContentText(desc)
                            .SetNumber(badgeCount)
                            .SetSmallIcon(Resource.Drawable.HRMSBell)
                            .SetBadgeIconType(NotificationCompat.BadgeIconSmall)
                            .SetVibrate(new long[] { 1000, 500, 500, 500 })
                            .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                            .SetStyle(bigTextStyle)
                            .SetAutoCancel(true)
                            .Build();

                        _notificationManager.Notify(_badgeNotificationId, notification);
                        // Persisting the id lets ClearBadgeCount find the notification later.
                        CrossSecureStorage.Current.SetValue("BadgeNotificationId", _badgeNotificationId.ToString());

                        return _badgeNotificationId;
                    }
                    else
                    {
                        notification = notificationCompatBuilder.SetContentIntent(resultPendingIntent)
                            .SetSmallIcon(Resource.Drawable.sp_cancel)
                            .SetTicker(title)
                            .SetContentTitle(title)
                            .SetContentText(desc)
                            .SetVibrate(new long[] { 1000, 500, 500, 500 })
                            .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                            .SetStyle(bigTextStyle)
                            .SetAutoCancel(true)
                            .Build();

                        _notificationManager.Notify(_notificationId, notification);


                        // Returns the current id and then increments the counter. For example,
                        // with the counter at 5 the call returns 5 and leaves 6.
                        return _notificationId++;
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return -1;
        }

        /// <summary>
        /// Cancels the notification stored under "BadgeNotificationId". A missing or non-numeric
        /// value is skipped. The stored id is kept after cancelling, so a repeat call cancels the
        /// same id again.
        /// </summary>
        public void ClearBadgeCount()
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 26)
                return;

            try
            {
                var notificationId = CrossSecureStorage.Current.GetValue("BadgeNotificationId", null);

                if (int.TryParse(notificationId, out int iNotificationId))
                {
                    _notificationManager = _notificationManager ?? (global::Android.App.Application.Context.GetSystemService(Context.NotificationService) as NotificationManager);
                    _notificationManager.Cancel(iNotificationId);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
