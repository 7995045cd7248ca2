/*
 * Describes a theme loaded from JSON: Resources groups a Colors set, a FontSizes set, a BackImages
 * pair and a Modified_At timestamp. Colors and BackImages are plain strings passed through as
 * received. FontSizes keeps each size as a comma-separated string and turns it, on read, into a
 * Xamarin.Forms Font chosen for the running platform. Those computed Font properties are
 * JsonIgnore, so they are never serialized.
 */
using Newtonsoft.Json;
using System;

namespace JalveTo.Models
{
    /// <summary>
    /// Every color is kept as the raw string from JSON; nothing here parses or validates it.
    /// </summary>
    public class Colors
    {
        public string brandTheme { get; set; }
        public string brandColor { get; set; }
        public string barBackgroundColor { get; set; }
        public string barTextColor { get; set; }
        public string backgroundColor_Light { get; set; }
        public string backgroundColor_Gray { get; set; }
        public string backgroundColor_LightGreen { get; set; }
        public string shadowColor { get; set; }
        public string color_Layer_White { get; set; }
        public string color_Layer_Black { get; set; }
        public string textColor_DefaultBlack { get; set; }
        public string textColor_DefaultWhite { get; set; }
        public string textColor_Highlighted { get; set; }
        public string textColor_LightGray { get; set; }
        public string textColor_Gray { get; set; }
        public string textColor_Theme { get; set; }
        public string textColor_Disabled { get; set; }
        public string textColor_DefaultBlue { get; set; }

    }

    /// <summary>
    /// Each raw size string must hold at least two comma-separated numbers, first then second, for
    /// example "18,16".
    /// </summary>
    public class FontSizes
    {
        public string fontSize_Heading { get; set; }
        public string fontSize_Options { get; set; }
        public string fontSize_Details { get; set; }
        public string fontSize_Details_Mini { get; set; }
        public string fontSize_Label { get; set; }

        [JsonIgnore]
        public Xamarin.Forms.Font FontSize_Heading
        {
            get
            {
                return Xamarin.Forms.Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Heading.Split(',')[0])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Heading.Split(',')[1])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Heading.Split(',')[0])));
            }
        }
        /// <summary>
        /// Same two-value rule as FontSize_Heading, read from fontSize_Options.
        /// </summary>
        [JsonIgnore]
        public Xamarin.Forms.Font FontSize_Options
        {
            get
            {
                return Xamarin.Forms.Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Options.Split(',')[0])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Options.Split(',')[1])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Options.Split(',')[0])));
            }
        }
        [JsonIgnore]
        public Xamarin.Forms.Font FontSize_Details
        {
            get
            {
                return Xamarin.Forms.Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details.Split(',')[0])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details.Split(',')[1])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details.Split(',')[0])));
            }
        }
        [JsonIgnore]
        public Xamarin.Forms.Font FontSize_Details_Mini
        {
            get
            {
                return Xamarin.Forms.Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details_Mini.Split(',')[0])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details_Mini.Split(',')[1])),
                                Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Details_Mini.Split(',')[0])));
            }
        }
        /// <summary>
        /// Same rule again for fontSize_Label; a null string here throws when the getter runs.
        /// </summary>
        [JsonIgnore]
        public Xamarin.Forms.Font FontSize_Label
        {
            get
            {
                return Xamarin.Forms.Device.OnPlatform(Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Label.Split(',')[0])),
                                 Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Label.Split(',')[1])),
                                 Xamarin.Forms.Font.SystemFontOfSize(Convert.ToDouble(fontSize_Label.Split(',')[0])));
            }
        }

    }

    public class BackImages
    {
        public string app_report_back { get; set; }
        public string simple_list_back { get; set; }
    }

    /// <summary>
    /// Root of the theme data. Modified_At is deserialized as a DateTime, so its JSON value must be
    /// a date Newtonsoft can convert.
    /// </summary>
    public class Resources
    {
        public Colors colors { get; set; }
        public FontSizes fontSizes { get; set; }
        public BackImages images { get; set; }
        public DateTime Modified_At { get; set; }

    }
}
