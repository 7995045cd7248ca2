/*
 * Holds one time-sheet row that is serialized to and from JSON, together with UI-only state that
 * is marked JsonIgnore and raises PropertyChanged for bound views. The serialized fields
 * (totalHours, isBillable, timeEntryDate, startTime, endTime) are the stored values, and several
 * ignored properties convert them into display or editing forms. Editing StartTime or EndTime
 * reads TotalWorkuration1, which can turn the two times into an hour count. That count then flows
 * through TotalWorkduration into totalHours and the editable text. Reading TotalWorkuration1 also
 * clears the shared App.isTimerChange flag, so each flag set allows one recalculation.
 */
namespace JalveTo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Newtonsoft.Json;
    using JalveTo.Models;

    public class TimeEntry : INotifyPropertyChanged
    {
        private int _taskIndex;

        [JsonIgnore]
        public int taskIndex
        {
            get
            {
                return this._taskIndex; // returns the property value
            }
            set
            { // takes the implicit value argument and sets the property
                this._taskIndex = value;
                // Only taskIndex and a few other properties notify, so bindings to plain
                // auto-properties see changes only when the whole row is refreshed.
                OnPropertyChanged("taskIndex");
            }
        }

        [JsonIgnore]
        public bool isTaskListChange { get; set; }
        public string task
        {
            get; set;
        }

        public string Task
        {

            get; set;
        }
        public string timeEntryDate
        {
            get; set;
        }
        public string employeeId
        {
            get; set;
        }
        public string projectId
        {
            get; set;
        }
        public double totalHours
        {
            get; set;
        }
        public string timeEntryType
        {
            get; set;
        }
        public string timeEntryWeekStartDate
        {
            get; set;
        }
        public string approverId
        {
            get; set;
        }
        public string approverName
        {
            get; set;
        }
        public string timeEntryStatus
        {
            get; set;
        }
        public string timeEntryItemType
        {
            get; set;
        }
        public string timeEntrySource
        {
            get; set;
        }
        public string submissionStatus
        {
            get; set;
        }
        public string empid
        {
            get; set;
        }
        public string empId
        {
            get; set;
        }
        public string timeEntryWeek
        {
            get; set;
        }
        public string timeEntrySItemType
        {
            get; set;
        }
        public string endTime
        {
            get; set;
        }
        public string startTime
        {
            get; set;
        }
        public int isBillable
        {
            get; set;
        }
        public string comments
        {
            get; set;
        }
        public string taskDesc
        {
            get; set;
        }
        [JsonIgnore]
        public bool TempBillable
        {

            get
            {
                // Assigning through the IsBillableTM setter, not just its field, writes isBillable
                // back as 0 or 1 and raises "IsBillableTM" every time this getter is read.
                return this.IsBillableTM = isBillable == 0 ? false : true;
            }
        }
        private bool isBillableTM;
        [JsonIgnore]
        public bool IsBillableTM
        {

            get
            {
                // isBillable is the source of truth, so any nonzero value reads as true and the
                // cached field is refreshed on each get.
                return isBillableTM = isBillable == 0 ? false : true;
            }
            set
            {
                isBillableTM = value;
                // Maps the bool back to the serialized int, so false gives 0 and true gives 1.
                if (!isBillableTM)
                {
                    this.isBillable = 0;
                }
                else
                {
                    this.isBillable = 1;
                }
                OnPropertyChanged("IsBillableTM");
            }
        }
        [JsonIgnore]
        public int RowId { get; set; }

        [JsonIgnore]
        public string Day { get; set; }

        [JsonIgnore]
        public double RowHeight { get; set; }

        [JsonIgnore]
        public DateTime StartWeek { get; set; }

        [JsonIgnore]
        public DateTime EndWeek { get; set; }

        [JsonIgnore]
        public DateTime Date { get; set; }

        [JsonIgnore]
        public DateTime? StartDate
        {
            get
            {
                // Null or empty yields null; other text is parsed by Convert.ToDateTime with the
                // current culture, and the time of day is dropped.
                if (timeEntryDate != null && timeEntryDate != "")
                {
                    return Convert.ToDateTime(timeEntryDate).Date;
                }
                else
                {
                    return null;
                }
            }
        }

        [JsonIgnore]
        public string ImageName { get; set; } = Config.GetMoreImageName;

        [JsonIgnore]
        public List<string> Category { get; set; }

        [JsonIgnore]
        public string commentsImg { get; set; } = Config.GetCommentImageName;

        [JsonIgnore]
        public bool IsComments { get; set; } = true;

        private TimeSpan startTimeDay;
        [JsonIgnore]
        public TimeSpan StartTime
        {
            get
            {
                return startTimeDay;
            }
            set
            {
                startTimeDay = value;

                // Reading TotalWorkuration1 here is for its side effect: it may recalculate and
                // store the duration from the new start time.
                if (startTimeDay.TotalHours >= 0)
                {
                    //Calculation Total Hours here --
                    var durtion = TotalWorkuration1;

                }
            }
        }

        private TimeSpan endTimeDay;
        [JsonIgnore]
        public TimeSpan EndTime
        {
            get
            {
                return endTimeDay;
            }
            set
            {
                // The guard tests the end time already stored, before assignment; after storing,
                // the recalculation runs only when the new value lies between 0 and 24 hours.
                if (endTimeDay.TotalHours <= 24)
                {
                    endTimeDay = value;

                    if (endTimeDay.TotalHours >= 0 && endTimeDay.TotalHours <= 24)
                    {
                        //Calculation Total Hours here --
                        var durtion = TotalWorkuration1;
                    }
                }
            }
        }

        [JsonIgnore]
        public TimeSpan Starttime_db
        {
            get
            {
                TimeSpan different;
                // When parsing fails the out value stays TimeSpan.Zero, so bad or missing text
                // reads as midnight; for example "09:30" gives 9 hours 30 minutes.
                TimeSpan.TryParse(startTime, out different);
                return different;
            }
        }

        [JsonIgnore]
        public TimeSpan Endtime_db
        {
            get
            {
                TimeSpan different;
                TimeSpan.TryParse(endTime, out different);
                return different;
            }
        }

        [JsonIgnore]
        public string Duration { get; set; }

        [JsonIgnore]
        public bool isDurCalNeeded { get; set; }

        [JsonIgnore]
        public double CalculatedDuration { get; set; }

        [JsonIgnore]
        public bool IsEditablePicker { get; set; }

        private string totalWorkdurationString;

        [JsonIgnore]
        public bool IsEditable { get; set; } = true;

        [JsonIgnore]
        public string TaskText { get; set; } = "Project Task";

        [JsonIgnore]
        public string TaskPlaceholder { get; set; } = "Select task";
        [JsonIgnore]
        public string SelectedCategory { get; set; }

        [JsonIgnore]
        public List<string> TaskList { get; set; }

        [JsonIgnore]
        public string SelectedTask { get; set; }

        private double totalWorkduration;

        [JsonIgnore]
        public int IsvalidCategory { get; set; } = 1;

        [JsonIgnore]
        public double TotalWorkuration1
        {
            get
            {
                // A recalculation happens only when both times are within 0–24 hours and
                // App.isTimerChange is set; otherwise the stored totalHours is reused.
                if (StartTime.TotalHours >= 0 && EndTime.TotalHours >= 0 && EndTime.TotalHours <= 24 && StartTime.TotalHours <= 24 && App.isTimerChange)
                {
                    // Formatting each TimeSpan and parsing it as a DateTime places both times on
                    // the same day so they can be subtracted.
                    DateTime starttime = DateTime.Parse(StartTime.ToString());
                    DateTime endTime = DateTime.Parse(EndTime.ToString());
                    // An end earlier than the start is read as crossing midnight; for example
                    // start 22:00 and end 02:00 becomes end plus one day, giving 4.0 hours.
                    if (starttime > endTime)
                    {
                        endTime = endTime.AddDays(1);
                    }
                    TimeSpan timeSpan = endTime.Subtract(starttime);
                    var result = timeSpan.TotalHours;
                    TotalWorkduration = Math.Round(result, 2);
                    // Clearing the shared flag makes later reads fall back to totalHours until
                    // some other code sets the flag again.
                    App.isTimerChange = false;
                }
                else
                {
                    TotalWorkduration = this.totalHours;
                }
                // Passing through the TotalWorkdurationString setter parses the number back and
                // raises both duration notifications.
                this.TotalWorkdurationString = this.TotalWorkduration.ToString();
                return TotalWorkduration;

            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached the event is null, so the check avoids invoking a null
            // delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [JsonIgnore]
        public double TotalWorkduration
        {
            get
            {
                return totalWorkduration;
            }
            set
            {
                totalWorkduration = value;
                // totalHours, the serialized field, is always rounded to two decimals; for example
                // 7.456 is stored as 7.46 while the unrounded value stays in totalWorkduration.
                this.totalHours = Math.Round(this.totalWorkduration, 2);
                // The backing field is written directly, so this sets the text without re-entering
                // the string setter's parsing.
                totalWorkdurationString = totalHours.ToString();
                OnPropertyChanged("TotalWorkduration");
            }
        }
        [JsonIgnore]
        public string TotalWorkdurationString
        {
            get
            {
                return totalWorkdurationString;
            }
            set
            {
                // Null or empty input is ignored and leaves the previous text and hours in place.
                if (!string.IsNullOrEmpty(value))
                {
                    this.totalWorkdurationString = value;
                    // Text with a decimal point that ends in "." or "0", such as "7." or "7.50",
                    // is kept as typed without parsing, so the hours stay unchanged during partial
                    // input; "10", which has no point, is still parsed.
                    if (TotalWorkdurationString.Contains("."))
                    {
                        if (TotalWorkdurationString.EndsWith(".") || TotalWorkdurationString.EndsWith("0"))
                            return;
                    }
                    double parsedHours;
                    // Unparseable text stays stored as typed, but the hours are left unchanged and
                    // no notification is raised.
                    if (!double.TryParse(value, out parsedHours))
                        return;
                    // Parsing succeeded, so the TotalWorkduration setter overwrites the text with
                    // the rounded totalHours; for example "7.456" becomes "7.46".
                    TotalWorkduration = parsedHours;
                    OnPropertyChanged("TotalWorkdurationString");
                }
            }
        }

        [JsonIgnore]
        public string DateValues
        {
            get
            {
                if (timeEntryDate != null && timeEntryDate != "")
                {
                    var dates = Convert.ToDateTime(timeEntryDate).Date;
                    // The pattern gives a two-digit day, an abbreviated month name from the
                    // current culture, and a four-digit year.
                    return dates.ToString("dd MMM yyyy");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string HoursValue
        {
            get
            {
                if (!string.IsNullOrEmpty(totalHours.ToString()))
                {
                    // Uses the rounded serialized total with the default double formatting; for
                    // example 7.5 becomes "7.5 hrs".
                    return totalHours.ToString() + " hrs";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string CommentsImg
        {
            get
            {
                return commentsImg;
            }
            set
            {
                // Null or empty values are ignored, so the image defaults from Config unless a
                // real name is supplied; a change notifies under "CommentsImg" while the storage
                // is the commentsImg property.
                if (!string.IsNullOrEmpty(value))
                {
                    commentsImg = value;

                    OnPropertyChanged("CommentsImg");
                }
            }

        }
    }
}
