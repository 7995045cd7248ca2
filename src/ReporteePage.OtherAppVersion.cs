/*
 * Shows a reportee page: the constructor binds a view model and starts loading the signed-in
 * user's reportees, each appearance resets the selection and logs analytics, and
 * LoadReporteeDetails reloads data for a chosen person on the UI thread.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using JalveTo.Helper;
using JalveTo.Model;
using JalveTo.ViewModel;
using JalveTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReporteePage : ContentPage
    {
        ReporteeViewModel vm;

        public ReporteePage()
        {
            InitializeComponent();
            SystemSettings.IsExistUserData = true;
            // The same view model object is both the field and the binding context, so the casts
            // in OnAppearing reach the instance that loads the data.
            this.BindingContext = this.vm = this.vm ?? new ReporteeViewModel();
            // Not awaited, so construction finishes before the reportees arrive.
            this.loaded();
            Shell.SetFlyoutBehavior(Shell.Current, FlyoutBehavior.Disabled);
        }

        protected override void OnAppearing()
        {
            // Without a user id, the reset and logging are skipped.
            if (string.IsNullOrEmpty(SystemSettings.UserId))
                return;
            ((ReporteeViewModel)this.BindingContext).Reportee = -1;
            ((ReporteeViewModel)this.BindingContext).ShowHours = false;
            Spinner.IsVisible = false;
            DependancyService.logScreen("ReporteePage");
            DependancyService.LogEvent("Reportee Page", new Dictionary<string, string>() { { "Screen Name", "Reportee Page" } });
        }

        async void loaded()
        {
            await vm.GetReportees(SystemSettings.JwtUserId, SystemSettings.UserName, SystemSettings.ProfilePictureUrl);
        }

        void LoadReporteeDetails(string id, string name, ImageSource photo)
        {
            // Runs on the main thread, and requests the category mapping only after the reportee
            // fetch completes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await vm.GetReportees(id, name, photo);
                await vm.GetCategoryMapping("GD");
                if (vm.MyReporteeDetails != null)
                {
                    _ = vm.ReporteeCategory;
                }
            });
        }
    }
}
