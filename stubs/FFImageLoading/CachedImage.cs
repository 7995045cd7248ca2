// Stand-in for FFImageLoading.Forms.CachedImage and CachedImageEvents (package
// Xamarin.FFImageLoading.Forms, not served here): a Forms Image with the bindable properties that
// src/'s XAML, styles and code set. There is no renderer here to decode or cache pixels; the
// loading options are kept as given.
using System;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// This stub derives from Xamarin.Forms Image, so it has Image's own Source, Aspect and
    /// IsLoading, whereas FFImageLoading's CachedImage derives from View and declares those itself.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleUseDipUnitsProperty = BindableProperty.Create(nameof(DownsampleUseDipUnits), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), true);
        public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);
        public static readonly BindableProperty LoadingDelayProperty = BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);
        /// <summary>
        /// RetryCount and RetryDelay default to 0 in this stub; FFImageLoading's CachedImage
        /// defaults them to 3 retries 250 ms apart. Nothing here loads an image or retries.
        /// </summary>
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 0);
        public static readonly BindableProperty RetryDelayProperty = BindableProperty.Create(nameof(RetryDelay), typeof(int), typeof(CachedImage), 0);
        public static readonly BindableProperty LoadingPriorityProperty = BindableProperty.Create(nameof(LoadingPriority), typeof(LoadingPriority), typeof(CachedImage), LoadingPriority.Normal);
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan), typeof(CachedImage), default(TimeSpan));

        public double DownsampleHeight { get => (double)GetValue(DownsampleHeightProperty); set => SetValue(DownsampleHeightProperty, value); }
        public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
        public bool DownsampleUseDipUnits { get => (bool)GetValue(DownsampleUseDipUnitsProperty); set => SetValue(DownsampleUseDipUnitsProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public bool BitmapOptimizations { get => (bool)GetValue(BitmapOptimizationsProperty); set => SetValue(BitmapOptimizationsProperty, value); }
        public bool FadeAnimationEnabled { get => (bool)GetValue(FadeAnimationEnabledProperty); set => SetValue(FadeAnimationEnabledProperty, value); }
        public int LoadingDelay { get => (int)GetValue(LoadingDelayProperty); set => SetValue(LoadingDelayProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        public int RetryDelay { get => (int)GetValue(RetryDelayProperty); set => SetValue(RetryDelayProperty, value); }
        public LoadingPriority LoadingPriority { get => (LoadingPriority)GetValue(LoadingPriorityProperty); set => SetValue(LoadingPriorityProperty, value); }
        public CacheType CacheType { get => (CacheType)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }
        public TimeSpan CacheDuration { get => (TimeSpan)GetValue(CacheDurationProperty); set => SetValue(CacheDurationProperty, value); }

        /// <summary>Raised by what loads the image on a phone (its renderer); nothing here loads pixels.</summary>
        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;

        public void SetIsLoading(bool isLoading) => ((IImageController)this).SetIsLoading(isLoading);
    }

    public static class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation) => ImageInformation = imageInformation;

            public ImageInformation ImageInformation { get; }
        }
    }
}
