/*
 * Holds shared Thickness values for page padding, separators, frames and buttons. Some are derived
 * from PagePadding and some are chosen per platform.
 */
using Xamarin.Forms;

namespace JalveTo.Resources
{
    public static class MarginsAndPaddings
    {
        public static Thickness PagePadding = new Thickness(15, 10, 15, 10);


        /// <summary>
        /// Negating the side padding pulls the separator out to the page edges. For example, a
        /// PagePadding of (15,10,15,10) gives (-15,10,-15,10).
        /// </summary>
        public static Thickness SeperatorMargin = new Thickness(-PagePadding.Left, PagePadding.Top, -PagePadding.Right, PagePadding.Bottom);

        public static Thickness GeneraInfoFramePadding = new Thickness(10, 10, 10, 10);

        public static Thickness ExpenseGridPadding = new Thickness(15, 15, 15, 15);

        public static Thickness PaymentDetailsFramePadding = new Thickness(10, 10, 10, 10);

        public static Thickness AdditionalInfoFramePadding = new Thickness(10, 10, 10, 10);

        public static Thickness ExpenseInfoFramePadding = new Thickness(10, 10, 10, 10);

        /// <summary>
        /// Device.OnPlatform picks the argument that matches the running platform. Here only
        /// Android gets a bottom margin of 15.
        /// </summary>
        public static Thickness ActionButtonMargins = Device.OnPlatform<Thickness>
        (
            iOS: new Thickness(0, 0, 0, 0),
            Android: new Thickness(0, 0, 0, 15),
            WinPhone: new Thickness(0, 0, 0, 0)
        );

        /// <summary>
        /// This value is derived from PagePadding declared above, which yields (15,10,20,10). If
        /// PagePadding were moved below it, this line would read zeros.
        /// </summary>
        public static Thickness AddIconPadding = new Thickness(PagePadding.Left, PagePadding.Top, PagePadding.Right + 5, 10);

        public static Thickness CurvedLayoutMargin = new Thickness(10, 10, 10, 0);

        public static Thickness ExpenseListGroupHeaderMargin = Device.OnPlatform<Thickness>
        (
            iOS: new Thickness(0, 2, 0, 2),
            Android: new Thickness(0, 5, 0, 8),
            WinPhone: new Thickness(0, 0, 0, 0)
        );
    }
}
