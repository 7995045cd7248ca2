/*
 * Shows a Power BI report in a web view. The constructor loads a local index.html, and OnAppearing
 * checks the network, gets an access token, calls the Power BI reports API and then runs the
 * page's embedReport script with the token and report id. A flag stops the embed from running
 * again, and errors are logged and shown as alerts.
 */
using Microsoft.PowerBI.Api.V2;
using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReportMobileLayoutPage : ContentPage
	{

        string Reportid;

        /// <summary>
        /// Set only after the embed script has run, so a failed attempt is tried again the next
        /// time the page appears.
        /// </summary>
        bool IsPageAppearied;
        public ReportMobileLayoutPage(string title, string id)
		{
			InitializeComponent();
            Reportid = id;
            GeneralTitle.Title = title;
            // The index.html under the platform's base URL must define the embedReport function
            // called in OnAppearing.
            var baseUrl = Path.Combine(DependencyService.Get<IScriptBaseURL>().GetBaseUrl(), "index.html");

            fullReportWebView.Source = baseUrl;
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The network check runs on every appearance, before the one-time embed.
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    lblNoInternet.IsVisible = true;
                    MainView.IsVisible = false;
                    return;
                }
                if (!IsPageAppearied)
                {
                    Spinner.IsRunning = true;
                    string token = await AuthCaller.GetAccessTokenByAuth(Config.PowerBiResourceURL);
                    // Create a Power BI Client object. It will be used to call Power BI APIs.
                    var client = new PowerBIClient(new TokenCredentials(token, "Bearer"));

                    // If the token is rejected, this call throws, and the catch block looks for
                    // Unauthorized in the exception message.
                    var reports = await client.Reports.GetReportsWithHttpMessagesAsync();

                    // SerializeObject turns each value into a quoted, escaped JavaScript string,
                    // so a token abc gives embedReport("abc","id"). A null value becomes "".
                    await fullReportWebView?.EvaluateJavaScriptAsync("embedReport(" + JsonConvert.SerializeObject(token ?? "") + "," + JsonConvert.SerializeObject(Reportid ?? "") + ")");
                    IsPageAppearied = true;
                    // Keeps the spinner running for two seconds after the script call returns.
                    await Task.Delay(2000);
                    Spinner.IsRunning = false;
                }

            }
            catch (Exception ex)
            {
                // The error may come from a lost connection, and in that case the no-internet view
                // is shown instead of an alert.
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable(false))
                {
                    lblNoInternet.IsVisible = true;
                    MainView.IsVisible = false;
                    return;
                }

                Config.WriteLogInfo("OnAppearing", ex.Message, "", "", "ReportMobileLayoutPage", "");

                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message.Contains("Error: TrustFailure (A call to SSPI failed, see inner exception."))
                    {
                        await DisplayAlert("Alert", "Error: TrustFailure (A call to SSPI failed). Please try again.", "cancel");
                    }
                    else
                    {
                        await DisplayAlert("Alert", ex.Message + ". Plesase try again.", "cancel");
                    }
                }
                else if (ex.Message.Contains("Operation returned an invalid status code 'Unauthorized"))
                {
                    await DisplayAlert("Alert", "Authorization Error.This account doesn't have power bi licenses", "cancel");
                }
                else
                {
                    await DisplayAlert("Alert", ex.Message + ". Plesase try again.", "cancel");
                }
                // The awaited alert finishes when it is dismissed, so the spinner stops after the
                // user closes it.
                Spinner.IsRunning = false;

            }
        }
    }
}
