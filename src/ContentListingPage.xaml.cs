/*
 * Shows one category of news items, chosen by the menu title passed to the constructor. The view
 * model is the binding context, and the page subscribes to its static event; when the event
 * delivers the fetched collection, matching items are sorted newest first and given to the view
 * model, or the done view is shown if nothing came. Browser and share taps look up the item's link
 * in that stored list and open it only while the page is showing.
 */
namespace JalveTo
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using JalveTo.Models;
	using System.Threading.Tasks;
	using JalveTo.Services;
	using JalveTo.ViewModels;
	using Xamarin.Essentials;
	using JalveTo.Views;
	using JalveTo.Utilities;
	using Rg.Plugins.Popup.Extensions;
	using Rg.Plugins.Popup.Services;
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using Plugin.FilePicker;
	using Plugin.FilePicker.Abstractions;
	using Plugin.Permissions.Abstractions;
	using Plugin.Permissions;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContentListingPage : ContentPage
	{
		/// <summary>
		/// Last filtered, sorted list; GetUrl reads it, so it stays null until the event has fired.
		/// </summary>
		IOrderedEnumerable<NewsBytesData> data;
		private NewsBytesViewModel _viewmodel;
		/// <summary>
		/// Set by OnDisappearing and cleared by OnAppearing; while it is set, taps open nothing.
		/// </summary>
		private bool isPageClose = false;
		string mytitle = string.Empty;
		public ContentListingPage()
		{
			InitializeComponent();
		}

		public ContentListingPage(string menuTitles)
		{
			mytitle = string.Empty;
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			this.BindingContext = _viewmodel = new NewsBytesViewModel();
			// Removing before adding keeps a single subscription even if the handler is already
			// attached.
			NewsBytesViewModel.myEvent -= _viewmodel_myEvent;
			NewsBytesViewModel.myEvent += _viewmodel_myEvent;
			// Compared with upper-cased partition keys, so only an upper-case title matches: for
			// example, key "Tech" matches "TECH" but not "Tech".
			mytitle = menuTitles;
		}

		private void _viewmodel_myEvent(ObservableCollection<NewsBytesData> newsData)
		{
			// Each tab takes the one fetch of its Newsbytes page, then leaves the static event, so
			// a closed page is not kept by it.
			NewsBytesViewModel.myEvent -= _viewmodel_myEvent;
			// Filtering runs off the UI thread; only the DoneView change is sent back to the main
			// thread.
			Task.Run(() =>
			{
				if (newsData != null && newsData.Count > 0)
				{
					GetNews(mytitle, newsData);
				}
				else
				{
					Device.BeginInvokeOnMainThread(() => DoneView.IsVisible = true);
				}
			});
			// This runs as soon as the task is started, so the busy flag clears before filtering
			// ends.
			_viewmodel.OperationInProgress = false;
		}

		void GetNews(string menuTitles, ObservableCollection<NewsBytesData> tabcontent)
		{
			IOrderedEnumerable<NewsBytesData> sortingContent = tabcontent.Where(w => w.PartitionKey.ToUpper() == menuTitles).OrderByDescending(d => d.PublishedDate);
			if (sortingContent != null)
			{
				_viewmodel.NewsItems = sortingContent;
			}
			data = sortingContent;

		}
		async Task<string> GetUrl(ImageCommand item)
		{
			string hyperlink = string.Empty;
			if (data != null)
				hyperlink = data.Where(w => w.PartitionKey.ToUpper() == mytitle).OrderByDescending(d => d.PublishDate).Where(X => X.Url.ToString() == item.CommandParameter.ToString()).FirstOrDefault().Url;
			return hyperlink;
		}
		async void OnBrowserTap(object sender, EventArgs e)
		{
			var item = sender as ImageCommand;
			string hyperlink = await GetUrl(item);
			if (!string.IsNullOrEmpty(hyperlink) && !isPageClose)
			{
				Device.OpenUri(new Uri(hyperlink));
			}
		}

		async void OnShareTap(object sender, EventArgs e)
		{
			ImageCommand item = sender as ImageCommand;
			string hyperlink = await GetUrl(item);
			if (!string.IsNullOrEmpty(hyperlink) && !isPageClose)
			{
				// The escaped link becomes the body of a mailto URI with a fixed subject, so the
				// mail app opens a draft.
				Device.OpenUri(new Uri("mailto:?subject=Newsbytes&body=" + Uri.EscapeDataString("Hi,\r\n\r\n" + hyperlink)));
			}
			// Logged even when no link was found or the page is closed.
			Config.NewsNoonLog("Newsbytes", "", "NewsByte_ShareContent", "Category", "Page", "Version", "");
		}

		async void ListItem(object sender, ItemTappedEventArgs e)
		{
			(sender as View).IsEnabled = false;
			// Clearing the selection leaves no row highlighted after a tap.
			NewsView.SelectedItem = null;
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
			isPageClose = true;
			GC.Collect();
		}

		private void SearchIcon_Tapped(object sender, EventArgs e)
		{
			// Search opens only when App._searchValue has at least one entry.
			if (App._searchValue.Any())
			{
				Navigation.PushAsync(new NewsbytesSearchPage(App._searchValue));
			}
		}
	}
}
