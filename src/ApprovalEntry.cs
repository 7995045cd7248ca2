/*
 * Holds one approval record that Json.NET fills and that a UI binds to. The "timeEntry" JSON value
 * goes through the object-typed _timeEntry setter, which accepts either a single object or an
 * array and stores it as the timeEntry list. HoursCount sums that list, and the week-start
 * properties parse timeEntryWeekStartDate again on each read. Only IsChecked raises
 * PropertyChanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalveTo
{
    public class ApprovalEntry: INotifyPropertyChanged
	{
        [JsonIgnore]
        private bool _isChecked;
        [JsonIgnore]
        public List<TimeEntry> timeEntry { get; set; }

        [JsonProperty("timeEntry")]
        public object _timeEntry
        {
            get { return timeEntry; }
            set
                {
                    // Values that are not JTokens, and tokens of other types such as null, leave
                    // timeEntry unchanged.
                    if (value is JToken)
                    {
                        JToken Dresult = value as JToken;
                        if (Dresult.Type == JTokenType.Array)
                        {
                            timeEntry = Dresult.ToObject<List<TimeEntry>>();
                        }
                        else if (Dresult.Type == JTokenType.Object) {
                            // A lone object is wrapped in a one-item list, so readers see a list
                            // for either JSON shape.
                            timeEntry = new List<TimeEntry> {  Dresult.ToObject<TimeEntry>() };
                        }
                    }
                }
        }
        public string timeEntryStatus { get; set; }
        public object empId { get; set; }
        public string projectId { get; set; }
        public string timeEntryWeekStartDate { get; set; }
        public string empDisplayName { get; set; }
        public string HoursCount {
            get {
                
                // For example, entries of 7.5 and 8 hours give "15.5 hrs".
                return timeEntry.Sum(item=>item.totalHours).ToString() + " hrs";
            }
            // The empty setter discards any assigned value, so an incoming HoursCount has no
            // effect.
            set { }
        }
        [JsonIgnore]
        public string WeekStartDateValue { 
            get {
                   string dateString = timeEntryWeekStartDate;
                    DateTime dt;
                    // Quoted slashes keep the output as dd/MM/yyyy whatever the culture's date
                    // separator. If parsing fails, up to the first ten characters are returned, or null
                    // for null.
                    if (DateTime.TryParse(dateString, out dt))
                    {
                        return dt.ToString("dd'/'MM'/'yyyy");
                    }
                    else
                    {
                        return dateString?.Substring(0, Math.Min(10, dateString.Length));
                    }

            }
        }

        [JsonIgnore]
        public DateTime WeekStartDate_date
        {
            get
            {
                // When parsing fails, convDate holds DateTime.MinValue, and that value is
                // returned.
                bool result = DateTime.TryParse(timeEntryWeekStartDate, out DateTime convDate);

                return convDate;
            }

        }

        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                // The event is raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("IsChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
