/*
 * Models an expense-sheet list payload. Expense holds a PSExpenseSheetCollection, whose setter
 * takes the JSON "PSExpenseSheetHdrData" element as either an array or a single object and turns
 * it into a list of header records. Each PSExpenseSheetHdrData carries sheet and employee fields
 * plus display helpers: a formatted submission date, a name shortened for display and a photo that
 * falls back to CommonSettings.anonymousImage.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalveTo.Models;


namespace JalveTo.Models
{
    public class PSExpenseSheetHdrData
    {
        public string EMPLOYEE_EMAIL { get; set; }
        public string CURRENCY_CD { get; set; }
        public string NAME_DISPLAY { get; set; }
        public string COMMENTS { get; set; }
        public string COUNTRY { get; set; }
        public string OPRID_ENTERED_BY { get; set; }
        public double TOTAL_AMT { get; set; }
        public string EMP_HOME_PROJECT { get; set; }
        public string EMPLOYEE_DESIGNATION { get; set; }
        public string EMPLOYEE_PHOTO { get; set; }
        /// <summary>
        /// The submission date is read and written through DateObjConverter rather than Json.NET's
        /// default date handling.
        /// </summary>
        [JsonConverter(typeof(DateObjConverter))]
        public DateTime SUBMISSION_DATE { get; set; }
        public string TXN_LOCATION { get; set; }
        public int ADVANCE_AMT { get; set; }
        public string BUSINESS_UNIT_GL { get; set; }
        public ExpenseDocuments ExpenseDocuments { get; set; }
        public string SHEET_STATUS { get; set; }
        public string EMPLID { get; set; }
        public string CREATION_DT { get; set; }
        public ExpenseLines ExpenseLines { get; set; }
        public string SHEET_NAME { get; set; }
        public string BUSINESS_PURPOSE { get; set; }
        public string SHEET_ID { get; set; }
        public string EMPLOYEE_PHONE { get; set; }

        [JsonIgnore]
        public string SUBMISSION_DATE_label
        {
            get
            {
                // The quoted slashes make the separator literal, so the result is always
                // day/month/four-digit year with "/" whatever the current culture uses.
                return SUBMISSION_DATE.ToString("dd'/'MM'/'yyyy");
            }
        }

        /// <summary>
        /// Not marked JsonIgnore, so it is serialized along with the data; it expects NAME_DISPLAY
        /// to be set, and a 20-character name comes back as its first 15 characters plus "...", 18
        /// in all.
        /// </summary>
        public string NAME_DISPLAY_LABEL
        {
            get
            {
                if (NAME_DISPLAY.Length > 15)
                {
                    return NAME_DISPLAY.Substring(0, 15) + "...";
                }
                return NAME_DISPLAY;
            }
        }

        [JsonIgnore]
        public string EmpPhoto
        {
            get
            {
                // Only an empty string falls back to the anonymous image; a null photo is returned
                // as null.
                if (EMPLOYEE_PHOTO != "")
                {
                    return EMPLOYEE_PHOTO;
                }
                return CommonSettings.anonymousImage;
            }
        }
    }

    public class PSExpenseSheetCollection
    {
        /// <summary>
        /// Typed as object so Json.NET hands the raw token to the setter, which can then accept
        /// both payload shapes under the same element name.
        /// </summary>
        [JsonProperty("PSExpenseSheetHdrData")]
        public object _PSExpenseLines
        {
            get
            {
                return PSExpenseSheetHdrData;
            }
            set
            {
                if (value is List<PSExpenseLines>)
                {
                    PSExpenseSheetHdrData = value as List<PSExpenseSheetHdrData>;
                }
                else if (value is JToken)
                {
                    JToken token = value as JToken;
                    // A token is tried as an array first; if that conversion throws because the
                    // element is a single object, that one record is wrapped in a one-element
                    // list, and other values leave the list unchanged.
                    try
                    {
                        PSExpenseSheetHdrData = token.ToObject<List<PSExpenseSheetHdrData>>();
                    }
                    catch (Exception)
                    {
                        PSExpenseSheetHdrData = new List<PSExpenseSheetHdrData>() { token.ToObject<PSExpenseSheetHdrData>() };
                    }
                }
            }
        }

        /// <summary>
        /// The typed list that callers read; excluded from JSON so the element is only mapped
        /// through _PSExpenseLines.
        /// </summary>
        [JsonIgnore]
        public List<PSExpenseSheetHdrData> PSExpenseSheetHdrData { get; set; }
    }

    public class Expense
    {
        public PSExpenseSheetCollection PSExpenseSheetCollection { get; set; }
    }
}
