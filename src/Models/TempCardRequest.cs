/*
 * Describes temporary card requests. TempCardRequestList wraps TEMPCARDREQUEST records, each
 * carrying the employee, the card and PIN, the request, issue and return details, and the status.
 * TempID pairs an employee id with a name. Three read-only properties marked JsonIgnore format
 * dates for display and are recomputed on each read.
 */
using Newtonsoft.Json;
using JalveTo.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JalveTo.Models
{
    public class TempID
    {
        public string empId { get; set; }
        public string name { get; set; }
    }
    public class TEMPCARDREQUEST
    {
        /// <summary>
        /// Newtonsoft ignores REQ_ID in both directions, so it is neither written to nor filled
        /// from JSON and stays 0 on deserialized records.
        /// </summary>
        [JsonIgnore]
        public int REQ_ID { get; set; }
        public string EMP_ID { get; set; }
        public string TEMP_CARD_ID { get; set; }
        public string TEMP_PIN { get; set; }
        public DateTime REQUESTED_DATE { get; set; }
        public TimeZoneInfo UTCOFFSETVAL { get; set; }
        public double TimeZineOffSetTime { get; set; }
        public string REQUESTED_BY { get; set; }
        [JsonConverter(typeof(NullDateHandlerConverter))]
        public DateTime? ISSUED_DATE { get; set; }
        public string ISSUED_BY { get; set; }
        public DateTime? RETURNED_DATE { get; set; }
        public string RETURNED_BY { get; set; }
        public string ISSUED_LOCATION { get; set; }
        public string EMP_ACCOUNT { get; set; }
        public string EMP_PROJECT { get; set; }
        public string EMP_MANAGER { get; set; }
        public int CARD_STATUS_ID { get; set; }
        public DateTime? LOAD_TS { get; set; }
        public DateTime? UPD_TS { get; set; }
        public int STATUS_ID { get; set; }
        public string STATUS_DESC { get; set; }
        public string EMP_CONTACT { get; set; }
        public string EMP_LOCATION { get; set; }

        /// <summary>
        /// Returns empty text when ISSUED_DATE is null or DateTime.MinValue. Otherwise the date is
        /// printed and reparsed in the current culture, then formatted as dd/MM/yyyy with literal
        /// slashes. If reparsing fails, the first ten characters of the printed text are returned
        /// unchanged.
        /// </summary>
        [JsonIgnore]
        public string dateTimeOffset
        {
            get
            {
                if (ISSUED_DATE == DateTime.MinValue || ISSUED_DATE == null)
                {
                    return string.Empty;
                }
                else
                {
                    
                    var tempdateTime = ISSUED_DATE.ToString();
                    DateTime dateValue;
                    if (DateTime.TryParse(tempdateTime, out dateValue))
                    {
                        return dateValue.ToString("dd'/'MM'/'yyyy");

                    }
                    else
                    {
                        return tempdateTime?.Substring(0, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as dateTimeOffset, but for REQUESTED_DATE, which is non-nullable,
        /// so there is no empty case.
        /// </summary>
        [JsonIgnore]
        public string ReqdateTimeOffset
        {
            get
            {
                var tempdateTime = REQUESTED_DATE.ToString();
                DateTime dateValue;
                if (DateTime.TryParse(tempdateTime, out dateValue))
                {
                    return dateValue.ToString("dd'/'MM'/'yyyy");

                }
                else
                {
                    return tempdateTime?.Substring(0, 10);
                }
            }
        }
        /// <summary>
        /// Gives the three-letter upper-case month of REQUESTED_DATE, whatever the current culture.
        /// "MMMM" with the invariant culture gives "September", which is upper-cased to "SEPTEMBER"
        /// and cut to "SEP".
        /// </summary>
        [JsonIgnore]
        public string month
        {
            get
            {
                return REQUESTED_DATE.ToString("MMMM", CultureInfo.InvariantCulture).ToUpper().Substring(0, 3);
            }
        }
    }

    public class TempCardRequestList
    {
        public List<TEMPCARDREQUEST> TEMP_CARD_REQUEST { get; set; }
    }

   
}
