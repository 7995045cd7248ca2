/*
 * Holds the app's shared colours as static Xamarin.Forms Color values, which Color.FromHex parses
 * once when the class is first used. They are mutable static fields, so a reassignment is seen by
 * any later reader.
 */
using Xamarin.Forms;

namespace JalveTo.Resources
{
    public static class Colors
    {
        /// <summary>
        /// Several fields below share this same hex value but are separate fields, so changing this
        /// colour everywhere means editing each one.
        /// </summary>
        public static Color FileExpenseButtonBackgroundColor = Color.FromHex("#f35f5a");
        public static Color FileExpenseButtonTextColor = Color.White;

        public static Color ExpenseListItemBackgroundColor = Color.White;
        public static Color SeperatorColor = Color.FromHex("#f35f5a");
        public static Color AddEXpenseButtonTextColor = Color.White;

        public static Color ExpenseListTextCellColor = Color.Black;

        public static Color ExpenseGridBackgroundColor = Color.White;
        public static Color ExpenseInfoGridValueColor = Color.FromHex("#1d798c");
        public static Color ExpenseDetailGridValueColor = Color.FromHex("#1d798c");
        /// <summary>
        /// FromHex reads an eight-digit string as alpha, then red, green and blue. Six-digit
        /// strings are fully opaque.
        /// </summary>
        public static Color ExpenseDetailBorderColor = Color.FromHex("#1A000000");

        public static Color FieldLabel = Color.FromHex("#cc000000");
        public static Color FieldValue = Color.FromHex("#000000");

        /// <summary>
        /// These three share the same colour channels and differ only in their leading alpha pair.
        /// </summary>
        public static Color AttachmentGridBackgrounColor = Color.FromHex("#26000000");
        public static Color AttachmentGridBackgrounColor2 = Color.FromHex("#66000000");
        public static Color AttachmentGridBackgrounColor3 = Color.FromHex("#CC000000");

        public static Color GroupHeaderColor = Color.FromHex("#3f3f3f");

        public static Color GeneralButtonBackGroundColor = Color.FromHex("#f35f5a");
        public static Color GeneralButtonTextColor = Color.White;

        public static Color AlternateButtonTextColor = Color.FromHex("#292929");
        public static Color AlternateButtonBackGroundColor = Color.White;
        public static Color AlternateButtonBorderColor = Color.LightGray;

        public static Color TextHighlighted_Blue = Color.FromHex("#1d798c");

        public static Color BrandColor = Color.FromHex("#f35f5a");

        public static Color ErrorTextColor = Color.FromHex("#B3ff0000");

        public static Color PageOverlayColor = Color.FromHex("#99000000");

        
    }
}
