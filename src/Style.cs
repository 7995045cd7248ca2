/*
 * Holds brand colours and font sizes as static auto-properties with initial values, so any code
 * can read or replace them. They raise no change notification, so a page that read one through
 * x:Static keeps the value it got when its XAML was loaded. A replacement shows only on views
 * built afterwards, such as the star labels that StarRating colours from BrandColor when it is
 * constructed.
 */
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The brand colours and font sizes that pages read through x:Static local:Style.X. They start
    /// with the app's own palette; App.InitialiseResources replaces them with the server's
    /// resources.
    /// </summary>
    public static class Style
    {
        /// <summary>
        /// A free string; nothing in this class checks it or ties it to the colour values below.
        /// </summary>
        public static string BrandTheme { get; set; } = "Light";

        public static Color BrandColor { get; set; } = Color.FromHex("#0097AC");
        public static Color BarBackgroundColor { get; set; } = Color.FromHex("#053E66");
        public static Color BarTextColor { get; set; } = Color.White;
        public static Color BackgroundColor_Light { get; set; } = Color.FromHex("#F4F6F7");
        public static Color BackgroundColor_Gray { get; set; } = Color.FromHex("#E5E7E9");
        public static Color BackgroundColor_LightGreen { get; set; } = Color.FromHex("#E8F6F3");
        /// <summary>
        /// Color.FromHex reads six digits as an opaque RGB colour and eight digits as ARGB with
        /// alpha first, which is how ShadowColor and the two layer colours carry transparency.
        /// </summary>
        public static Color ShadowColor { get; set; } = Color.FromHex("#80000000");
        public static Color Color_Layer_White { get; set; } = Color.FromHex("#B3FFFFFF");
        public static Color Color_Layer_Black { get; set; } = Color.FromHex("#B3000000");
        public static Color TextColor_Black { get; set; } = Color.Black;
        /// <summary>
        /// TextColor_Black and TextColor_DefaultBlack start equal but are separate properties, so
        /// replacing one leaves the other as it was.
        /// </summary>
        public static Color TextColor_DefaultBlack { get; set; } = Color.Black;
        public static Color TextColor_DefaultWhite { get; set; } = Color.White;
        public static Color TextColor_Highlighted { get; set; } = Color.FromHex("#FC6A59");
        public static Color TextColor_LightGray { get; set; } = Color.LightGray;
        public static Color TextColor_Gray { get; set; } = Color.Gray;
        public static Color TextColor_Theme { get; set; } = Color.FromHex("#053E66");
        public static Color TextColor_Disabled { get; set; } = Color.FromHex("#A6ACAF");
        public static Color TextColor_DefaultBlue { get; set; } = Color.FromHex("#1E88E5");
        public static Color Login_OBLELINBgColor { get; set; } = Color.FromHex("#053E66");
        public static Color Login_googleBgColor { get; set; } = Color.FromHex("#DB4437");

        public static Font FontSize_Heading { get; set; } = Font.SystemFontOfSize(18);
        public static Font FontSize_Options { get; set; } = Font.SystemFontOfSize(16);
        public static Font FontSize_Medium { get; set; } = Font.SystemFontOfSize(15);
        public static Font FontSize_Details { get; set; } = Font.SystemFontOfSize(14);
        public static Font FontSize_Details_Mini { get; set; } = Font.SystemFontOfSize(12);
    }
}
