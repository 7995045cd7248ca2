using JalveTo.Styles;
using Xamarin.Forms;

namespace JalveTo.Styles
{
    /// <summary>
    /// App dynamic styles.
    /// </summary>
    public class OBLELINStyles
    {

        /// <summary>
        /// The default page height margin.
        /// </summary>
        public static Thickness DefaultPageHeightMargin => new Thickness(0, DefaultPageMargin.Top, 0, 0);
        /// <summary>
        /// The application footer margin.
        /// </summary>
        public static Thickness AppFooterMargin => new Thickness(10, 10, 10, 20);
        /// <summary>
        /// The Home page footer margin.
        /// </summary>
        public static Thickness HomePageFooterMargin => new Thickness(20, 20, 20, 0);
        /// <summary>
        /// The app theme color.
        /// </summary>
        public static Color AppLightThemeColor { get; set; } = Color.FromHex("#0097AC");
        /// <summary>
        /// The app Dark theme color.
        /// </summary>
        public static Color AppDarkThemeColor { get; set; } = Color.FromHex("#204A6C");
        /// <summary>
        /// The app Navigationbar color.
        /// </summary>
        public static Color AppDarkThemeColorNav { get; set; } = Color.FromHex("#053252");
        /// <summary>
        /// The default page margin.
        /// </summary>
        public static Thickness DefaultPageMargin { get; set; } = Device.RuntimePlatform == "iOS" ? new Thickness(0, 10, 0, 0) : new Thickness(0);
        /// <summary>
        /// The page title navigation bar height.
        /// </summary>
        public static double PageTitleNavBarHeight { get; set; } = 80;
        /// <summary>
        ///The title font size.
        /// </summary>
        public static double TitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Small, typeof(Label));
        /// <summary>
        /// The List view Header title font size.
        /// </summary>
        public static double ListViewHeaderTitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 1;
        /// <summary>
        /// The page title font size.
        /// </summary>
        public static double PageTitleFontSize { get; set; } = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
        /// <summary>
        /// The notification symbol font size.
        /// </summary>
        public static double NotificationSymbolFontSize { get; set; } = Device.GetNamedSize(NamedSize.Large, typeof(Label));
        /// <summary>
        /// The status bar color.
        /// </summary>
        public static Color AppThemeStatusBarColor => DynamicColorsOBLELIN.AppThemeColor;
        /// <summary>
        /// The lable text primary color.
        /// </summary>
        public static Color LablePrimaryColor => DynamicColorsOBLELIN.LableTextPrimaryColor;
        /// <summary>
        /// The label text secondary color.
        /// </summary>
        public static Color LableSecondaryColor => DynamicColorsOBLELIN.LableTextSecondaryColor;
        /// <summary>
        /// The label text theme color.
        /// </summary>
        public static Color LableThemeColor => DynamicColorsOBLELIN.LableTextThemeColor;
        /// <summary>
        /// The page title label color.
        /// </summary>
        public static Color LablePageTitleColor => DynamicColorsOBLELIN.PageTitleTextColor;
        /// <summary>
        /// The button bg color primary.
        /// </summary>
        public static Color ButtonBackgroundColorPrimary => DynamicColorsOBLELIN.ButtonBgPrimaaryColor;
        /// <summary>
        /// The button cancel bg color.
        /// </summary>
        public static Color ButtonCancelBgColor => DynamicColorsOBLELIN.ButtonCancelBgColor;
        /// <summary>
        /// The button bg color secondary.
        /// </summary>
        public static Color ButtonBackgroundColorSecondary => DynamicColorsOBLELIN.ButtonBgSecondaryColor;
        /// <summary>
        /// The button bg color disable.
        /// </summary>
        public static Color ButtonBackgroundColorDisable => DynamicColorsOBLELIN.ButtonBgDisabledColor;
        /// <summary>
        /// The button text color.
        /// </summary>
        public static Color ButtonTextColor => DynamicColorsOBLELIN.ButtonTextColor;
        /// <summary>
        /// The page bg color primary.
        /// </summary>
        public static Color PageBackgroundColorPrimary => DynamicColorsOBLELIN.PageBgPrimaryColor;
        /// <summary>
        /// The page bg color secondary.
        /// </summary>
        public static Color PageBackgroundColorSecondary => DynamicColorsOBLELIN.PageBgSecondaryColor;
        /// <summary>
        /// The page navigation bar background primary.
        /// </summary>
        public static Color PageNavigationBarBgPrimary => DynamicColorsOBLELIN.NavBarColorPrimary;
        /// <summary>
        /// The page navigation bar background secondary.
        /// </summary>
        public static Color PageNavigationBarBgSecondary => DynamicColorsOBLELIN.NavBarColorSecondary;
        /// <summary>
        /// The line color gray.
        /// </summary>
        public static Color LineColorGray => DynamicColorsOBLELIN.LineColorGray;
        /// <summary>
        /// The line color theme.
        /// </summary>
        public static Color LineColorTheme => DynamicColorsOBLELIN.LineColorTheme;
        /// <summary>
        /// The List view Background.
        /// </summary>
        public static Color ListViewColor => DynamicColorsOBLELIN.ListViewBackground;
        /// <summary>
        /// The List view side color.
        /// </summary>
        public static Color ListViewSide => DynamicColorsOBLELIN.FrameSideColor;
        /// <summary>
        /// The label details color.
        /// </summary>
        public static Color LabelDetails => DynamicColorsOBLELIN.DetailsLabelColor;
        /// <summary>
        /// The content page back color.
        /// </summary>
        public static Color ContentPageBackColor => DynamicColorsOBLELIN.PageBackColor;
        /// <summary>
        /// The list view seperator color. 
        /// </summary>
        public static Color ListViewSeperatorColor => DynamicColorsOBLELIN.ListSeperatorColor;
    }
}
