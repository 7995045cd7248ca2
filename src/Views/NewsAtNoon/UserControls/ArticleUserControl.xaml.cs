/*
 * Renders one Article as a Xamarin.Forms tile. It loads the article image and sets the video
 * icon's visibility whenever the binding context changes. It switches between a fixed-width small
 * layout and a stretching large layout when ShowLargeTile changes, and raises ViewArticle on tap.
 * It also sends favorite add or remove commands for the bound article. Model is re-read from
 * BindingContext on each use, so every handler acts on whichever article is bound at that moment.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Models.NewsAtNoon.ActionCommands;
using JalveTo.Styles.NewsAtNoon;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleUserControl : ContentView
    {
        /// <summary>
        /// Defaults to false, so a new control keeps the small sizes set in the constructor; later
        /// changes are routed through OnPropertyChanged to the tile layout methods.
        /// </summary>
        public static readonly BindableProperty ShowLargeTileProperty = BindableProperty.Create(nameof(ShowLargeTile), typeof(bool), typeof(ArticleUserControl), false);

        public ArticleUserControl()
        {
            InitializeComponent();

            imageRowDefinition.Height = BrandStyleResources.DefaultImageHeight;
            imageFrame.HeightRequest = BrandStyleResources.DefaultImageHeight;
            articleCachedImage.DownsampleHeight = BrandStyleResources.DefaultImageHeight;
            articleCachedImage.HeightRequest = BrandStyleResources.DefaultImageHeight;
            articleCachedImage.Success += ArticleCachedImage_Success;

            articleCachedVideoImage.DownsampleHeight = BrandStyleResources.DefaultImageVideoIconHeight;
            articleCachedVideoImage.HeightRequest = BrandStyleResources.DefaultImageVideoIconHeight;
            
            ImageWidth = BrandStyleResources.DefaultImageWidth;

            // Create sets BindingContext in an object initializer, which runs after this
            // constructor, so the handler is already attached when the first article is bound.
            BindingContextChanged += ArticleUserControl_BindingContextChanged;
        }

        public event Action<Article> ViewArticle;
        
        public Article Model => BindingContext as Article;

        public bool ShowLargeTile
        {
            get => (bool)GetValue(ShowLargeTileProperty);
            set => SetValue(ShowLargeTileProperty, value);
        }
        
        /// <summary>
        /// Write-only; it forwards to the whole control's WidthRequest, so -1 clears the width
        /// request instead of fixing a width.
        /// </summary>
        public double ImageWidth
        {
            set => WidthRequest = value;
        }

        /// <summary>
        /// After every successful image load, a small tile gets the default width again; large
        /// tiles keep their cleared width.
        /// </summary>
        private void ArticleCachedImage_Success(object sender, CachedImageEvents.SuccessEventArgs e)
        {
            if (!ShowLargeTile)
            {
                ImageWidth = BrandStyleResources.DefaultImageWidth;
            }
        }

        private void ArticleUserControl_BindingContextChanged(object sender, EventArgs e)
        {
            var currentArticle = this.Model;

            // With no article, only the video icon is hidden; the image source is left as it was.
            if (currentArticle == null)
            {
                articleCachedVideoImage.IsVisible = false;
            }
            else
            {
                if (currentArticle.HasImage) 
                {
                    articleCachedImage.SetIsLoading(true);
                    articleCachedImage.Source = ImageSource.FromUri(currentArticle.GetImageUri());

                }
                else
                {
                    // Clearing the source stops a previously bound article's image from staying on
                    // screen.
                    articleCachedImage.Source = null;
                }

                articleCachedVideoImage.IsVisible = currentArticle.HasVideo;
            }
        }

        /// <summary>
        /// Only ShowLargeTile triggers a relayout, and that happens before the base call raises the
        /// normal notification.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == nameof(ShowLargeTile))
            {
                if (this.ShowLargeTile)
                {
                    LoadLargeTile();
                }
                else
                {
                    LoadSmallTile();
                }
            }

            base.OnPropertyChanged(propertyName);
        }

        public static ArticleUserControl Create(Article article)
        {
            // ShowLargeTile = false matches the default, so the value does not change and
            // LoadSmallTile does not run; the constructor's sizes apply.
            return new ArticleUserControl()
            {
                BindingContext = article,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                ShowLargeTile = false
            };
        }

        private void LoadLargeTile()
        {
            // Clearing the control width lets FillAndExpand below stretch the tile, while the
            // image grid gets a fixed large size.
            ImageWidth = -1;
            // The chained assignment evaluates right to left, so the row, the downsample size and
            // the image request all get LargeImageHeight.
            imageRowDefinition.Height = articleCachedImage.DownsampleHeight = articleCachedImage.HeightRequest = BrandStyleResources.LargeImageHeight;
            articleCachedImageGrid.WidthRequest = BrandStyleResources.LargeImageWidth;
            articleCachedImageGrid.HeightRequest = BrandStyleResources.LargeImageHeight;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        private void LoadSmallTile()
        {
            ImageWidth = BrandStyleResources.DefaultImageWidth;
            imageRowDefinition.Height = articleCachedImage.DownsampleHeight = articleCachedImage.HeightRequest = BrandStyleResources.DefaultImageHeight;
            // The grid width request is cleared because the small tile is limited by the control's
            // own default width instead.
            articleCachedImageGrid.WidthRequest = -1;
            articleCachedImageGrid.HeightRequest = BrandStyleResources.DefaultImageHeight;
            HorizontalOptions = LayoutOptions.Start;
        }

        private void Article_OnTapped(object sender, EventArgs e)
        {
            var currentArticle = this.Model;
            // The null guard means ViewArticle subscribers never receive null.
            if (currentArticle != null)
            {
                this.OnViewArticle(currentArticle);
            }
        }

        protected virtual void OnViewArticle(Article obj) 
        {
            this.ViewArticle?.Invoke(obj);
        }

        private async void RemoveFavoriteImageButton_OnClicked(object? sender, EventArgs e)
        {
            await this.RemoveFromFavoriteArticle();
        }

        private async void AddFavoriteImageButton_OnClicked(object? sender, EventArgs e)
        {
            await this.AddToFavoriteArticle();
        }

        public async Task AddToFavoriteArticle()
        {
            if (this.Model == null)
            {
                return;
            }
            // The boolean selects the operation: true adds and RemoveFromFavoriteArticle passes
            // false; CancellationToken.None means the request cannot be cancelled.
            var command = new AddOrRemoveFavoriteCommand(this.Model.Id, true, CancellationToken.None);
            await command.Execute();
        }

        public async Task RemoveFromFavoriteArticle()
        {
            if (this.Model == null)
            {
                return;
            }
            var command = new AddOrRemoveFavoriteCommand(this.Model.Id, false, CancellationToken.None);
            await command.Execute();
        }
    }
}
