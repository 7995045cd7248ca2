/*
 * Chooses a shared font family and per-platform sizes once, then builds Font values from them.
 */
using Xamarin.Forms;

namespace JalveTo.Resources
{
    public class Fonts
    {
        public Fonts()
        {

        }

        /// <summary>
        /// iOS takes the font's family name. Other platforms take the asset file name, then a #,
        /// then the family name.
        /// </summary>
        public static string DefaultFontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoSlab-Regular" : "RobotoSlab-Regular.ttf#RobotoSlab-Regular";

        public static double FontSize_Heading = Device.RuntimePlatform == Device.iOS ? 19 : 20;
        public static double FontSize_Options = Device.RuntimePlatform == Device.iOS ? 14 : 14;
        public static double FontSize_Details = Device.RuntimePlatform == Device.iOS ? 12 : 12;
        public static double FontSize_Details_Mini = Device.RuntimePlatform == Device.iOS ? 8 : 8;

        /// <summary>
        /// Static initialisers run from top to bottom, so these must stay below the family and size
        /// fields they read.
        /// </summary>
        public static Font Heading = Font.OfSize(DefaultFontFamily, FontSize_Heading);
        public static Font Options = Font.OfSize(DefaultFontFamily, FontSize_Options);
        public static Font Details = Font.OfSize(DefaultFontFamily, FontSize_Details);
        public static Font Small = Font.OfSize(DefaultFontFamily, FontSize_Details_Mini);
    }
}
