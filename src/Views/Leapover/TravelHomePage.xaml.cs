/*
 * Shows the travel menu page and opens the screen that matches a tapped item's type. The page owns
 * a TravelViewModel as its binding context and re-initialises it each time the page appears. A
 * "LEAPOVER" tap opens Leapoverpage only once a usable token is in place, requesting a new one
 * when none is held or the stored one is 30 minutes old or more. A "TRAVEL POLICY" tap needs a
 * network connection, downloads the policy PDF only when no cached copy exists, then shows it in
 * PDFViewer. While a tap is handled the busy flag is raised and the tapped list is disabled, and
 * both are restored at the end.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Views.Leapover;
using JalveTo.Views.Home;

namespace JalveTo.Views.Leapover
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelHomePage : ContentPage
    {
        TravelViewModel ViewModel;
        public TravelHomePage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            BindingContext = ViewModel = new TravelViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared each time the page appears; only the policy branch sets it again.
            App.Travel_from_ms = string.Empty;
            ViewModel.InitialiseViewModel();
        }

        async void TravelItemsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.IsBusy = true;
            (sender as View).IsEnabled = false;
            // Clearing the selection lets the same row be tapped again.
            TravelItemsList.SelectedItem = null;
            var item = e.Item as Models.EmpProfile.TravelModule;

            if (item.type== "LEAPOVER")
            {
                try
                {
                    ViewModel.IsBusy = true;
                    var localToken = DependencyService.Get<Services.ITokenService>();
                    Models.LeapoverToken oldtoken = localToken.GetOldTokenTime();
                    if (!string.IsNullOrEmpty(JalveTo.App.JwtToken) && oldtoken != null)
                    {
                        // Age of the stored token in minutes. For example, a token generated 40
                        // minutes ago gives 40, which meets the 30-minute limit and forces a token
                        // request before navigating, while a 10-minute-old token opens the page
                        // straight away.
                        double doubleVal = (DateTime.Now - oldtoken.TokenGenerated).TotalMinutes;
                        if (doubleVal >= Convert.ToDouble(30))
                        {
                            // Navigation happens only if the token request returns a non-empty
                            // string; otherwise the tap simply ends.
                            if(!string.IsNullOrEmpty(await JalveTo.App.GetJWtToken()))
                                await Navigation.PushAsync(new Leapoverpage());
                        }
                        else
                        {
                            await Navigation.PushAsync(new Leapoverpage());
                        }
                    }
                    else
                    {
                        // There is no in-memory token or no stored generation time, so a token is
                        // requested before the page opens.
                        if(!string.IsNullOrEmpty(await JalveTo.App.GetJWtToken()))
                            await Navigation.PushAsync(new Leapoverpage());
                    }
                }
                catch(Exception ex)
                {
                    // Failures are logged and not shown to the user; the finally block still
                    // clears the busy flag.
                    Models.Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TravelHomePage", "");
                }
                finally
                {
                    ViewModel.IsBusy = false;
                }
                App.istravelpolicy = false;
            }
            else if(item.type== "TRAVEL POLICY")
            {
                bool IsConnected = DependencyService.Get<Services.IDeviceState>().isNetworkReachable(false);
                if (!IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Network Unavailable. Please check your network connection.", "OK");
                }
                else
                {
                    try
                    {
                        App.Travel_from_ms = "Travelfrom_ms";
                        var _FileHelper = DependencyService.Get<Services.DependencyServices.IFileHelper>();
                        // The PDF is cached in the Attachment folder, so it is downloaded only
                        // when no saved copy is found.
                        if (!await _FileHelper.ExistsAsync("TravelPolicyDoc.pdf", "Attachment"))
                        {
                            // Replaces the marker set just above, to show that a fresh copy is
                            // being fetched.
                            App.Travel_from_ms = "TravelUpdated";
                            string body = await ViewModel.GetTraveldoc();
                            // A null body stops here with an alert. The busy flag and the list are
                            // restored at this point because the return skips the cleanup at the
                            // end of the method.
                            if (body == null)
                            {
                                await this.DisplayAlert("Error", "Unable to retrieve the file", "Ok");
                                ViewModel.IsBusy = false;
                                (sender as View).IsEnabled = true;
                                return;
                            }
                            // The document arrives as a Base64 string and is decoded into a
                            // stream. It is saved under the same file name that the viewer opens
                            // next.
                            Stream stream = Tasks.Common.ConvertBase64StringToMemoryStream(body);
                            await DependencyService.Get<Services.DependencyServices.IFileViewer>().SaveFile("Attachment", "TravelPolicyDoc.pdf", stream);
                        }
                        await Navigation.PushAsync(new PDFViewer("TravelPolicyDoc.pdf", null, ".pdf", "Travel Policy", null));
                    }
                    catch (Exception ex)
                    {
                        Models.Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "TravelHomePage_Policy", "");
                        ViewModel.IsBusy = false;
                    }
                    finally
                    {
                        ViewModel.IsBusy = false;
                    }
                }
                App.istravelpolicy = true;
            }

            // Runs for every item type once its branch has finished, including types that match
            // neither branch.
            Models.Config.NewsNoonLog(item.type, "", "LEAPOVER", "Category", "Page", "Version", "");
            ViewModel.IsBusy = false;
            (sender as View).IsEnabled = true;
        }
    }
}
