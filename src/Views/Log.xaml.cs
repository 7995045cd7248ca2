/*
 * Lists log files, shows a tapped file's text in an alert, and on OK previews it with a device
 * summary so it can be posted. The constructor builds the device summary once; OnAppearing reloads
 * the list through LogVM. A tap stores the file text in loginfo, and Send_Clicked later posts it.
 * vm.IsSendLog is set by a confirmed tap and cleared by Cancel.
 */
using System;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Services;
using Xamarin.Essentials;
using System.Net.Http;
using System.Text;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Log : ContentPage
    {
        /// <summary>
        /// Static, so every Log page shares one device summary, and each new page rebuilds it.
        /// </summary>
        static string GetDeviceInfo;
        LogVM vm;
        /// <summary>
        /// Text of the last tapped log file; empty until a tap, and Send_Clicked posts whatever it
        /// holds.
        /// </summary>
        string loginfo;
        public Log()
        {
            loginfo = string.Empty;
            InitializeComponent();
            BindingContext = vm = new LogVM();
            lstLog.ItemTapped -= LstLog_ItemTapped;
            lstLog.ItemTapped += LstLog_ItemTapped;
            GetdeviceInfo();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads the list each time the page shows, so files written since the last visit
            // appear.
            vm.GetLogList();
        }

        void GetdeviceInfo()
        {
            var model = DeviceInfo.Model;
            var manufacturer = DeviceInfo.Manufacturer;
            var deviceName = DeviceInfo.Name;
            var version = DeviceInfo.VersionString;
            var platform = DeviceInfo.Platform;
            var idiom = DeviceInfo.Idiom;
            var deviceType = DeviceInfo.DeviceType;
            // Seven newline-separated lines, one per property, such as "Platform : Android".
            GetDeviceInfo = $"Device Model : {model}" + "\n" + $"Manufacturer : {manufacturer}" + "\n" + $"DeviceName : {deviceName}" + "\n" + $"Version : {version}" + "\n" + $"Platform : {platform.ToString()}" + "\n" + $"Idiom : {idiom.ToString()}" + "\n" + $"DeviceType : {deviceType.ToString()}";
        }

        void LstLog_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            lblMore.Text = string.Empty;
           
            
            var gotolog = e.Item as LogList;
            loginfo = DependencyService.Get<IJalveToLogService>().ReadText(gotolog.FileName);

           
            Device.BeginInvokeOnMainThread(async () =>
            {
                // DisplayAlert returns true only for OK, so Cancel leaves the send options hidden.
                var result =await Application.Current.MainPage.DisplayAlert("Log information",loginfo,"OK","Cancel");
                if (result)
                {
                    vm.IsSendLog = true;
                    lblMore.Text = GetDeviceInfo + "\n" + loginfo;
                }

            });
        }

        void Send_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async() =>
            {
                var LogDetails = new LogInformation();
                LogDetails.EmpId = Config.UserId;
                LogDetails.JsonFile = loginfo;
                LogDetails.Title = "User Log :"+Config.UserId;
                LogDetails.DateInfo = DateTime.UtcNow.ToLocalTime().ToString();
                LogDetails.Account = "";
                LogDetails.AppVersion = Config.GetVersion;
                LogDetails.DeviceName = GetDeviceInfo;
                LogDetails.DeviceVersion = DeviceInfo.VersionString;
                LogDetails.ServiceResult = "";
                var jsonObj = LogDetails;
                var url = Config.SendMailLogUrl;
                var errorLog = new StringBuilder();
                // Posts the serialised details to Config.SendMailLogUrl, then clears the preview
                // and hides cntSendLog.
                var result = ServiceProvider.GetHttpService().PostAsync<Models.TimeSheetModel.ResponseMessage>(HttpMethod.Post, Tasks.Common.Serialise(jsonObj), url, errorLog, true, true);

                lblMore.Text = string.Empty;
                cntSendLog.IsVisible = false;
            });
        }

        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Clears the preview and resets the flag that a confirmed tap sets.
            lblMore.Text = string.Empty;
            vm.IsSendLog = false;
        }
    }
}
