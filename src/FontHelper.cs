/*
 * Holds one-character strings for file types, search, filter and a currency symbol; the fields are
 * static and writable, and the glyph each shows depends on the font of the label using it.
 */
namespace JalveTo
{
    public class FontHelper
    {
        public static string Search = "\uF002";
        public static string Filter = "\uF0B0";
        public static string Rupee = "\uF156";

        public static string File_pdf = "\uF1C1";
        public static string File_txt = "\uF0F6";
        public static string File_img = "\uF1C5";
        public static string File_default = "\uF016";
        public static string File_word = "\uF1C2";
        public static string File_excel = "\uF1C3";
    }
}
