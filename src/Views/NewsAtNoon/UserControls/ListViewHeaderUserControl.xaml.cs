/*
 * Header for list pages that shows the app and page titles from string resources, a background
 * image fetched through a dependency service, and search and back buttons. It listens to
 * UserTask.UpdateNNTitle to refresh the titles and shrink long page titles. The listener follows
 * the host page: the control walks up its parents to find the Page, resubscribes and refreshes on
 * Appearing and unsubscribes on Disappearing. Search navigation is guarded by a busy flag and a
 * shared navigation mutex, and the back button raises BackPressed with the popped page.
 */
using System;
using System.Threading;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Microsoft.AppCenter.Crashes;
using JalveTo.Services.NewsAtNoon.ArticleServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;
using static JalveTo.Strings.NewsAtNoon.StringResource;

using static JalveTo.Helper.NewsAtNoon.NavigationStackHelper;
using JalveTo.Strings.NewsAtNoon;
using JalveTo.Tasks;
using JalveTo.Helper.NewsAtNoon;
using FFImageLoading;
using FFImageLoading.Cache;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListViewHeaderUserControl : ContentView
	{
		private bool _navigating;
		private Page _hostPage;

		public static readonly BindableProperty ShowAppTitleProperty =
			  BindableProperty.Create(nameof(ShowAppTitle), typeof(bool), typeof(ListViewHeaderUserControl), default(bool));

		public static readonly BindableProperty ShowSearchProperty =
			  BindableProperty.Create(nameof(ShowSearch), typeof(bool), typeof(ListViewHeaderUserControl), true);

		public static readonly BindableProperty ShowBackButtonProperty =
			  BindableProperty.Create(nameof(ShowBackButton), typeof(bool), typeof(ListViewHeaderUserControl), default(bool));

		public event Action<Page> BackPressed;
		public event Action UpdateTitle;

		public ListViewHeaderUserControl()
		{
			InitializeComponent();
			this.AppTitleLabel.Text = StringResource.AppTitle;
			this.PageTitleLabel.Text = StringResource.PageTitle_Discover;

			// One height drives the image, the grid and the height FFImageLoading decodes the
			// image at.
			backgroundCachedImage.HeightRequest = this.contentGrid.HeightRequest = backgroundCachedImage.DownsampleHeight = Styles.NewsAtNoon.BrandListViewStyles.ListViewHeaderHeightRequest;
			
			UpdateListBg();
			// Removing before adding keeps this handler subscribed at most once, since the same
			// pair recurs on each Appearing.
			UserTask.UpdateNNTitle -= UserTask_UpdateNNTitle;
			UserTask.UpdateNNTitle += UserTask_UpdateNNTitle;
			AdjustLength();
		}

		private void UserTask_UpdateNNTitle()
		{
			this.AppTitleLabel.Text = StringResource.AppTitle;
			this.PageTitleLabel.Text = StringResource.PageTitle_Discover;
			AdjustLength();
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			FindHostPage();
		}

		/// <summary>
		/// The page is found once the control's ancestors are attached to it: a header is parented
		/// to its list before the list is put in the page.
		/// </summary>
		private void Ancestor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Parent))
				FindHostPage();
		}

		private void FindHostPage()
		{
			// Handlers on the previous page are removed first, so after a reparenting only the new
			// host's events touch the title.
			if (_hostPage != null)
			{
				_hostPage.Appearing -= HostPage_Appearing;
				_hostPage.Disappearing -= HostPage_Disappearing;
			}
			Element element = Parent;
			// Each ancestor below the page gets Ancestor_PropertyChanged, removed first to avoid
			// duplicates, so the search reruns when part of the chain is later attached to a page.
			while (element != null && !(element is Page))
			{
				element.PropertyChanged -= Ancestor_PropertyChanged;
				element.PropertyChanged += Ancestor_PropertyChanged;
				element = element.Parent;
			}
			// Stays null while no page is in the chain yet.
			_hostPage = element as Page;
			if (_hostPage != null)
			{
				_hostPage.Appearing += HostPage_Appearing;
				_hostPage.Disappearing += HostPage_Disappearing;
			}
		}

		private void HostPage_Appearing(object sender, EventArgs e)
		{
			UserTask.UpdateNNTitle -= UserTask_UpdateNNTitle;
			UserTask.UpdateNNTitle += UserTask_UpdateNNTitle;
			// Called right away because title changes raised while the page was hidden were not
			// received.
			UserTask_UpdateNNTitle();
		}

		private void HostPage_Disappearing(object sender, EventArgs e)
		{
			UserTask.UpdateNNTitle -= UserTask_UpdateNNTitle;
		}

		private void AdjustLength()
		{
			try
			{
				double averageNoOfWords = 1.2;
				double proportion = 0.5;
				int titleLength = this.PageTitleLabel.Text.Length;

				// Titles of 15 characters or fewer keep their current font size.
				if (titleLength > 15)
				{
					// The constant is 26 for 16 to 29 characters, 24 for 30 to 39 and 22 from 40
					// on.
					int noOfHCLessUse = 22;
					if (titleLength < 30)
						noOfHCLessUse = 26;
					else if (titleLength < 40)
						noOfHCLessUse = 24;

					// Size is the truncated sqrt(width × constant / (0.6 × length)): a 400-wide
					// page and a 20-character title give sqrt(10400 / 12) ≈ 29.4, so 29.
					int updatedFontSize = (int)Math.Sqrt((Xamarin.Forms.Application.Current.MainPage.Width * noOfHCLessUse) / ((titleLength * averageNoOfWords) * proportion));

					this.PageTitleLabel.FontSize = updatedFontSize;
				}
			}
			catch (System.Exception e)
			{
				// Any failure, such as a null title or no main page, is reported to App Center and
				// the font size is left unchanged.
				Crashes.TrackError(e);
			}
		}

		private async void UpdateListBg()
		{
			// The source is set only when the service's task completes, and the load cannot be
			// cancelled.
			this.backgroundCachedImage.Source = await DependencyService.Get<IAppResourceService>().GetListBackgroundResource(CancellationToken.None);
		}

		public bool ShowAppTitle
		{
			get => (bool)GetValue(ShowAppTitleProperty);
			set => SetValue(ShowAppTitleProperty, value);
		}

		public bool ShowSearch
		{
			get => (bool)GetValue(ShowSearchProperty);
			set => SetValue(ShowSearchProperty, value);
		}

		public bool ShowBackButton
		{
			get => (bool)GetValue(ShowBackButtonProperty);
			set => SetValue(ShowBackButtonProperty, value);
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			switch (propertyName)
			{
				case nameof(ShowAppTitle):
				case nameof(ShowBackButton):
				case nameof(ShowSearch):
					break;

				default:
					break;
			}

			base.OnPropertyChanged(propertyName);
		}

		private async void SearchImageButton_OnClicked(object sender, EventArgs e)
		{
			// Taps arriving while a push is in progress are ignored.
			if (_navigating) return;

			try
			{
				_navigating = true;
				// The mutex comes from NavigationStackHelper, so this push waits for any other
				// navigation holding it.
				await GetNavigationMutex().WaitAsync();
				await Navigation.PushAsync(SearchArticlesListPage.LoadSearchPage(), true);
			}
			catch (Exception)
			{

			}
			finally
			{
				GetNavigationMutex().Release();
				_navigating = false;
			}
		}

		private async void BackImageButton_OnClicked(object sender, EventArgs e)
		{
			// BackPressed is raised only when GoBack returns a page.
			var poppedPage = await App.GoBack(Navigation);
			if (poppedPage != null)
				OnBackPressed(poppedPage);
		}

		protected virtual void OnBackPressed(Page obj)
		{
			BackPressed?.Invoke(obj);
		}
	}
}
