/*
 * Static layout, colour and font-size values for views, exposed as properties that callers may
 * override at run time. Settable values are fixed when the type is first used. Expression-bodied
 * margins are rebuilt on every read from DefaultPageMargin or PageTitleMargin, so changing either
 * of those shifts every margin that depends on it. Large image sizes come from the width of
 * Application.Current.MainPage, so they only mean something once a main page exists and has been
 * laid out.
 */
using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    public class BrandStyleResources
    {
        /// <summary>
        /// Status bar
        /// </summary>
        public static Color AppThemeStatusBarColor { get; set; } = Color.FromHex("#e05757");

        /// <summary>
        /// This is evaluated once on first use: iOS gets a 10-unit top inset and other platforms
        /// get none.
        /// </summary>
        public static Thickness DefaultPageMargin { get; set; } = Device.RuntimePlatform == "iOS" ? new Thickness(0, 10, 0, 0) : new Thickness(0);
        public static Thickness DefaultPageHeightMargin => new Thickness(0, DefaultPageMargin.Top, 0, 0);
        public static Color NormalTextColorWhite { get; set; } = Color.White;
        public static Color NormalTextColorBlack { get; set; } = Color.Black;

        public static Color PageBackgroundColorWhite { get; set; } = Color.White;
        public static Color PageBackgroundColorLightGrey { get; set; } = Color.LightGray;
        public static Color PageBackgroundColorBlack { get; set; } = Color.Black;
        public static Color PageBottomNavigationBarBackgroundColor { get; set; } = Color.FromHex("#1d1d1d");

        public static Color ArticleSourceTextColorCrimson { get; set; } = Color.Crimson;

        public static Color ListViewSeparatorColorGrey { get; set; } = Color.Gray;

        /// <summary>
        /// An alpha of 127 out of 255 gives roughly half-transparent black.
        /// </summary>
        public static Color VideoPlayBackgroundColorFadedBlack { get; set; } = Color.FromRgba(0, 0, 0, 127);

        public static Color ButtonBackgroundColorPink { get; set; } = Color.FromHex("#FF3963");

        public static Color DatePickerGridBackgroundColorDarkGrey { get; set; } = Color.FromHex("#1F2327");
        public static Color LabelTextColorCoralBlue { get; set; } = Color.FromHex("#00D8E3");
        /// <summary>
        /// Named sizes are resolved for the current platform once, when the type is first used.
        /// </summary>
        public static double TitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Small, typeof(Label));
        /// <summary>
        /// This is one unit above the platform's medium size.
        /// </summary>
        public static double CategoryTitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 1;
        public static double PageTitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Large, typeof(Label));
        public static double OptionsLabelFontSize { get; set; } = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
        public static double ContentFontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));

        public static double DefaultImageHeight { get; set; } = 120;
        /// <summary>
        /// The height keeps a 16:9 ratio to the large width, so a width of 348 gives 9 * 348 / 16 =
        /// 195.75.
        /// </summary>
        public static double LargeImageHeight => (9 * LargeImageWidth) / 16;

        public static double DefaultImageWidth { get; set; } = 213;
        /// <summary>
        /// The result is the page width minus the tile's 24 left and 28 right margins, e.g. 400 -
        /// 52 = 348. It is read live, so it follows the page's current width.
        /// </summary>
        public static double LargeImageWidth => (Application.Current.MainPage.Width) - (ArticleTileMargin.Left + ArticleTileMargin.Right);

        public static double DefaultImageVideoIconHeight { get; set; } = 40;

        public static double IconImageHeight { get; set; } = 28;

        public static double NavigationIconImageHeight { get; set; } = 24;

        /// <summary>
        /// With the default image height this is 120 + 80 + 4 * 12 + 8 = 256. It is computed once,
        /// so later changes to DefaultImageHeight do not alter it.
        /// </summary>
        public static int DefaultListViewRowHeight { get; set; } = (int)DefaultImageHeight + 80 + 12 + 12 + 12 + 12 + 8;
        /// <summary>
        /// Unless a value has been set, this is computed from the page width each time it is
        /// read; it has no extra 8 units, unlike the default row height.
        /// </summary>
        public static int LargeImageListViewRowHeight { get => _largeImageListViewRowHeight ?? (int)LargeImageHeight + 80 + 12 + 12 + 12 + 12; set => _largeImageListViewRowHeight = value; }
        /// <summary>
        /// Null means no value has been set, so the getter falls back to the width-based value.
        /// </summary>
        private static int? _largeImageListViewRowHeight;

        /// <summary>
        /// iOS drops the side margins, while other platforms use 24 on the left and 12 on the
        /// right. The top is DefaultPageMargin.Top + 68, which is 78 on iOS and 68 elsewhere.
        /// </summary>
        public static Thickness SearchFrameMargin => new Thickness(Device.RuntimePlatform == "iOS" ? 0 : 24, DefaultPageMargin.Top + 68, Device.RuntimePlatform == "iOS" ? 0 : 12, 68);
        public static Thickness AppHeaderOptionsMargin => new Thickness(0, DefaultPageMargin.Top + 12, 0, 0);
        public static Thickness AppHeaderLabelOptionsMargin => new Thickness(0, DefaultPageMargin.Top + 0, 0, 0);
        /// <summary>
        /// As initialised, DefaultPageMargin has a zero bottom on both platforms, so this bottom
        /// margin is 8 unless that property is replaced.
        /// </summary>
        public static Thickness AppFooterQuickOptionsMargin => new Thickness(12, 4, 12, DefaultPageMargin.Bottom + 8);
        
        public static Thickness AppTitleIconsMargin => new Thickness(0, DefaultPageMargin.Top + 16, 12, 0);

        public static Thickness PageTitleMargin => new Thickness(24, 12, 28, 12);
        public static Thickness ArticleTitleMargin => new Thickness(PageTitleMargin.Left, 8, 0, 8);
        /// <summary>
        /// This shares the 24-unit left margin of PageTitleMargin, and its 24 + 28 horizontal total
        /// is what LargeImageWidth subtracts.
        /// </summary>
        public static Thickness ArticleTileMargin => new Thickness(PageTitleMargin.Left, 0, 28, 12);
        /// <summary>
        /// The two-argument Thickness sets horizontal and vertical values, giving 36 on each side
        /// and 0 at top and bottom.
        /// </summary>
        public static Thickness SearchBarMargin => new Thickness(PageTitleMargin.Left + 12, 0);

      }
}
