/*
 * Builds three image styles for FFImageLoading's CachedImage once, in a static constructor, and
 * exposes them as public static fields that views assign to their Style property. Each style sets
 * how the picture is scaled into its box, how large it is decoded through the downsample
 * properties, and how the view is placed in its parent. Sizes come from BrandStyleResources and
 * are read only at the moment the constructor runs. Every view that uses one of these fields gets
 * the same Style instance rather than a copy.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    // JalveTo.Style (the brand colours) would otherwise hide Xamarin.Forms.Style here.
    using Style = Xamarin.Forms.Style;
    public class BrandCachedImageStyles
    {
        /// <summary>
        /// This runs once, before the first read of any of the three fields, so outside code never
        /// sees them unset. Values from BrandStyleResources are stored into the setters here, so
        /// assigning a new value to those resources later leaves these styles as they were.
        /// </summary>
        static BrandCachedImageStyles()
        {
            IconStyle = new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter
                    {
                        // AspectFit scales the whole image into the bounds while keeping its
                        // ratio, which can leave empty bands. Width and height are both
                        // downsampled to IconImageHeight, so the decode limit is the same on both
                        // axes.
                        Property = CachedImage.AspectProperty,
                        Value = Aspect.AspectFit
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleHeightProperty,
                        Value = BrandStyleResources.IconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleWidthProperty,
                        Value = BrandStyleResources.IconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = CachedImage.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    }
                }
            };

            NavigationIconStyle = new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter
                    {
                        // Unlike IconStyle, this style requests a fixed on-screen size, with
                        // HeightRequest and WidthRequest both set to NavigationIconImageHeight,
                        // and centres the view instead of filling. Downsampling is set for the
                        // height only.
                        Property = CachedImage.AspectProperty,
                        Value = Aspect.AspectFit
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleHeightProperty,
                        Value = BrandStyleResources.NavigationIconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.HeightRequestProperty,
                        Value = BrandStyleResources.NavigationIconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.WidthRequestProperty,
                        Value = BrandStyleResources.NavigationIconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = CachedImage.VerticalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    }
                }
            };

            CalenderIconStyle = new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter
                    {
                        // AspectFill is the only difference from IconStyle. It covers the whole
                        // box and crops whatever overflows, instead of leaving empty bands.
                        Property = CachedImage.AspectProperty,
                        Value = Aspect.AspectFill
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleHeightProperty,
                        Value = BrandStyleResources.IconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleWidthProperty,
                        Value = BrandStyleResources.IconImageHeight
                    },
                    new Setter
                    {
                        Property = CachedImage.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = CachedImage.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    }
                }
            };
        }

        /// <summary>
        /// These fields start null and only the static constructor sets them. Because they are
        /// public and not readonly, code elsewhere can replace one, and every later reader then
        /// gets the replacement.
        /// </summary>
        public static Style IconStyle;

        public static Style NavigationIconStyle;

        public static Style CalenderIconStyle;
    }
}
