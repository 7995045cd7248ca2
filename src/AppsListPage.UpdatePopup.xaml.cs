/*
 * Drives the in-app update popup for AppsListPage. ShowUpdatePop fills the view model with the
 * server's version text, compares the server version with the local one, and shows the overlay
 * only when the server version is newer. While the overlay is up, interaction is blocked by
 * sending false on "uiInteractionEnable". Closing the overlay re-enables interaction through that
 * message on iOS, or through HomePage's gesture flag on Android. The shared isMandatoryUpdate flag
 * decides whether the cancel label shows and whether a tap or the update button may close the
 * overlay.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    public partial class AppsListPage : ContentPage
    {
        private void ShowUpdatePop()
        {
            // A description longer than 80 characters is cut to its first 80 characters plus
            // "...", giving 83 characters. A 100-character text becomes 83 characters; shorter,
            // empty or null text passes through unchanged.
            if (!string.IsNullOrEmpty(versionDescription) && versionDescription.Length > 80)
            {
                ViewModel.VersionDescription = versionDescription.Substring(0, 80) + "...";
            }
            else
            {
                ViewModel.VersionDescription = versionDescription;
            }
            ViewModel.VersionNumber = versionNumber;
            if (isMandatoryUpdate)
            {
                // Hiding cancel on a mandatory update leaves the user no way out of the overlay.
                // The tap and update handlers also skip closing it while the flag is set.
                lblCancel.IsVisible = false;
            }
            else
            {
                lblCancel.IsVisible = true;
            }
            // When the server sent no version, or the local version is unknown, nothing changes
            // and the overlay keeps its current visibility.
            if (!string.IsNullOrEmpty(ViewModel.VersionNumber) && localVersion != null)
            {
                lblVersion.Text = "WHAT'S NEW (Version " + ViewModel.VersionNumber + ")";
                // Appending ".0" turns a two-part server string into three parts. For example,
                // "2.1" becomes 2.1.0, which compares above a local 2.0.0.
                Version serverVersion = new Version(ViewModel.VersionNumber + ".0");
                if (serverVersion.CompareTo(localVersion) > 0)
                {
                    SendInteractUI(false);
                    //If server version is greater than local version then only show update popup
                    overlay.IsVisible = true;
                    overlay.BackgroundColor = Color.FromHex("#C0808080");
                    return;
                }
                else
                {                 
                    // The server version is not newer, so any mandatory flag is cleared and
                    // interaction is restored. Otherwise the user could stay blocked by an update
                    // that is not needed.
                    overlay.IsVisible = false;
                    isMandatoryUpdate = false;
                    if (Device.OS == TargetPlatform.Android)
                    {
                        (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                    }
                    else
                    {
                        SendInteractUI(true);
                        MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                        MessagingCenter.Unsubscribe<AppsListPage, string>(this, "uiInteractionEnable");
                    }
                    return;
                }
            }            
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (!isMandatoryUpdate)
            {
                overlay.IsVisible = false;
                isMandatoryUpdate = false;
                if (Device.OS == TargetPlatform.iOS)
                {
                    SendInteractUI(true);
                    MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                }
                else
                {
                    (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                }
            }
        }

        void UpdateButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (!isMandatoryUpdate)
                {
                    overlay.IsVisible = false;
                    isMandatoryUpdate = false;
                    if (Device.OS == TargetPlatform.Android)
                    {
                        (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
                    }
                    else
                    {
                        SendInteractUI(true);
                        MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                    }
                }
                if (Device.OS == TargetPlatform.iOS)
                {
                    // On iOS, returning from the store raises "isupdateResume". If the update is
                    // still mandatory, ShowVersion runs again; otherwise the handler removes
                    // itself.
                    MessagingCenter.Subscribe<App>(this, "isupdateResume", (sender1) =>
                    {
                        if (isMandatoryUpdate)
                        {
                            ShowVersion();
                        }
                        else
                        {
                            MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
                        }
                    });
                }
                // The store is opened on the main thread, with each platform getting its own store
                // URI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.appsportal"));
                    }
                    else
                    {
                        Device.OpenUri(new Uri("https://itunes.apple.com/us/app/apps-portal/id1000000000?ls=1&mt=8"));
                    }

                });
            }
            catch (Exception)
            {
            }
        }

        void CancelButton_Clicked(object sender, System.EventArgs e)
        {
            overlay.IsVisible = false;
            if (Device.OS == TargetPlatform.iOS)
            {
                SendInteractUI(true);
                MessagingCenter.Unsubscribe<App>(this, "isupdateResume");
            }
            else
            {
                (Application.Current.MainPage as HomePage).IsGestureEnabled = true;
            }
        }

        void SendInteractUI(bool isInteract = true)
        {
            // Publishes the flag on "uiInteractionEnable". ShowUpdatePop sends false while the
            // overlay is shown, and the close paths send true.
            MessagingCenter.Send<AppsListPage, bool>(this, "uiInteractionEnable", isInteract);
        }
    }
}
