/*
 * Builds the app's Label styles once, in a static constructor, and keeps each one as a public
 * static field that pages assign to a label's Style. Most of them set a text colour and a font
 * size from BrandStyleResources. Some add layout options, text wrapping or bold, and a few use
 * fixed sizes or the platform's named sizes instead. All values are read once when the constructor
 * runs, including the margin from BrandListViewStyles and the sizes from Device.GetNamedSize, so
 * later changes to those sources do not reach these styles. Each field holds one Style shared by
 * every label that uses it.
 */
using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    // JalveTo.Style (the brand colours) would otherwise hide Xamarin.Forms.Style here.
    using Style = Xamarin.Forms.Style;
    public class BrandLabelStyles
    {
        /// <summary>
        /// Reading any field of this class first runs this constructor, so all the styles are
        /// created together before the first one is used.
        /// </summary>
        static BrandLabelStyles()
        {

            // White text at ContentFontSize. There are no layout setters, so placement stays with
            // the label or its parent.
            NormalStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.ContentFontSize
                    }
                }
            };

            // This is the only style here with black text. It uses OptionsLabelFontSize rather
            // than ContentFontSize.
            NormalLightBackgroundStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorBlack
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.OptionsLabelFontSize
                    }
                }
            };

            // This has the same colour as PageTitleStyle, but its size comes from
            // PageTitleFontSize instead of the fixed 32, and it sets no alignment.
            PageTitleBackgroundStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.PageTitleFontSize
                    }
                }
            };

            // Centres a message in the space around it. CenterAndExpand takes spare width
            // horizontally, while plain Center places the label vertically without claiming extra
            // height in a stack.
            ErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.ContentFontSize
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // This is ErrorStyle plus a margin. The margin is whatever
            // BrandListViewStyles.ListViewEmptyListDefaultMargin holds when this constructor runs,
            // copied because Thickness is a struct. Setting that property afterwards does not
            // change this style, and if it was never set the margin is 0 on every side.
            ListViewErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // The first four setters repeat ErrorStyle's but are separate objects, so
                        // editing one style does not change the other.
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.ContentFontSize
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = BrandListViewStyles.ListViewEmptyListDefaultMargin
                    }
                }
            };

            // TitleStyle and ActionLabelStyle carry the same two setters but are separate Style
            // objects, so either one can be changed without affecting the other.
            TitleStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.TitleFontSize
                    }
                }
            };

            ActionLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.TitleFontSize
                    }
                }
            };

            // CategoryTitleStyle is the only label style here that sets bold, applied on top of
            // CategoryTitleFontSize.
            CategoryTitleStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.CategoryTitleFontSize
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }
                }
            };

            // The font size is fixed here: 26 for AppTitleStyle and 32 for PageTitleStyle, not
            // taken from BrandStyleResources. Changing the shared font sizes there leaves both
            // titles unchanged.
            AppTitleStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = 26
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            PageTitleStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = 32
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            // Only the colour is set, so the font size and placement stay at the label's own
            // values.
            MenuItemStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    }
                }
            };

            // For body text. WordWrap breaks long text onto further lines at word boundaries, and
            // FillAndExpand on both axes lets the label take the room that the wrapped lines need.
            LongTextDescriptionStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = BrandStyleResources.ContentFontSize
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter()
                    {
                        Property = Label.LineBreakModeProperty,
                        Value = LineBreakMode.WordWrap
                    }
                }
            };

            // Device.GetNamedSize resolves the platform's Small size for Label once, here in the
            // constructor. NoWrap keeps the source on a single line, so text wider than the label
            // is cut off rather than wrapped.
            ArticleDetailsSourceStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Crimson is the only text colour here besides the white and black ones.
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.ArticleSourceTextColorCrimson
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter()
                    {
                        Property = Label.LineBreakModeProperty,
                        Value = LineBreakMode.NoWrap
                    }
                }
            };

            // This has the same layout and wrapping as LongTextDescriptionStyle but uses the
            // platform's Large named size, fetched once in the constructor.
            ArticleDetailsTitleStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = BrandStyleResources.NormalTextColorWhite
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter()
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter()
                    {
                        Property = Label.LineBreakModeProperty,
                        Value = LineBreakMode.WordWrap
                    }
                }
            };
        }

        /// <summary>
        /// All these fields start null and are set only by the static constructor. They are public
        /// and not readonly, so any code can replace one, and later readers then get the
        /// replacement.
        /// </summary>
        public static Style NormalStyle;

        public static Style NormalLightBackgroundStyle;

        public static Style PageTitleBackgroundStyle;

        public static Style ErrorStyle;

        public static Style ListViewErrorStyle;

        public static Style TitleStyle;

        public static Style ActionLabelStyle;

        public static Style CategoryTitleStyle;

        public static Style AppTitleStyle;

        public static Style PageTitleStyle;

        public static Style MenuItemStyle;

        #region Article details styles
        /// <summary>
        /// These three share their layout setters and differ only in colour, font size and
        /// wrapping.
        /// </summary>
        public static Style LongTextDescriptionStyle;

        public static Style ArticleDetailsSourceStyle;

        public static Style ArticleDetailsTitleStyle;
        #endregion
    }
}
