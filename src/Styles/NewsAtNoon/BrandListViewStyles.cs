using Xamarin.Forms;

namespace JalveTo.Styles.NewsAtNoon
{
    // JalveTo.Style (the brand colours) would otherwise hide Xamarin.Forms.Style here.
    using Style = Xamarin.Forms.Style;
    /// <summary>
    /// Layout values shared by list views. ListViewEmptyListDefaultMargin must be assigned before
    /// BrandLabelStyles is first used, or ListViewErrorStyle will not include it.
    /// </summary>
    public class BrandListViewStyles
    {
        public static double ListViewHeaderHeightRequest { get { return 260d; } }
        public static Thickness ListViewEmptyListDefaultMargin { get; set; }

        /// <summary>
        /// Nothing in this class assigns this field, so it stays null until code elsewhere sets it.
        /// </summary>
        public static Style DefaultListViewStyle;
    }
}
