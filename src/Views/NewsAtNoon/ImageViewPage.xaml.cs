/*
 * Displays one article's image on a full page, opened through the LoadArticleImage factory, with a
 * back button that returns through App.GoBack.
 */
using JalveTo.Models;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services.NewsAtNoon.DeviceServices;
using JalveTo.Styles.NewsAtNoon;
using JalveTo.ViewModels.NewsAtNoon;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using JalveTo.Views.Helper.NewsAtNoon;
using FFImageLoading.Forms;
using System.Net.Http;
using JalveTo.Views.NewsAtNoon.UserControls;

namespace JalveTo.Views.NewsAtNoon
{
    /// <summary>
    /// image view page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewPage
    {
        public ImageViewPage()
        {
            InitializeComponent();
        }

        private Article _article;

        /// <summary>
        /// Sets _article before calling LoadImage, which reads it to build the image URI from the
        /// article.
        /// </summary>
        public static Page LoadArticleImage(Article article)
        {
            var page = new ImageViewPage()
            {
                _article = article
            };

            page.LoadImage();

            return page;
        }

        private void LoadImage()
        {
            // The image is fetched from the URI the article returns, not from a local resource.
            viewImage.Source = ImageSource.FromUri(_article.GetImageUri());
        }

        double currentScale = 1;
        double startScale = 1;
        double xOffset = 0;
        double yOffset = 0;

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // Awaits App.GoBack with this page's navigation stack.
            await App.GoBack(Navigation);
        }
    }
}
