/*
 * Defines styles for small icons shown with FFImageLoading's CachedImage on a transparent
 * background, at three fixed sizes: 24 for general icons, 30 for a details page and 28 for a back
 * icon. IconStyle and DetailsPageIconStyle are built once in the static constructor and shared by
 * every view that uses them. BackIconStyle is a property that builds a fresh Style each time it is
 * read. Each style sets the downsample width and height and the requested width and height from
 * one number, so decode size and layout size change together.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    // JalveTo.Style (the brand colours) would otherwise hide Xamarin.Forms.Style here.
    using Style = Xamarin.Forms.Style;
    public class BrandImageButtonStyles
    {
        static BrandImageButtonStyles()
        {
            // This targets CachedImage, so its setters use CachedImage and VisualElement
            // properties. The transparent background lets whatever is behind the icon show through
            // the bands that AspectFit can leave.
            IconStyle = new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = CachedImage.AspectProperty,
                        Value = Aspect.AspectFit
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Xamarin.Forms.Color.Transparent
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleHeightProperty,
                        Value = 24
                    },
                    new Setter
                    {
                        Property = VisualElement.HeightRequestProperty,
                        Value = 24
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleWidthProperty,
                        Value = 24
                    },
                    new Setter
                    {
                        Property = VisualElement.WidthRequestProperty,
                        Value = 24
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

            // This has the same setters as IconStyle, with 30 in place of 24 for both downsample
            // sizes and both requested sizes. Those four values must be kept equal by hand if one
            // is changed.
            DetailsPageIconStyle = new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = CachedImage.AspectProperty,
                        Value = Aspect.AspectFit
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Xamarin.Forms.Color.Transparent
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleHeightProperty,
                        Value = 30
                    },
                    new Setter
                    {
                        Property = VisualElement.HeightRequestProperty,
                        Value = 30
                    },
                    new Setter
                    {
                        Property = CachedImage.DownsampleWidthProperty,
                        Value = 30
                    },
                    new Setter
                    {
                        Property = VisualElement.WidthRequestProperty,
                        Value = 30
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
        /// Set once by the static constructor and shared by every CachedImage that uses it; being a
        /// public mutable field, a reassignment affects all later readers.
        /// </summary>
        public static Style IconStyle;

        public static Style DetailsPageIconStyle;

        /// <summary>
        /// This is a getter rather than a field, so every read runs the code below and returns a
        /// new Style. Callers never share an instance, and a change made to the returned style
        /// reaches only the views that caller gives it to. Reading it in a loop creates one Style
        /// per iteration.
        /// </summary>
        public static Style BackIconStyle { get
            {
                var backIconStyle = new Style(typeof(CachedImage))
                {
                    Setters =
                    {
                        new Setter
                        {
                            // With a margin of 4 on the left and right and 14 on the top and
                            // bottom, the 28 by 28 icon takes a slot 36 wide and 56 tall. Start
                            // alignment on both axes keeps it at the top left of that space
                            // instead of stretching it.
                            Property = CachedImage.AspectProperty,
                            Value = Aspect.AspectFit
                        },
                        new Setter
                        {
                            Property = VisualElement.BackgroundColorProperty,
                            Value = Xamarin.Forms.Color.Transparent
                        },
                        new Setter
                        {
                            Property = CachedImage.DownsampleHeightProperty,
                            Value = 28
                        },
                        new Setter
                        {
                            Property = VisualElement.HeightRequestProperty,
                            Value = 28
                        },
                        new Setter
                        {
                            Property = CachedImage.DownsampleWidthProperty,
                            Value = 28
                        },
                        new Setter
                        {
                            Property = VisualElement.WidthRequestProperty,
                            Value = 28
                        },
                        new Setter
                        {
                            Property = CachedImage.MarginProperty,
                            Value = new Thickness(4d, 14d, 4d, 14d)
                        },
                        new Setter
                        {
                            Property = CachedImage.HorizontalOptionsProperty,
                            Value = LayoutOptions.Start
                        },
                        new Setter
                        {
                            Property = CachedImage.VerticalOptionsProperty,
                            Value = LayoutOptions.Start
                        }
                    }
                };

                // Nothing in this class keeps a reference to the returned style, so the caller
                // owns it.
                return backIconStyle;
            } }
    }
}
