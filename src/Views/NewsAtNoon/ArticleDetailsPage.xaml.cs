/*
 * Shows one news article (image, optional video thumbnail and description) and lets the user have
 * it read aloud, mark it as a favorite or bookmark, open the image full screen, play the video or
 * open links found in the description. The page creates its own view model, and the static
 * LoadArticle builds a page, loads the article into it and marks it read. One cancellation source
 * and the IsReading flag keep text-to-speech and the read and stop buttons in step. The
 * _navigating flag and a shared navigation mutex stop repeated taps from starting overlapping
 * navigations. While the page is visible it listens to the static favorite-updated event so the
 * shown article stays current.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalveTo.Helper.NewsAtNoon;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Views.Helper.NewsAtNoon;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TextToSpeech = Xamarin.Essentials.TextToSpeech;

namespace JalveTo.Views.NewsAtNoon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleDetailsPage : ContentPage
    {
        /// <summary>
        /// Set while a tap action is running; each tap handler returns at once when it is set, so a
        /// second tap is ignored.
        /// </summary>
        private bool _navigating;
        /// <summary>
        /// Source for the speech now playing; each read click replaces it and CancelSpeech cancels
        /// it.
        /// </summary>
        private CancellationTokenSource _readOutLoudCancellationTokenSource;
        private bool _isReading;

        public ArticleDetailsPage()
        {
            InitializeComponent();
            this.articleCachedVideoImage.DownsampleHeight = Styles.NewsAtNoon.BrandStyleResources.DefaultImageVideoIconHeight;
            this.articleCachedVideoImage.HeightRequest = Styles.NewsAtNoon.BrandStyleResources.DefaultImageVideoIconHeight;


            this.BindingContext = new ViewModels.NewsAtNoon.ArticleDetailsPageViewModel();

            // The handler is static, so this page subscribes while it is shown and unsubscribes
            // when it disappears (see OnAppearing and OnDisappearing).

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The view model has only just been created here, so LoadArticle sets this wrapped
                // white-text description again once the article is loaded.
                this.descriptionLabel.Text = $"<p style=\"color:white\">{this.ViewModel?.CurrentArticle?.Description}</p>";
            }
        }

        /// <summary>
        /// Reloads the view model only when the updated article has the same Id as the one shown;
        /// updates for other articles are ignored.
        /// </summary>
        private void AddOrRemoveFavoriteCommand_ArticleUpdated(Article obj)
        {
            if (this.ViewModel.CurrentArticle?.Id == obj.Id)
            {
                this.ViewModel.LoadArticle(obj);
            }
        }

        public ViewModels.NewsAtNoon.ArticleDetailsPageViewModel ViewModel => this.BindingContext as ViewModels.NewsAtNoon.ArticleDetailsPageViewModel;

        public static ArticleDetailsPage LoadArticle(Article article)
        {
            var page = new ArticleDetailsPage();
            page.ViewModel.LoadArticle(article);
            page.ViewModel.MarkArticleAsRead(article);

            if (Device.RuntimePlatform == Device.iOS)
            {
                page.descriptionLabel.Text = $"<p style=\"color:white\">{page.ViewModel?.CurrentArticle?.Description}</p>";
            }

            return page;
        }

        /// <summary>
        /// The setter touches the buttons only when the value changes, and it keeps exactly one of
        /// the read and stop buttons visible.
        /// </summary>
        private bool IsReading 
        {
            get => this._isReading;
            set
            {
                if (this._isReading != value)
                {
                    this._isReading = value;
                    this.readStopButton.IsVisible = this._isReading;
                    this.readButton.IsVisible = !this._isReading;
                }
            }
        }

        /// <summary>
        /// One button both starts and stops. If speech is playing, the click cancels it and does
        /// nothing more. Otherwise it speaks the title, pauses, then speaks the description, all
        /// under the new token.
        /// </summary>
        private async void ReadOutLoudButton_OnClick(object sender, EventArgs e)
        {
            try
            {
                var wasReading = this.IsReading;
                this.CancelSpeech();
                // A new source is created on every click, including a stop click, so the next
                // CancelSpeech always has a current source.
                var cts = this._readOutLoudCancellationTokenSource = new CancellationTokenSource();
                if (!wasReading)
                {
                    this.IsReading = true;

                    if (!string.IsNullOrWhiteSpace(this.ViewModel?.CurrentArticle?.Title))
                    {
                        await TextToSpeech.SpeakAsync(this.ViewModel.CurrentArticle.Title, cts.Token);
                    }

                    // The 100 ms pause between title and description throws if it is cancelled,
                    // which the catch below absorbs.
                    await Task.Delay(100, cts.Token);

                    // Catches a stop that arrived while the title was speaking but did not raise
                    // an exception.
                    if (cts.IsCancellationRequested)
                    {
                        return;
                    }

                    // Prefers the label's PlainText and falls back to the raw Description when the
                    // label or its PlainText is null.
                    var description = this.descriptionLabel?.PlainText ?? this.ViewModel?.CurrentArticle?.Description;

                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        await TextToSpeech.SpeakAsync(description, cts.Token);
                    }

                }
            }
            catch (Exception)
            {
                // Cancellation and any speech error end the reading without notice; the finally
                // still resets the buttons.
                return;
            }
            finally
            {
                this.IsReading = false;
            }

        }

        public void CancelSpeech()
        {
            // A null source or one already cancelled means there is nothing to stop.
            if (this._readOutLoudCancellationTokenSource?.IsCancellationRequested ?? true)
            {
                return;
            }

            this._readOutLoudCancellationTokenSource.Cancel();
        }

        protected override void OnAppearing()
        {
            this.CancelSpeech();
            // Removing before adding keeps at most one subscription, even if OnAppearing runs
            // twice without OnDisappearing between them.
            Models.NewsAtNoon.ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            Models.NewsAtNoon.ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated += AddOrRemoveFavoriteCommand_ArticleUpdated;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            this.CancelSpeech();
            // The event is static, so without this the page would keep receiving updates after it
            // leaves the screen.
            Models.NewsAtNoon.ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            base.OnDisappearing();
        }

        private async void AddToFavoriteArticleImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.ViewModel.AddToFavoriteArticle();
        }

        private async void RemoveFromFavoriteArticleImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.ViewModel.RemoveFromFavoriteArticle();
        }

        private async void AddToBookmarkImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.ViewModel.AddToBookmark();
        }

        private async void RemoveFromBookmarkImageButton_OnClicked(object sender, EventArgs e)
        {
            await this.ViewModel.RemoveFromBookmark();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            if (this._navigating)
            {
                return;
            }

            this._navigating = true;

            // _navigating is never reset here, so after a back tap every later tap on this page is
            // ignored.
            var result = await App.GoBack(this.Navigation);

            // Unsubscribes only when GoBack returns a non-null result.
            if (result != null)
            {
                Models.NewsAtNoon.ActionCommands.AddOrRemoveFavoriteCommand.ArticleUpdated -= AddOrRemoveFavoriteCommand_ArticleUpdated;
            }
        }

        private async void PlayVideo_OnTapped(object sender, EventArgs e)
        {
            if (this._navigating)
            {
                return;
            }

            try
            {
                this._navigating = true;

                // The video command runs only for articles flagged HasVideo; _navigating is
                // cleared even if it throws.
                if (this.ViewModel?.CurrentArticle?.HasVideo == true)
                {
                    await new MicrosoftStreamVideoCommand(this.ViewModel?.CurrentArticle).Load();
                }
            }
            finally
            {
                this._navigating = false;
            }

        }

        private async void ImageView_OnTapped(object sender, EventArgs e)
        {
            if (this._navigating)
            {
                return;
            }

            try
            {
                this._navigating = true;
                // The mutex is shared through NavigationStackHelper, so only one push at a time
                // can take place; the finally always releases it.
                await NavigationStackHelper.GetNavigationMutex().WaitAsync();
                if (this.ViewModel?.CurrentArticle?.HasImage == true)
                {
                    await this.Navigation.PushAsync(ImageViewPage.LoadArticleImage(this.ViewModel.CurrentArticle));
                }
            }
            finally
            {
                NavigationStackHelper.GetNavigationMutex().Release();
                this._navigating = false;
            }


        }

        private void ArticleCachedImage_OnSuccess(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            // The success event may not arrive on the UI thread, so layout changes are sent to the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.articlePlaceholderCachedImage.IsVisible = false;
                // Height is taken from the loaded image's information for the main page's width,
                // so both the grid and the downsampling follow the image's aspect ratio.
                var downsampleHeight = e.ImageInformation.GetDownsampleHeightWrtWidth(Application.Current.MainPage.Width);
                this.imageGrid.HeightRequest = downsampleHeight;
                this.articleCachedImage.DownsampleHeight = downsampleHeight;
            });
        }

        private async void DescriptionLabel_OnTapped(UserControls.HtmlLinkLabel obj)
        {
            if (this._navigating)
            {
                return;
            }

            try
            {
                this._navigating = true;

                await NavigationStackHelper.GetNavigationMutex().WaitAsync();

                if (obj.Urls != null && obj.Urls.Any())
                {
                    // Offers one button per URL label. The result is the chosen label, or Cancel
                    // or null when none is picked.
                    var result = await this.DisplayActionSheet("Open Url", "Cancel", null, obj.Urls.Select(x => x.DisplayLabel).ToArray());
                    // Matches on the label, so the first URL wins when labels repeat, and Cancel
                    // or dismissal finds none and opens nothing.
                    var url = obj.Urls.FirstOrDefault(x => x.DisplayLabel == result);
                    if (url != null)
                    {
                        await Browser.OpenAsync(url.Url, BrowserLaunchMode.External);
                    }
                }

            }
            catch (Exception)
            {
                // Failures from the sheet or browser are dropped; the finally still releases the
                // mutex and clears _navigating.
                return;
            }
            finally
            {
                NavigationStackHelper.GetNavigationMutex().Release();
                this._navigating = false;
            }

        }

   
    }
}
