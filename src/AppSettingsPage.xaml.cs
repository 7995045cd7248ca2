/*
 * Shows the app settings page. The constructor loads the stored setting from the registered
 * setting service into the notification switch, then binds a view model. When the view model
 * raises its theme-applying event, a progress bar animates for one second and is then hidden.
 * Toggling the switch saves the new value and re-registers notifications. Going back, or the page
 * disappearing, calls RestTheme while the dialog is visible. A shared _busy flag drops back clicks
 * and toggles while either handler is running.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services.AppSettingServices;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsPage : ContentPage
    {
        /// <summary>
        /// Shared by the back and toggle handlers, and cleared in their finally blocks so an
        /// exception cannot leave the page locked.
        /// </summary>
        private bool _busy;
        private AppSetting _setting;
        private AppSettingsPageViewModel viewModel;
        public AppSetting Setting
        {
            get { return _setting; }
            set
            {
                _setting = value;
                // Every assignment also pushes AllowNotification into the switch.
                UpdateViewFromSetting(value);
            }
        }

        void UpdateViewFromSetting(AppSetting value)
        {
            allowNotificationSwitch.IsToggled = value.AllowNotification;
        }

        public AppSettingsPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the Setting setter writes to
            // allowNotificationSwitch.
            Setting = DependencyService.Get<IAppSettingService>().GetAppSetting();
            viewModel = new AppSettingsPageViewModel();
            BindingContext = viewModel;

            // Removing the handler before adding it keeps it attached at most once.
            viewModel.OnThemeApplyingEvent -= ViewModel_OnThemeApplyingEvent;
            viewModel.OnThemeApplyingEvent += ViewModel_OnThemeApplyingEvent;
        }

        private object GetThemeColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object itemColor);
            return itemColor;
        }

        private async void ViewModel_OnThemeApplyingEvent()
        {
            // Resetting to 0 makes each event replay the full 0-to-1 animation over 1000 ms.
            progressBar.Progress = 0;
            await progressBar.ProgressTo(1, 1000, Easing.Linear);
            viewModel.IsProgressBarVisible = false;
        }

        protected override void OnDisappearing()
        {
            if (viewModel.IsDialogVisible)
            {
                viewModel.RestTheme();
            }
        }

        async void BackButton_OnClicked(object sender, EventArgs e)
        {
            if (_busy)
                return;
            try
            {
                _busy = true;
                if (viewModel.IsDialogVisible)
                {
                    viewModel.RestTheme();
                }
                await App.GoBack(Navigation);
            }
            finally
            {
                _busy = false;
            }

        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
        async void AllowNotificationSwitch_OnToggled(object sender, ToggledEventArgs e)
        {
            if (_busy)
                return;
            try
            {
                _busy = true;
                // The switch stays disabled through saving and registration, and finally
                // re-enables it even if either call throws.
                allowNotificationSwitch.IsEnabled = false;
                this.Setting.AllowNotification = allowNotificationSwitch.IsToggled;
                DependencyService.Get<IAppSettingService>().SaveAppSetting(Setting, System.Threading.CancellationToken.None);
                await DependencyService.Get<IAppSettingDependencyService>().RegisterNotifications();
                // Keeps the switch disabled for 400 ms after registration completes.
                await Task.Delay(400);
            }
            finally
            {
                allowNotificationSwitch.IsEnabled = true;
                _busy = false;
            }
        }
    }
}
