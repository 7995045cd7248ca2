/*
 * Holds one employee's time entries for a project week as JSON-mapped data, plus display helpers:
 * the week start date as day/month/year, the summed hours with a unit suffix, and a checked flag
 * that notifies bound views through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace JalveTo.Models.TimeSheetModel
{
    public class TimeManagementHistory : INotifyPropertyChanged
    {

        public List<TimeEntryHistory> timeEntryHistory { get; set; }
        public object empId { get; set; }

        public string projectId { get; set; }
        public string timeEntryWeekStartDate { get; set; }
        public string empdDisplayName { get; set; }

        [JsonIgnore]
        public string WeekStartDateValue
        {
            get
            {
                string val = timeEntryWeekStartDate;
                DateTime dt;
                if (DateTime.TryParse(val, out dt))
                {
                    // Quoted slashes stay literal '/' whatever the current culture's date
                    // separator is.
                    return dt.ToString("dd'/'MM'/'yyyy");
                }
                // Text that does not parse is cut to at most its first ten characters; null stays null.
                return val?.Substring(0, Math.Min(10, val.Length));
            }
        }
        [JsonIgnore]
        public DateTime weekvalue
        {
            get
            {
                DateTime dt;

                // When the text is null or unparsable, dt keeps DateTime.MinValue and that is
                // returned.
                DateTime.TryParse(timeEntryWeekStartDate, out dt);
               
                return dt;
            }
        }
        public string HoursCount
        {
            get
            {
                // Sum throws on a null timeEntryHistory; entries of 4 and 3.5 hours give "7.5
                // hrs".
                return timeEntryHistory.Sum(item => item.totalHours).ToString() + ' ' + "hrs";
            }
            // The value is discarded, so deserialization or bindings writing HoursCount change
            // nothing.
            set { }
        }
        [JsonIgnore]
        bool _isChecked;

        [JsonIgnore]
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                // Raised after storing, so listeners read the new value.
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
