using Xamarin.Forms;

namespace JalveTo.Styles
{
    /// <summary>
    /// App dynamic colors.
    /// </summary>
    public static class DynamicColorsOBLELIN
    {
        /// <summary>
        /// App theme color.
        /// </summary>
        public static Color AppThemeColor { get; set; } = Color.FromHex("#053E66");
        /// <summary>
        /// The Navigation bar color primary.
        /// </summary>
        public static Color NavBarColorPrimary { get; set; } = AppThemeColor;
        /// <summary>
        /// The Navigation bar color secondary.
        /// </summary>
        public static Color NavBarColorSecondary { get; set; } = AppThemeColor;
        /// <summary>
        /// The Lable text primary color.
        /// </summary>
        public static Color LableTextPrimaryColor { get; set; } = Color.Black;
        /// <summary>
        /// The Lable text secondary color.
        /// </summary>
        public static Color LableTextSecondaryColor { get; set; } = Color.Gray;
        /// <summary>
        /// The Lable title text color.
        /// </summary>
        public static Color LableTextThemeColor { get; set; } = AppThemeColor;
        /// <summary>
        /// The page title text color.
        /// </summary>
        public static Color PageTitleTextColor { get; set; } = Color.White;
        /// <summary>
        /// The Button text color.
        /// </summary>
        public static Color ButtonTextColor { get; set; } = Color.White;
        /// <summary>
        /// The Button background primaary color.
        /// </summary>
        public static Color ButtonBgPrimaaryColor { get; set; } = AppThemeColor;
        /// <summary>
        /// The Button Cancel background Color.
        /// </summary>
        public static Color ButtonCancelBgColor { get; set; } = Color.Red;
        /// <summary>
        /// The Button background secondary color.
        /// </summary>
        public static Color ButtonBgSecondaryColor { get; set; } = Color.FromHex("#204A6C");
        /// <summary>
        /// The Button background disbled color.
        /// </summary>
        public static Color ButtonBgDisabledColor { get; set; } = Color.LightGray;
        /// <summary>
        /// The Page background primary color.
        /// </summary>
        public static Color PageBgPrimaryColor { get; set; } = AppThemeColor;
        /// <summary>
        /// The Page background secondary color.
        /// </summary>
        public static Color PageBgSecondaryColor { get; set; } = AppThemeColor;
        /// <summary>
        /// The Line color gray.
        /// </summary>
        public static Color LineColorGray { get; set; } = Color.Gray;
        /// <summary>
        /// The Line color theme.
        /// </summary>
        public static Color LineColorTheme { get; set; } = AppThemeColor;
        /// <summary>
        /// The List View item side color.
        /// </summary>
        public static Color FrameSideColor { get; set; } = Color.FromHex("#FC6A59");
        /// <summary>
        /// The label details color.
        /// </summary>
        public static Color DetailsLabelColor { get; set; } = Color.FromHex("#F4F6F7");
        /// <summary>
        /// The content page back color
        /// </summary>
        public static Color PageBackColor { get; set; } = Color.FromHex("#053E66");
        /// <summary>
        /// The List view seperator color.
        /// </summary>
        public static Color ListSeperatorColor { get; set; } = Color.Transparent;
        /// <summary>
        /// The List view back ground.
        /// </summary>
        public static Color ListViewBackground { get; set; } = Color.FromHex("#204A6C");
        /// <summary>
        /// The header label color.
        /// </summary>
        public static Color HeadingLabelColor { get; set; } = Color.White;
        /// <summary>
        /// The details color.
        /// </summary>
        public static Color DetailsColor { get; set; } = Color.Snow;
    }
}
