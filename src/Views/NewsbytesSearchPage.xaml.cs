/*
 * Shows a caller-supplied set of news items, removing items that share a body and putting the
 * newest first, and lets the user open an item's link in a browser or send it by e-mail. The
 * constructor fills the view model through GetNews, and the tap handlers look the link up again in
 * the stored collection. OnAppearing and OnDisappearing keep a flag that stops loading and link
 * opening while the page is hidden.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.ViewModels;
using Xamarin.Forms;

namespace JalveTo.Views
{
    public partial class NewsbytesSearchPage : ContentPage
    {
        private NewsBytesViewModel _viewmodel;
        private ObservableCollection<Models.NewsBytesData> news;
        private bool isPageClose;

        public NewsbytesSearchPage(ObservableCollection<Models.NewsBytesData> data)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = _viewmodel = new NewsBytesViewModel();
            GetNews(data);
            // Kept so GetUrl can resolve links when an item is tapped; GetNews reads only its own
            // argument, so setting this after the call is fine.
            news = data;
        }

        // Function to load news items
        private async void GetNews(ObservableCollection<Models.NewsBytesData> data)
        {
            if (data != null && !isPageClose)
            {
                // Only the first item of each distinct Body survives; for example, three items
                // where two share a body leave two, sorted by PublishedDate from newest to oldest.
                var groupedResult = data.GroupBy(x => x.Body).Select(x => x.FirstOrDefault()).OrderByDescending(w => w.PublishedDate);

                _viewmodel.NewsItems = groupedResult;
                _viewmodel.NewsBytesData = _viewmodel.NewsItems;
                // True when nothing remains, such as for an empty collection.
                _viewmodel.IsNoNews = !_viewmodel.NewsItems.Any();
            }

            // Cleared in every case, including null data or a hidden page, so progress never stays
            // on.
            _viewmodel.OperationInProgress = false;
        }

        // Command to redirect to Browser
        private async void OnBrowserTap(object sender, EventArgs e)
        {
            var item = (ImageCommand)sender;
            var url = await GetUrl(item);
            if (!string.IsNullOrEmpty(url) && !isPageClose)
                Device.OpenUri(new Uri(url));
        }

        // Command to share the link by e-mail
        private async void OnShareTap(object sender, EventArgs e)
        {
            var item = (ImageCommand)sender;
            var url = await GetUrl(item);
            if (!string.IsNullOrEmpty(url) && !isPageClose)
            {
                var subject = "Newsbytes";
                var body = "Hi,\r\n\r\n" + url;
                // Subject and body are escaped before being joined into the mailto URI.
                Device.OpenUri(new Uri("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body)));
            }
        }

        // Get Url detail
        private async Task<string> GetUrl(ImageCommand item)
        {
            var result = string.Empty;
            if (news != null)
            {
                var groupedResult = news.GroupBy(x => x.Body).Select(x => x.FirstOrDefault()).OrderByDescending(w => w.PublishedDate);
                // The tapped control's CommandParameter is compared as text with each item's Url,
                // and the first match supplies the returned link.
                result = groupedResult.Where(X => X.Url.ToString() == item.CommandParameter.ToString()).FirstOrDefault().Url;
            }

            return result;
        }

        // Event to handle when a list is being click
        private async void ListItem(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection keeps the row from staying selected, so it can be tapped
            // again.
            SearchNewsView.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            isPageClose = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // While the page is hidden, a link that resolves late is not opened.
            isPageClose = true;
        }
    }
}
