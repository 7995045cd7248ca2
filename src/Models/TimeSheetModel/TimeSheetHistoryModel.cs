/*
 * Models the timesheet history JSON and the per-entry detail JSON. TimeSheetHistory wraps
 * TimeEntryHistoryResponse, which holds a page count and a list of TimeEntryHistory rows.
 * TimeHistoryDetails wraps TimeEntryDeatilsResponse, whose list of TimeEntryDetail is read through
 * an object-typed twin that accepts an array or a single object. JsonIgnore members format dates
 * and hours for display and add an IsComments flag that JSON never sets.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalveTo.Models.TimeSheetModel
{
    /// <summary>
    /// One history row. empId is typed object, so it takes whatever JSON value arrives, number or
    /// string.
    /// </summary>
    public class TimeEntryHistory
    {
        public string timeEntryComments { get; set; }
        public string timeEntryTypeCode { get; set; }
        public object empId { get; set; }
        public string timeEntryProjectType { get; set; }
        public string projectId { get; set; }
        public string timeEntryWeekStartDate { get; set; }
        public string timeEntryType { get; set; }
        public string timeentrystatus { get; set; }
        public int isBillable { get; set; }
        public string timeEntryDate { get; set; }
        public string empdDisplayName { get; set; }
        public double totalHours { get; set; }
        public string projectName { get; set; }
        public int totalRowCount { get; set; }
        public string timeEntrySource { get; set; }
        /// <summary>
        /// Convert.ToDateTime parses with the current culture and throws FormatException on text it
        /// cannot read, while null and empty give empty text. The result is the day, the
        /// abbreviated month name and the four-digit year, separated by spaces.
        /// </summary>
        [JsonIgnore]
        public string DateValues
        {
            get
            {
                if ((timeEntryDate != null) && (timeEntryDate != ""))
                {
                    DateTime dt = Convert.ToDateTime(timeEntryDate).Date;
                    return dt.ToString("dd MMM yyyy");
                }
                return string.Empty;
            }
        }
        [JsonIgnore]
        public string WeekStartDateValue
        {
            get
            {
                string inputDate = timeEntryWeekStartDate;
                DateTime dValue;
                // Unparsable text falls back to its first 10 characters; a shorter value is
                // returned whole.
                if (DateTime.TryParse(inputDate, out dValue))
                {
                    return dValue.ToString("dd'/'MM'/'yyyy");
                }
                else
                {
                    return inputDate?.Substring(0, Math.Min(10, inputDate.Length));
                }
            }
        }

        /// <summary>
        /// A failed parse, including null input, leaves TryParse's output at DateTime.MinValue, so
        /// an unreadable week start yields that value rather than an error.
        /// </summary>
        [JsonIgnore]
        public DateTime weekvalue
        {
            get
            {
                DateTime result;
                DateTime.TryParse(timeEntryWeekStartDate, out result);

                return result;

            }
        }
        /// <summary>
        /// A double's text is never empty, so hours always get the suffix, e.g. 7.5 gives "7.5 hrs"
        /// using the current culture's decimal separator, and 0 gives "0 hrs".
        /// </summary>
        [JsonIgnore]
        public string HoursValue
        {
            get
            {
                if (!string.IsNullOrEmpty(totalHours.ToString()))
                {
                    return totalHours.ToString() + " hrs";

                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Not read from JSON, and true on every new instance.
        /// </summary>
        [JsonIgnore]
        public bool IsComments { get; set; } = true;
    }

    public class TimeEntryHistoryResponse
    {
        public int totalPageCount { get; set; }
        public List<TimeEntryHistory> timeEntryHistory { get; set; }
    }

    public class TimeSheetHistory
    {
        public TimeEntryHistoryResponse timeEntryHistoryResponse { get; set; }
    }

    /// <summary>
    /// One entry of the detail reply, with in and out times as text. DateValues and HoursValue
    /// format the same way as in TimeEntryHistory.
    /// </summary>
    public class TimeEntryDetail
    {
        public string empOutTime { get; set; }
        public string timeEntryStatus { get; set; }
        public string timeEntryComments { get; set; }
        public int isBillable { get; set; }
        public string timeEntryDate { get; set; }
        public string timeEntryTypeDesc { get; set; }
        public string timeEntryTypeCode { get; set; }
        public string empInTime { get; set; }
        public double totalHours { get; set; }
        public string timeEntrySource { get; set; }
        /// <summary>
        /// Same rules as TimeEntryHistory.DateValues: null or empty gives empty text, and
        /// unreadable text makes Convert.ToDateTime throw.
        /// </summary>
        [JsonIgnore]
        public string DateValues
        {
            get
            {
                if ((timeEntryDate != null) && (timeEntryDate != ""))
                {
                    DateTime dt = Convert.ToDateTime(timeEntryDate).Date;
                    return dt.ToString("dd MMM yyyy");
                }
                return string.Empty;
            }
        }
        [JsonIgnore]
        public string HoursValue
        {
            get
            {
                if (!string.IsNullOrEmpty(totalHours.ToString()))
                {
                    return totalHours.ToString() + " hrs";

                }
                return string.Empty;
            }
        }
        [JsonIgnore]
        public bool IsComments { get; set; } = true;

    }

    public class TimeEntryDeatilsResponse
    {
        /// <summary>
        /// Filled only through the _timeEntryDetails setter.
        /// </summary>
        [JsonIgnore]
        public List<TimeEntryDetail> timeEntryDetails { get; set; }


        /// <summary>
        /// Bound to the timeEntryDetails key. An array is read as the list and a single object
        /// becomes a one-element list. Any other token, such as JSON null, leaves the list
        /// unchanged.
        /// </summary>
        [JsonProperty("timeEntryDetails")]
        public object _timeEntryDetails
        {
            get
            {
                return timeEntryDetails;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    var val = value as Newtonsoft.Json.Linq.JToken;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        timeEntryDetails = (val).ToObject<List<TimeEntryDetail>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        timeEntryDetails = new List<TimeEntryDetail> { val.ToObject<TimeEntryDetail>() };
                    }
                }
            }
        }
    }

    public class TimeHistoryDetails
    {
        public TimeEntryDeatilsResponse timeEntryDeatilsResponse { get; set; }
    }
}
