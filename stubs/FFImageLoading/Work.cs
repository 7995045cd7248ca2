// Stand-in for the FFImageLoading.Work types that src/ uses (package Xamarin.FFImageLoading, not
// served here): the loading priority, the loaded image's sizes, and the description of a load.
using System;

namespace FFImageLoading.Work
{
    public enum LoadingPriority
    {
        Low,
        Normal
    }

    public class ImageInformation
    {
        public int OriginalWidth { get; set; }

        public int OriginalHeight { get; set; }

        /// <summary>The height the image takes when scaled to the given width, keeping its aspect ratio.</summary>
        public double GetDownsampleHeightWrtWidth(double width) => OriginalWidth > 0 ? width * OriginalHeight / OriginalWidth : 0d;
    }

    /// <summary>A load asked of ImageService: the image's path and how long its cache entry lasts.</summary>
    public class TaskParameter
    {
        public TaskParameter(string path, TimeSpan cacheDuration)
        {
            Path = path;
            CacheDuration = cacheDuration;
        }

        public string Path { get; }

        public TimeSpan CacheDuration { get; }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        Disk
    }
}

namespace FFImageLoading
{
    using FFImageLoading.Work;

    /// <summary>
    /// Stand-in for FFImageLoading.ImageService: LoadUrl describes a load of the URL; the load runs
    /// only when the description is handed on, which src/ does not do.
    /// </summary>
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadUrl(string url, TimeSpan cacheDuration) => new TaskParameter(url, cacheDuration);
    }
}
