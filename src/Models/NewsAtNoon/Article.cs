using System;
using System.ComponentModel;
using LiteDB;
using JalveTo.Views.Helper.NewsAtNoon.Config;
using Xamarin.Forms;

namespace JalveTo.Models.NewsAtNoon
{
    /// <summary>
    /// A News@Noon article as the server sends it and as the LiteDB repository stores it (keyed by
    /// Id). Tiles bound to an article follow Update, which copies a newer copy into this one.
    /// </summary>
    public class Article : INotifyPropertyChanged
    {
        [BsonId]
        public string Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// HTML text of the article.
        /// </summary>
        public string Description { get; set; }
        public string CategoryId { get; set; }
        public string CategoryTitle { get; set; }
        /// <summary>
        /// Absolute, or relative to the News@Noon service.
        /// </summary>
        public string ImageUrl { get; set; }
        public string VideoUrl { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsTrending { get; set; }
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// The day of ModifiedDateTime; stored with the article so that searches by date range can
        /// query it.
        /// </summary>
        public DateTime ModifiedDate => ModifiedDateTime.Date;

        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);
        public bool HasVideo => !string.IsNullOrWhiteSpace(VideoUrl);

        public Uri GetImageUri()
        {
            return new Uri(new Uri(DependencyService.Get<IAppConfig>().GetServiceUri()), ImageUrl);
        }

        /// <summary>
        /// Takes the values of another copy of the same article and tells the bindings.
        /// </summary>
        public void Update(Article article)
        {
            Title = article.Title;
            Description = article.Description;
            CategoryId = article.CategoryId;
            CategoryTitle = article.CategoryTitle;
            ImageUrl = article.ImageUrl;
            VideoUrl = article.VideoUrl;
            IsFavorite = article.IsFavorite;
            IsFeatured = article.IsFeatured;
            IsTrending = article.IsTrending;
            ModifiedDateTime = article.ModifiedDateTime;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
