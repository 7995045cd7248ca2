/*
 * Reports network reachability and speed, and whether animations should be skipped.
 * isNetworkReachable reads the active network from the connectivity service and keeps the shared
 * App.IsNetOn and App.IsAlertToBeShown flags up to date. Is_slow goes through IsConnectedFast,
 * which pairs the active network type with the telephony subtype and classifies them in
 * IsConnectionFast. IsAnimationsDisabled looks only at the power-save mode.
 */
using Plugin.CurrentActivity;
using System;
using JalveTo.Droid.DependencyServices;
using JalveTo.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(DeviceState))]
namespace JalveTo.Droid.DependencyServices
{
    public class DeviceState : IDeviceState
    {
        /// <summary>
        /// The alert flag goes true only on the call that sees the connection drop. For example,
        /// with IsNetOn true, no connection and noAlertIfOff false, IsNetOn becomes false and the
        /// alert flag becomes true. The next offline call takes the else branch and resets the
        /// alert flag to false. While the app stays connected, the alert flag is left untouched.
        /// </summary>
        public bool isNetworkReachable(bool noAlertIfOff = false)
        {
            bool isConnected;
            // When no network is active, the info is null and the device counts as not connected.
            var networkInfo = GetNetworkInfo(Xamarin.Forms.Forms.Context);
            isConnected = networkInfo != null && networkInfo.IsConnected;
            if (App.IsNetOn)
            {

                App.IsNetOn = isConnected;

                if (!isConnected)
                {
                    if (!noAlertIfOff)
                    {
                        App.IsAlertToBeShown = true;
                    }
                    else
                    {
                        App.IsAlertToBeShown = false;
                    }
                }
            }
            else
            {
                if (isConnected)
                {
                    App.IsNetOn = true;
                    App.IsAlertToBeShown = false;
                }
                else
                {
                    App.IsAlertToBeShown = false;
                }
            }
            return isConnected;
        }
        /// <summary>
        /// A missing or disconnected network also counts as slow, because IsConnectedFast then
        /// returns false.
        /// </summary>
        public bool Is_slow()
        {
            return !IsConnectedFast(Xamarin.Forms.Forms.Context);

        }

        public static Android.Net.NetworkInfo GetNetworkInfo(Android.Content.Context context)
        {
            Android.Net.ConnectivityManager cm = (Android.Net.ConnectivityManager)context.GetSystemService(global::Android.Content.Context.ConnectivityService);
            // ActiveNetworkInfo is null when no network is active, and callers check for that.
            return cm.ActiveNetworkInfo;
        }

        public static bool IsConnectedFast(Android.Content.Context context)
        {
            var info = GetNetworkInfo(context);
            var tm = Android.Telephony.TelephonyManager.FromContext(context);
            return (info != null && info.IsConnected && IsConnectionFast(info.Type, tm.NetworkType));
        }

        /// <summary>
        /// Wifi always counts as fast, and every other non-mobile type counts as slow. For mobile
        /// data, 1xRTT, CDMA, EDGE, GPRS and iDEN are slow. EVDO, HSPA variants, UMTS, eHRPD and
        /// LTE are fast. Any subtype not listed falls to the default case and counts as slow.
        /// </summary>
        public static bool IsConnectionFast(Android.Net.ConnectivityType type, Android.Telephony.NetworkType subType)
        {
            if (type == Android.Net.ConnectivityType.Wifi)
            {
                return true;
            }
            else if (type == Android.Net.ConnectivityType.Mobile)
            {
                switch (subType)
                {
                    case Android.Telephony.NetworkType.OneXrtt:
                        return false;
                    case Android.Telephony.NetworkType.Cdma:
                        return false;
                    case Android.Telephony.NetworkType.Edge:
                        return false;
                    case Android.Telephony.NetworkType.Evdo0:
                        return true;
                    case Android.Telephony.NetworkType.EvdoA:
                        return true;
                    case Android.Telephony.NetworkType.Gprs:
                        return false;
                    case Android.Telephony.NetworkType.Hsdpa:
                        return true;
                    case Android.Telephony.NetworkType.Hspa:
                        return true;
                    case Android.Telephony.NetworkType.Hsupa:
                        return true;
                    case Android.Telephony.NetworkType.Umts:
                        return true;
                    case Android.Telephony.NetworkType.Ehrpd:
                        return true;
                    case Android.Telephony.NetworkType.EvdoB:
                        return true;
                    case Android.Telephony.NetworkType.Hspap:
                        return true;
                    case Android.Telephony.NetworkType.Iden:
                        return false;
                    case Android.Telephony.NetworkType.Lte:
                        return true;
                    case Android.Telephony.NetworkType.Unknown:
                        return false;
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Power-save mode is treated as animations being disabled. If the power service cannot be
        /// read, the method also returns true, so animations are skipped when in doubt.
        /// </summary>
        public bool IsAnimationsDisabled()
        {
            try
            {
                var pm = Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService) as Android.OS.PowerManager;
                if (pm != null && pm.IsPowerSaveMode) return true;
            }
            catch (Exception ex)
            {
                return true;
            }
            return false;
        }
    }
}
