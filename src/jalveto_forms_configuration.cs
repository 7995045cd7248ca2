/*
 * Holds one forms-configuration record with an id, an effective date, several month and day
 * counts, and audit fields.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo
{
    public class jalveto_forms_configuration
    {
        public int id { get; set; }
        public DateTime effective_date { get; set; }
        public int date_range_in_months { get; set; }
        public int supervisor_enable_months { get; set; }
        public int enable_onboard_days { get; set; }
        public int expire_onboard_months { get; set; }

        public DateTime created_date { get; set; }
        public string created_by { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }
        /// <summary>
        /// The effective date, formatted as zero-padded year/month/day and kept out of serialized
        /// JSON; in .NET the '/' follows the culture's date separator.
        /// </summary>
        [JsonIgnore]
        public string Effective_date { get
            {
                return effective_date.ToString("yyyy/MM/dd");
            }
        }
    }
}
