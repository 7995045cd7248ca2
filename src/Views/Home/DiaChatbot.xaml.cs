/*
 * Shows a chat page in a web view and keeps the user inside that single page. The page address is
 * built from the view model's UserId, username and encUserId, either right away or after GetUserId
 * finishes. Any navigation to a different address is cancelled and handed to the system, and the
 * first completed load hides the loading indicators.
 */
using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiaChatbot : ContentView
    {
        private ChatBotWebViewVM viewModel;

        public DiaChatbot()
        {
            InitializeComponent();
            this.BindingContext = viewModel = new ChatBotWebViewVM(); ;
            cstWebview.Navigating += Viewer_Navigating;
            cstWebview.Navigated += OnNavigatedHandler;
            viewModel.Loadingprogress = true;
            // With encUserId already set, the address is assigned right away and no lookup is
            // needed.
            if (!string.IsNullOrEmpty(viewModel.encUserId))
            {
                cstWebview.Source = "https://chatbot.example/dia/Pages/DiaMobileView.aspx?id=" + Uri.EscapeDataString("" + viewModel.UserId) + "&name=" + Uri.EscapeDataString(viewModel.username ?? "") + "&eu=" + Uri.EscapeDataString(viewModel.encUserId ?? "");
            }
            else
            {
                AssignWebsource();
            }
        }

        /// <summary>
        /// The constructor does not wait for this, so Source is set only once GetUserId completes.
        /// </summary>
        private async void AssignWebsource()
        {
            await viewModel.GetUserId();
            cstWebview.Source = "https://chatbot.example/dia/Pages/DiaMobileView.aspx?id=" + Uri.EscapeDataString("" + viewModel.UserId) + "&name=" + Uri.EscapeDataString(viewModel.username ?? "") + "&eu=" + Uri.EscapeDataString(viewModel.encUserId ?? "");
        }

        /// <summary>
        /// Static, so every instance shares the last requested URL.
        /// </summary>
        public static string currentUrl = "";
        private async void Viewer_Navigating(Object sender, WebNavigatingEventArgs e)
        {
            currentUrl = e.Url;
            // Built with the same escaping as the assigned Source, so the very page the view
            // itself loads passes the string comparison below.
            var staticUrl = "https://chatbot.example/dia/Pages/DiaMobileView.aspx?id=" + Uri.EscapeDataString("" + viewModel.UserId) + "&name=" + Uri.EscapeDataString(viewModel.username ?? "") + "&eu=" + Uri.EscapeDataString(viewModel.encUserId ?? "");

            Uri actionUri = new Uri(currentUrl);        //received event URL

            // Only an exact string match stays in the view; even a change in query order opens
            // externally.
            if (currentUrl != staticUrl)
            {
                e.Cancel = true;
                Device.OpenUri(actionUri);
            }

            // Runs for cancelled navigations too, filling the bar over 900 ms.
            await diaProgress.ProgressTo(1, 900, Easing.SpringIn);
        }

        public void OnNavigatedHandler(object sender, WebNavigatedEventArgs args)
        {
            activityIndicator.IsVisible = false;
            diaProgress.IsVisible = false;
            viewModel.Loadingprogress = false;
        }
    }
}
