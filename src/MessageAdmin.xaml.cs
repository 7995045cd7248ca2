/*
 * An admin page with two modes, switched by tapping or swiping: sending a push notification and
 * editing a form configuration shown in an overlay. The constructor sets a new view model as
 * binding context, empties the entry fields, calls GetFeedbackInfo and starts in notification
 * mode. Saving copies view-model values into a jalveto_forms_configuration record and passes it to
 * AddOrUpdateFeedbackInfo. Each handler sets the visibility of gvSendNotification, overlay,
 * lblLeft and lblRight, which together show the current mode.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using JalveTo.Helper;
using JalveTo.ViewModels;
using Microsoft.AppCenter.Analytics;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Drawing;
using JalveTo.Models;
using Rg.Plugins.Popup.Services;
using Color = Xamarin.Forms.Color;

namespace JalveTo
{
    public partial class MessageAdmin : ContentPage
    {
        public MessageAdmin()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new MeassageAdminViewmodel();
            entryOnboarding.Text = string.Empty;
            entryOnboardingExp.Text = string.Empty;
            entryDaterange.Text = string.Empty;
            entrySupervisor.Text = string.Empty;
            ViewModel.GetFeedbackInfo();
            gvSendNotification.IsVisible = true;
            overlay.IsVisible = false;
            lblLeft.IsVisible = true;
            lblRight.IsVisible = false;
        }

        /// <summary>
        /// Returns null if BindingContext is ever set to another type, and every handler below uses
        /// it without a check.
        /// </summary>
        public MeassageAdminViewmodel ViewModel
        {
            get { return BindingContext as MeassageAdminViewmodel; }
        }

        protected void CancelButton_Clicked(object sender, EventArgs args)
        {
            overlay.IsVisible = false;
        }

        protected async void AddOrUpdate_Clicked(object sender, EventArgs args)
        {
            jalveto_forms_configuration config = new jalveto_forms_configuration();
            // An empty EffectiveDate leaves effective_date at the new record's default, while text
            // that cannot be parsed makes Convert.ToDateTime throw inside this async void handler.
            if (!string.IsNullOrEmpty(ViewModel.EffectiveDate))
            {
                config.effective_date = Convert.ToDateTime(ViewModel.EffectiveDate);
            }
            config.id = ViewModel.Id;
            config.date_range_in_months = ViewModel.DateRange;
            config.enable_onboard_days = ViewModel.OnboardingDays;
            config.supervisor_enable_months = ViewModel.SupervisorEnableMonths;
            config.expire_onboard_months = ViewModel.OnboardingExpMonths;
            // Creator and modifier fields both get the current user and time, whether the record
            // is new or updated.
            config.created_by = User.Id;
            config.created_date = DateTime.Now;
            config.modified_by = User.Id;
            config.modified_date = DateTime.Now;
            // On success the overlay closes and both indicators hide; on failure the overlay stays
            // open with lblRight shown so the form can be sent again.
            if (await ViewModel.AddOrUpdateFeedbackInfo(config))
            {
                overlay.IsVisible= false;
                lblLeft.IsVisible = false;
                lblRight.IsVisible = false;
                // The alert is shown through the application's main page, queued on the main
                // thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Success", "Saved Successfully!", "Ok");
                });
            }
            else
            {
                overlay.IsVisible = true;
                lblLeft.IsVisible = false;
                lblRight.IsVisible = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Fail", "Please try again!", "Ok");
                });
            }

        }

        private void swiped(object sender, EventArgs e)
        {
            // The swipe toggles modes by comparing titles, so this literal must match the one set
            // in SendNotification_Clicked exactly.
            if (NavbarControl.Title == "Send Push Notification")
            {
                FdbkConfig_Clicked(sender, e);
            }
            else
            {
                SendNotification_Clicked(sender, e);
            }
        }

        private void SendNotification_Clicked(object sender, EventArgs e)
        {
            gvSendNotification.IsVisible = true;
            overlay.IsVisible = false;
            lblLeft.IsVisible = true;
            lblRight.IsVisible = false;
            this.Title = "Send Push Notification";
            NavbarControl.Title = "Send Push Notification";
            LblConfiguration.Opacity = 0.5;
            LblNotification.Opacity = 1;
        }

        private void FdbkConfig_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            gvSendNotification.IsVisible = false;
            lblLeft.IsVisible = false;
            lblRight.IsVisible = true;
            this.Title = "Fdbk Configuration";
            NavbarControl.Title = "Fdbk Configuration";
            LblConfiguration.Opacity = 1;
            LblNotification.Opacity = 0.5;
        }

        private async void SendButton_Clicked(object sender, EventArgs e)
        {
            string message = messageBox.Text;
            // Sends the box's text with the target "all", and the box keeps its text afterwards.
            await ViewModel.SendGenericNotification(message, "all");
        }
    }
}
