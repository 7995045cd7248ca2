/*
 * Help desk contact entries (email, chat ID, VoIP, mobile, PSTN, digital VoIP and location) held
 * in a list result. LocationLabel derives a short upper-case location tag for display and is left
 * out of JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class HelpDeskInfo
    {
        public string Email { get; set; }
        public string ChatId { get; set; }
        public string Voip { get; set; }
        public string Mobile { get; set; }
        public string PSTN { get; set; }
        public string DigitalVOIP { get; set; }
        public string Location { get; set; }

        [JsonIgnore]
        public string LocationLabel
        {
            get {
                // A null or empty location gives an empty label instead of throwing.
                if (!string.IsNullOrEmpty(Location))
                {
                    // Longer names keep their first three characters, upper-cased, with dots
                    // trimmed from the ends: "Chennai" gives "CHE", and "St. Louis" gives "ST."
                    // and then "ST".
                    if (Location.Length > 3)
                    {
                        return Location.Substring(0, 3).ToUpper().Trim('.');
                    }
                    else
                    {
                        // Lengths 2 and 3 use the first 2 characters; a single-character location
                        // uses that one character.
                        return Location.Substring(0, Location.Length > 1 ? 2 : 1).ToUpper().Trim('.');
                    }
                }
                else
                {
                    return "";
                }
            
            }
        }
    }
    public class HelpDeskInfoList
    {
        public List<HelpDeskInfo> HelpDeskInfoResult { get; set; }
    }
}
