/*
 * Creates one Frame style for a search box in a static constructor. The style gives rounded
 * corners, no inner padding and a margin read from BrandStyleResources when the constructor runs.
 * It stretches the frame across the width and pins it to the top of its parent.
 */
using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    // JalveTo.Style (the brand colours) would otherwise hide Xamarin.Forms.Style here.
    using Style = Xamarin.Forms.Style;
	public class BrandFrameStyles
    {
        static BrandFrameStyles()
        {
            SearchFrameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter()
                    {
                        // Clipping to bounds keeps the content inside the 8-unit rounded corners.
                        // Since padding is 0, children reach the frame's edge and would otherwise
                        // be drawn past the curve.
                        Property = Frame.CornerRadiusProperty,
                        Value = 8
                    },
                    new Setter()
                    {
                        Property = Frame.IsClippedToBoundsProperty,
                        Value = true
                    },
                    new Setter()
                    {
                        Property = Frame.PaddingProperty,
                        Value = new Thickness(0)
                    },
                    new Setter()
                    {
                        Property = Frame.MarginProperty,
                        Value = BrandStyleResources.SearchFrameMargin
                    },
                    new Setter()
                    {
                        Property = Frame.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Frame.VerticalOptionsProperty,
                        Value = LayoutOptions.Start
                    }
                }
            };
        }

        /// <summary>
        /// Null until the static constructor runs on first access to this class; any code may
        /// reassign it because it is a public, non-readonly field.
        /// </summary>
        public static Style SearchFrameStyle;
    }
}
