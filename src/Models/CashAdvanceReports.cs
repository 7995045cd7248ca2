/*
 * Models a cash advance report response as nested JSON: a root object, a collection wrapper and a
 * list of report rows. The wrapper's object-typed property takes whatever token the JSON holds
 * under CashAdvance_SelectOutput. It turns either an array or a single object into the same list,
 * so callers always read a List. Properties marked JsonIgnore are derived in memory for display: a
 * shortened comment, a short name and a day/month/year date string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class CashAdvance_SelectOutput
    {
        public string EMPLOYEE_EMAIL { get; set; }

        public string EMPLOYEE_PHOTO { get; set; }

        public string CURRENCY_CD { get; set; }

        public string ADVANCE_ID { get; set; }

        public string RESUBMISSION_DATE { get; set; }

        public string NAME_DISPLAY { get; set; }

        public string COMMENTS { get; set; }

        /// <summary>
        /// Gives at most the first 125 characters. A 300-character comment gives 125 and a
        /// 40-character comment is returned whole. COMMENTS must not be null.
        /// </summary>
        [JsonIgnore]
        public string COMMENTS_MODIFIED
        {
            get
            {
                string commentsData = COMMENTS;
                return commentsData.Substring(0, Math.Min(commentsData.Length, 125));
            }
        }
        public string t0_ADVANCE_ID { get; set; }

        public string TOTAL_AMT { get; set; }

        public string EMP_HOME_PROJECT { get; set; }

        public string CREATION_DATE { get; set; }

        public string ADVANCE_STATUS { get; set; }

        public string EMPLOYEE_DESIGNATION { get; set; }

        /// <summary>
        /// The conversion of the incoming value is left to DateObjConverter.
        /// </summary>
        [JsonConverter(typeof(DateObjConverter))]
        public DateTime SUBMISSION_DATE { get; set; }

        /// <summary>
        /// The quoted slashes make '/' a literal separator whatever the culture. Day 4 of month 5
        /// gives 04/05/ followed by the four-digit year.
        /// </summary>
        [JsonIgnore]
        public string SUBMISSION_DATE_label
        {
            get
            {
                return SUBMISSION_DATE.ToString("dd'/'MM'/'yyyy");
            }

        }
        /// <summary>
        /// A name over 25 characters is cut to 25 and "..." is added, so a 30-character name
        /// becomes 28 characters. Names of 25 or fewer are unchanged. NAME_DISPLAY must not be
        /// null.
        /// </summary>
        [JsonIgnore]
        public string NAME_DISPLAY_LABEL
        {
            get
            {
                if (NAME_DISPLAY.Length > 25)
                {
                    return NAME_DISPLAY.Substring(0, 25) + "...";
                }
                else
                {
                    return NAME_DISPLAY;
                }
            }
        }

        public string BUSINESS_UNIT { get; set; }

        public string EMP_ID { get; set; }

        public string ADVANCE_NAME { get; set; }

        public string EMPLID { get; set; }

        public string APPROVER_ID { get; set; }

        public string BUSINESS_PURPOSE { get; set; }

        public string EMPLOYEE_PHONE { get; set; }
    }

    public class CashAdvance_SelectOutputCollection
    {
        /// <summary>
        /// This list is ignored by JSON and is filled only through the object-typed property below.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<CashAdvance_SelectOutput> CashAdvance_SelectOutput { get; set; }

        /// <summary>
        /// Declared as object, so Json.NET hands the setter the raw JToken. Serializing writes the
        /// list back under the same key.
        /// </summary>
        [JsonProperty("CashAdvance_SelectOutput")]
        public object _CashAdvance_SelectOutput
        {
            get
            {
                return CashAdvance_SelectOutput;
            }
            set
            {
                // Tokens that are neither an array nor an object, such as a JSON null, leave the
                // list as it was.
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    Newtonsoft.Json.Linq.JToken value1 = (Newtonsoft.Json.Linq.JToken)value;
                    if (value1.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        CashAdvance_SelectOutput = value1.ToObject<List<CashAdvance_SelectOutput>>();
                    }
                    else if (value1.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        // A single report row arrives as a bare object, so it is wrapped in a
                        // one-item list.
                        List<CashAdvance_SelectOutput> TempList = new List<CashAdvance_SelectOutput>();

                        CashAdvance_SelectOutput objleave_reviewOutput = value1.ToObject<CashAdvance_SelectOutput>();
                        TempList.Add(objleave_reviewOutput);

                        CashAdvance_SelectOutput = TempList;
                    }
                }

            }
        }

    }

    public class CashAdvanceReportsRootObject
    {
        public CashAdvance_SelectOutputCollection CashAdvance_SelectOutputCollection { get; set; }
    }
}
