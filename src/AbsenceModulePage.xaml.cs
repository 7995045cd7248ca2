/*
 * Shows the absence menu and, when an entry is tapped, pushes the page matching that entry's type
 * string, then logs the tap. The timesheet and comp-off entries first go through IsFeatureEnabled,
 * which fetches employee basic details when none are cached in Config and then reads the flags on
 * the first record. All other entries navigate directly. One view model supplies the menu, is
 * refreshed each time the page appears, and carries the IsBusy flag that the feature check
 * toggles.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;
using JalveTo.Models.EmpProfile;
using JalveTo.Models;
using System.Linq;
using JalveTo.Tasks;
using System.Threading.Tasks;
using JalveTo.Views.TimeSheetCompOff;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsenceModulePage : ContentPage
    {
        private AbsenceModuleViewModel ViewModel;
        public AbsenceModulePage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The view model is assigned before the menu is read, so GetAbsenceMenu runs on the
            // same instance the page binds to.
            BindingContext = ViewModel = new AbsenceModuleViewModel();
            AbsenceItemsList.ItemsSource = ViewModel.GetAbsenceMenu();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including when the user returns from a page pushed by
            // a tap.
            await ViewModel.refresh();
          }
        /// <summary>
        /// The tapped view stays disabled until navigation finishes, which blocks repeat taps
        /// meanwhile. A type that matches none of the strings still gets logged.
        /// </summary>
        async void AbsenceItemsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner.IsVisible = true;
            // Clearing the selection removes the row highlight, so the row can be tapped again.
            AbsenceItemsList.SelectedItem = null;
            AbsenceModule item = e.Item as AbsenceModule;
            // Comparisons are exact and case-sensitive. Both "ABSENCE REQUEST" and "ABSENCE
            // REQUEST1" open LeaveRequest.
            if (item.type == "ABSENCE REQUEST")
            {
                await Navigation.PushAsync(new LeaveRequest());
            }
            if (item.type == "ABSENCE REQUEST1")
            {
                await Navigation.PushAsync(new LeaveRequest());
            }
            if (item.type == "ABSENCE HISTORY")
            {
                await Navigation.PushAsync(new AbsenceHistory());
            }
            if (item.type == "ABSENCE BALANCE")
            {
                await Navigation.PushAsync(new LeaveBalDetail(string.Empty));
            }
            if (item.type == "SWIPE REPORT")
            {
                await Navigation.PushAsync(new SwipeReport());
            }
            if (item.type == "TIME SHEET")
            {
                 
                // If the flag is off, the user sees the no-access alert instead of the page.
                if (await IsFeatureEnabled("Timesheet"))
                    await Navigation.PushAsync(new TimeSheetPage());
                else
                    await Application.Current.MainPage.DisplayAlert("Alert", Config.MessageAlertForNoAccess, "Ok");
            }
            if (item.type == "WORK FROM HOME")
            {
                await Navigation.PushAsync(new WFHHomePage());
            }
            if (item.type == "TIME SHEET APPROVAL")
            {
                await Navigation.PushAsync(new TimeManagerReportees());
            }
            if (item.type == "COMP OFF REGISTRATION")
            {
                 
                if (await IsFeatureEnabled("Compoff"))
                    await Navigation.PushAsync(new TimeSheetCompOffHistoryPage());
                else
                    await Application.Current.MainPage.DisplayAlert("Alert", Config.MessageAlertForNoAccess, "Ok");
            }
            // Logging happens only after the awaited push or alert completes.
            Config.NewsNoonLog(item.type, "", "TIME","Category","Page","Version","");
            Spinner.IsVisible = false;
            (sender as View).IsEnabled = true;
        }

        /// <summary>
        /// Unknown feature names return true. The result is false when details are still empty
        /// after the sync, when the flag is off, or when anything throws.
        /// </summary>
        async Task<bool> IsFeatureEnabled(string feature)
        {
            try
            {
                // The sync runs only when the cache is null or empty, and IsBusy covers that wait.
                if(Config.EmpBasicDetailsItems == null || Config.EmpBasicDetailsItems.Count<=0)
                {
                    ViewModel.IsBusy = true;
                    await UserTask.SyncEmpBasicInfo(true,false);
                }
                switch (feature)
                {
                    case "Timesheet":
                        // Only the first record's flag is consulted.
                        if (Config.EmpBasicDetailsItems != null && Config.EmpBasicDetailsItems.Any() && Config.EmpBasicDetailsItems.FirstOrDefault().isTimesheetEnabled) { ViewModel.IsBusy = false; return true; } else { ViewModel.IsBusy = false; return false; }
                    case "Compoff":
                        if (Config.EmpBasicDetailsItems != null && Config.EmpBasicDetailsItems.Any() && Config.EmpBasicDetailsItems.FirstOrDefault().isCompOffEnabled) { ViewModel.IsBusy = false; return true; } else { ViewModel.IsBusy = false; return false; }
                    default:
                        return true;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with its message and returns false, so the caller shows the
                // no-access alert.
                Config.WriteLogInfo("Absence Menu", ex.Message, "", "", "List", "");
                return false;
            }
            finally
            {
                // The finally block resets IsBusy on every path, including the default case and
                // exceptions.
                ViewModel.IsBusy = false;
            }
        }

    }
}
