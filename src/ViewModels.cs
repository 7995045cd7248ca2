/*
 * Classes shaped for Newtonsoft.Json payloads, plus display-only properties and two Xamarin.Forms
 * value converters for bindings. Wrapper classes (the ...List, ...Data and ...Response types) hold
 * one property whose name is the JSON key, so the nesting of classes mirrors the nesting of the
 * payload. Properties marked JsonIgnore turn raw fields into screen text, such as short status
 * codes, initials, formatted dates, swipe times shifted by an offset and duration labels.
 * SwipeDataRecord.DurationColor produces the same color names that DurationColorConv's cases
 * match, and SwipeFrameColorConv maps a day-type string to a fixed color.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
namespace JalveTo
{
    /// <summary>
    /// Menu entry with three title parts and a hex color string for each; the JsonIgnore Color
    /// properties below give the colors used for display.
    /// </summary>
    public class CRMMenus
    {
        public String HeaderName { get; set; }
        public String MenuTitleFirst { get; set; }
        public String MenuTitleMiddle { get; set; }
        public String MenuTitleLast { get; set; }
        public String MTFColour { get; set; }
        public String MTMColour { get; set; }
        public String MTLColour { get; set; }
        public String Link { get; set; }

        /// <summary>
        /// Comes from the application resource dictionary under the key LableTextColor, not from
        /// MTFColour. The indexer throws if the key is missing, and the cast throws if the value
        /// isn't a Color.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Color TextColorMTF
        {
            get
            {
                return (Color)App.Current.Resources["LableTextColor"];
                
            }
        }

        /// <summary>
        /// Parses MTMColour through Color.FromHex each time it is read; nothing is cached, so
        /// changing MTMColour changes the result at once.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Color TextColorMTM
        {
            get
            {
                return Color.FromHex(MTMColour);
            }
        }
        /// <summary>
        /// Same as TextColorMTM, but for MTLColour.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Color TextColorMTL
        {
            get
            {
                return Color.FromHex(MTLColour);
            }
        }
    }
    /// <summary>
    /// Root of the menu response; CRMMenuList is the JSON key that holds the entries.
    /// </summary>
    public class CRMMenuResponse
    {
        public List<CRMMenus> CRMMenuList { get; set; }
    }

    public class EmployeeWeeklyReport
    {
        public int id { get; set; }
        public string employee_id { get; set; }
        public string employee_name { get; set; }
        public DateTime week_start_dt { get; set; }
        public DateTime week_end_dt { get; set; }
        public string week_desc { get; set; }
        public string form_status { get; set; }
        public string category { get; set; }
        public string selected_ans_desc { get; set; }
        public DateTime created_date { get; set; }
        public string created_by { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }
        /// <summary>
        /// Takes the first two characters of form_status, uppercases them and trims dots at either
        /// end, so "submitted" gives "SU" and "A." gives "A". A null or empty status gives an empty
        /// string, and the string must hold at least two characters for Substring to succeed.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string C_StatusName
        {
            get
            {
                if (!string.IsNullOrEmpty(form_status))
                {
                    return form_status.Substring(0, 2).ToString().ToUpper().Trim('.');
                }
                return "";
            }
        }
        /// <summary>
        /// ToShortDateString follows the current culture of the device, so the pattern differs
        /// between locales.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string WeekStartDate
        {
            get
            {
                return this.week_start_dt.ToShortDateString();
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string WeekEndDate
        {
            get
            {
                return this.week_end_dt.ToShortDateString();
            }
        }
    }

    /// <summary>
    /// Wrapper whose property name is the JSON key for the list of weekly rows.
    /// </summary>
    public class EmployeeWeeklyReportList
    {
        public List<EmployeeWeeklyReport> jalveto_weekly_data { get; set; }
    }

    /// <summary>
    /// Error details from a failure payload; ErrorMessage wraps it under the key error.
    /// </summary>
    public class Error
    {
        public string errorDescription { get; set; }
        public string errorMessage { get; set; }
        public string errorCode { get; set; }
        public string exception { get; set; }
    }
    public class ErrorMessage
    {
        public Error error { get; set; }
    }

    /// <summary>
    /// Wraps the same Error under CreateAbsenceStatus, so AbsenceError matches a payload where the
    /// error sits one level deeper than in ErrorMessage.
    /// </summary>
    public class CreateAbsenceStatus
    {
        public Error error { get; set; }
    }

    public class AbsenceError
    {
        public CreateAbsenceStatus CreateAbsenceStatus { get; set; }
    }

    public class LineItem
    {
        public int Line_NBR { get; set; }
        public string actionnamea { get; set; }
        public string LINE_STATUS { get; set; }
    }

    public class Lines
    {
        public List<LineItem> LineItem { get; set; }
    }

    /// <summary>
    /// Body of an approval request with identifiers, the chosen action, comments, and per-line
    /// actions held in Lines.LineItem; ExpenseApproval wraps it under the key EA.
    /// </summary>
    public class EA
    {
        public string SheetId { get; set; }
        public string ApprId { get; set; }
        public string actionname { get; set; }
        public string appclassmethod { get; set; }
        public string comments { get; set; }
        public Lines Lines { get; set; }
    }

    public class ExpenseApproval
    {
        public EA EA { get; set; }
    }

    public class ExpenseResult
    {
        public bool Success { get; set; }
    }



    /// <summary>
    /// Nothing here keeps attach_count in step with Attachments.Count; both are set independently.
    /// </summary>
    public class ExpenseReport
    {
        public string name { get; set; }
        public string photopath { get; set; }
        public string phone { get; set; }
        public string id { get; set; }

        public int attach_count { get; set; }

        public List<Attachment> Attachments { get; set; }
        public string date { get; set; }

        public double cost { get; set; }

        public double employee_expense { get; set; }

        public double cash_advance_applied { get; set; }

        public double due_employee { get; set; }
    }


    public class HiringManagerFeedbackSubmit
    {
        public int week_id { get; set; }

        public string employee_id { get; set; }
        public string employee_name { get; set; }
        public string quest_set_id { get; set; }
        public int quest_no { get; set; }
        public string selected_ans_desc { get; set; }
        public string supervisor_name { get; set; }
        public string supervisor_id { get; set; }
        public DateTime created_date { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }
    }
    
    
    /// <summary>
    /// IsCurrentWeek and IsPrevioussWeek are plain settable flags, with no check that at most one
    /// is true.
    /// </summary>
    public class HiringManagerReport
    {
        public string Status { get; set; }
        public string WeeklyDescription { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }

        public bool IsCurrentWeek { get; set; }

        public bool IsPrevioussWeek { get; set; }

        /// <summary>
        /// Same two-character rule as EmployeeWeeklyReport.C_StatusName, applied to Status.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string C_StatusName
        {
            get
            {
                if (!string.IsNullOrEmpty(Status))
                {
                    return Status.Substring(0, 2).ToString().ToUpper().Trim('.');
                }
                return "";
            }
        }

    }

    /// <summary>
    /// Wrapper whose JSON key CandidateReportResult holds the week rows.
    /// </summary>
    public class FeedbackweekList
    {
        public List<HiringManagerReport> CandidateReportResult { get; set; }
    }

    public class iSloveRequestApprovalTemp
    {
        public string RequestId { get; set; }
        public DateTime SubmitedDate { get; set; }
    }
    public class MenuItem
    {
        public string Title { get; set; }
        public int count { get; set; }
        /// <summary>
        /// True only when count is above zero, so zero or a negative count hides the icon. It is
        /// not marked JsonIgnore, so Newtonsoft writes it when serializing and skips it when
        /// reading, since it has no setter.
        /// </summary>
        public bool ShowNotificationIcon
        {
            get
            {
                if (count > 0)
                    return true;
                else
                    return false;
            }
        }
    }
    public class OnBoardFeedBack
    {
        public string employee_ID { get; set; }
        public string employee_name { get; set; }
        public string quest_set_ID { get; set; }
        public int quest_no { get; set; }
        public string selected_ans_desc { get; set; }
        public DateTime created_date { get; set; }
        public string created_by { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }

    }
    public class OnBoardFeedBackList
    {
        /// <summary>
        /// Wrapper whose property name is the JSON key for the answer rows.
        /// </summary>
        public List<OnBoardFeedBack> jalveto_onboarding_exp { get; set; }
    }
    
    public class SupervisorReportee
    {
        public string SUPERVISOR_NAME { get; set; }

        public string EMP_MIDDLE_NAME { get; set; }
        public string EMP_EMAIL { get; set; }

        /// <summary>
        /// Read and written through Models.DateObjConverter instead of Newtonsoft's default date
        /// handling.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Models.DateObjConverter))]
        public DateTime EMP_DOJ { get; set; }
        public string EMP_CURRENT_LOC { get; set; }

        public string EMP_ID { get; set; }

        public string EMP_LAST_NAME { get; set; }

        /// <summary>
        /// Backing store for EMP_PHOTO. Because it is a public field, assigning it directly skips
        /// the fallback that the setter applies.
        /// </summary>
        public string empPhoto;
        public string EMP_PHOTO 
        {
            get
            {
                return this.empPhoto;
            }
            set
            {
                // A null or empty value is replaced with CommonSettings.anonymousImage, so an
                // empty photo still shows an image. If the JSON has no EMP_PHOTO key, the setter
                // never runs and the field stays null.
                if(String.IsNullOrEmpty(value))
                {
                    this.empPhoto = CommonSettings.anonymousImage;
                }
                else
                {
                    this.empPhoto = value;
                }
            }
        }

        public string EMP_FIRST_NAME { get; set; }

        /// <summary>
        /// Joins the first and last name with one space. A null part concatenates as empty, so a
        /// missing last name leaves a trailing space.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string EMP_NAME {
            get
            {
                return EMP_FIRST_NAME + " " + EMP_LAST_NAME;
            }
        }
        /// <summary>
        /// Round-trips EMP_DOJ through its current-culture string and DateTime.TryParse, then
        /// prints day/month/year with quoted slashes, so the separator is a slash in every culture:
        /// day 5 of month 3 prints as 05/03 followed by the year. If parsing fails, the first ten
        /// characters of the string are returned.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string DOJ {
            get
            {
                string doj = EMP_DOJ.ToString();
                if (doj != "")
                {
                    DateTime dateToRet;
                    if (DateTime.TryParse(doj, out dateToRet))
                    {
                        return dateToRet.ToString("dd'/'MM'/'yyyy");
                    }
                    return doj?.Substring(0, 10);
                }
                return "--";
            }
        }
    }
    public class SupervisorReporteesList
    {
        public List<SupervisorReportee> SupervisorReportee { get; set; }
    }

    /// <summary>
    /// SupervisorReporteesData, then SupervisorReporteesList, then SupervisorReportee mirrors a
    /// payload where the reportee array sits two keys deep.
    /// </summary>
    public class SupervisorReporteesData
    {
        public SupervisorReporteesList SupervisorReporteesList { get; set; }
    }

    /// <summary>
    /// Same fields, display properties and JSON key as EmployeeWeeklyReport. The two are separate
    /// types, so a change to one does not carry over to the other.
    /// </summary>
    public class SupervisorWeeklyFeedback
    {
        public int id { get; set; }
        public string employee_id { get; set; }
        public string employee_name { get; set; }
        public DateTime week_start_dt { get; set; }
        public DateTime week_end_dt { get; set; }
        public string week_desc { get; set; }
        public string form_status { get; set; }
        public string category { get; set; }
        public string selected_ans_desc { get; set; }
        public DateTime created_date { get; set; }
        public string created_by { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string C_StatusName
        {
            get
            {
                if (!string.IsNullOrEmpty(form_status))
                {
                    return form_status.Substring(0, 2).ToString().ToUpper().Trim('.');
                }
                return "";
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string WeekStartDate
        {
            get
            {
                return this.week_start_dt.ToShortDateString();
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string WeekEndDate
        {
            get
            {
                return this.week_end_dt.ToShortDateString();
            }
        }
    }

    public class SupervisorWeeklyFeedbackList
    {
        public List<SupervisorWeeklyFeedback> jalveto_weekly_data { get; set; }
    }

    public class ReporteeDetail
    {
        public string empId { get; set; }
        public string empName { get; set; }


        /// <summary>
        /// Builds initials from the first character of each space-separated word in empName and
        /// keeps their case, so "ann lee" gives "al". RemoveEmptyEntries drops runs of spaces, so
        /// "Ann  Lee" still gives "AL". Only the space character splits words; a tab stays inside a
        /// word.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string EmpNameFrame
        {
            get
            {
                string[] nmarr = empName.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                String frameName = "";
                if (nmarr != null)
                {
                    foreach (var name in nmarr)
                    {
                        if (name != "")
                        {
                            frameName = frameName + name.Substring(0, 1);
                        }
                    }
                }
                return frameName;
            }
        }
    }

    public class ReporteeDetails
    {
        public List<ReporteeDetail> reporteeDetail { get; set; }
    }

    /// <summary>
    /// MyReportees, then reporteeDetails, then reporteeDetail mirrors the nesting of the payload.
    /// </summary>
    public class MyReportees
    {
        public ReporteeDetails reporteeDetails { get; set; }
    }

    /// <summary>
    /// One day of swipe data, held as strings from the payload. The JsonIgnore properties parse
    /// these on every read into times, hour labels, a color name and a weekday.
    /// </summary>
    public class SwipeDataRecord
    {
        public string swipeDate { get; set; }

        public string firstSwipeDateTimeUTC { get; set; }

        public string firstSwipeTimeUTC { get; set; }

        public string firstSwipeDateTimeLocal { get; set; }

        public string firstSwipeTimeLocal { get; set; }

        public string lastSwipeDateTimeUTC { get; set; }

        public string lastSwipeTimeUTC { get; set; }

        public string lastSwipeDateTimeLocal { get; set; }

        public string lastSwipeTimeLocal { get; set; }

        public string totalWorkplaceDurationTime { get; set; }

        public string totalDurationTime { get; set; }

        public string abscondingStartDate { get; set; }

        public string abscondingWorkingDaysCount { get; set; }

        public string abscondingCalendarDaysCount { get; set; }

        public string holidaySchedule { get; set; }

        public string dayType { get; set; }

        public string divisionName { get; set; }

        public string LocationName { get; set; }

        public string offsetTime { get; set; }

        public string timeZone { get; set; }



        /// <summary>
        /// Parses firstSwipeDateTimeUTC with current-culture DateTime.Parse, adds offsetTime as
        /// fractional hours read with the current culture, and prints 24-hour HH:mm. For example,
        /// "08:15" with offset "5.5" gives "13:45", and "22:00" with offset "3" gives "01:00",
        /// since the date part is dropped. An empty offset leaves the time unchanged, and a string
        /// that doesn't parse throws.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string FirstTimeUTCToLocal
        {
            get
            {

                if (firstSwipeDateTimeUTC != null && firstSwipeDateTimeUTC != "")
                {
                    DateTime pudate = DateTime.Now;
                    if (firstSwipeDateTimeUTC != null && firstSwipeDateTimeUTC != "")
                    {
                        pudate = DateTime.Parse(firstSwipeDateTimeUTC);
                        if (offsetTime != null && offsetTime != "")
                        {
                            pudate = pudate.AddHours(Convert.ToDouble(offsetTime));
                        }
                        return string.Format("{0:HH\\:mm}", pudate);
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same steps as FirstTimeUTCToLocal, applied to lastSwipeDateTimeUTC with the same
        /// offsetTime.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string LastTimeUTCToLocal
        {
            get
            {
                if (lastSwipeDateTimeUTC != null && lastSwipeDateTimeUTC != "")
                {
                    DateTime pudate = DateTime.Now;
                    if (lastSwipeDateTimeUTC != null && lastSwipeDateTimeUTC != "")
                    {
                        pudate = DateTime.Parse(lastSwipeDateTimeUTC);
                        if (offsetTime != null && offsetTime != "")
                        {
                            pudate = pudate.AddHours(Convert.ToDouble(offsetTime));
                        }
                        return string.Format("{0:HH\\:mm}", pudate);
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// Parses with the current culture and keeps at most two decimals, so "7.456" gives "7.46
        /// hrs" and "8" gives "8 hrs". If parsing fails, the raw string goes into the format, where
        /// the numeric pattern has no effect on a string, so "n/a" shows as "n/a hrs".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string DisplayTotWorkPlaceDuration
        {
            get
            {
                if (totalWorkplaceDurationTime != null && totalWorkplaceDurationTime != "")
                {
                    double dur = 0;
                    if (Double.TryParse(totalWorkplaceDurationTime, out dur))
                    {
                        return string.Format("{0:0.##} hrs", dur);
                    }
                    return string.Format("{0:0.##} hrs", totalWorkplaceDurationTime);
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Unlike DisplayTotWorkPlaceDuration, this parses with the invariant culture and allows
        /// thousands separators, so "1,234.5" reads as 1234.5. The output is then formatted with
        /// the current culture, so its decimal mark follows the device.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string DisplayTotDuration
        {
            get
            {
                if (totalDurationTime != null && totalDurationTime != "")
                {
                    double dur = 0;
                    if (Double.TryParse(totalDurationTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dur))
                    {
                        return string.Format("{0:0.##} hrs", dur);
                    }
                    return string.Format("{0:0.##} hrs", totalDurationTime);
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// Same invariant parse as DisplayTotDuration, but it formats with the invariant culture
        /// and adds no unit, giving "1234.5" for "1,234.5" on every device.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string SwipeTotDuration
        {
            get
            {
                if (totalDurationTime != null && totalDurationTime != "")
                {
                    double dur = 0;
                    if (Double.TryParse(totalDurationTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dur))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.##}", dur);
                    }

                    return string.Format("{0:0.##}", totalDurationTime);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Sorts the duration by thresholds: 8 or more gives green, from 5 up to 8 gives yellow,
        /// and below 5 gives red. These names match the cases in DurationColorConv.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string DurationColor
        {
            get
            {
                if (totalDurationTime != null && totalDurationTime != "")
                {
                    // -1 marks a value that could not be read. An input of exactly -1 also gives
                    // grey, while other negative values give red.
                    double dur = -1;
                    try
                    {
                        // Invariant culture, so "7.5" reads the same on every device. The empty
                        // catch lets an unreadable value fall through with dur still at -1, which
                        // gives grey.
                        dur = Convert.ToDouble(totalDurationTime, CultureInfo.InvariantCulture);
                    } catch(Exception ex)
                    {

                    }

                    if (dur >= 8)
                    {
                        return "green";
                    }
                    else if (dur < 8 && dur >= 5)
                    {
                        return "yellow";
                    }
                    else if (dur < 5 && dur != -1)
                    {
                        return "red";
                    }
                    else if (dur == -1)
                    {
                        return "grey";
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Converts swipeDate with the current culture each time it is read. A null or empty string
        /// gives null, and a string that isn't a date throws. It is not marked JsonIgnore, so it is
        /// written when serializing.
        /// </summary>
        public DateTime? DateValSwipeDate
        {
            get
            {
                if (swipeDate != null && swipeDate != "")
                {
                    return Convert.ToDateTime(swipeDate);
                }
                return null;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string DisplayDay
        {
            get
            {
                // Starts at 0, which equals DayOfWeek.Sunday, so a null or empty swipeDate shows
                // "Sun" rather than an empty string.
                var day = (int)0;
                if (DateValSwipeDate != null)
                {
                    day = (int)DateValSwipeDate.Value.DayOfWeek;
                }

                // Maps each DayOfWeek number to a three-letter label.
                switch (day)
                {
                    case ((int)DayOfWeek.Sunday):
                        {
                            return "Sun";
                        }
                    case ((int)DayOfWeek.Monday):
                        {
                            return "Mon";
                        }
                    case ((int)DayOfWeek.Tuesday):
                        {
                            return "Tue";
                        }
                    case ((int)DayOfWeek.Wednesday):
                        {
                            return "Wed";
                        }
                    case ((int)DayOfWeek.Thursday):
                        {
                            return "Thu";
                        }
                    case ((int)DayOfWeek.Friday):
                        {
                            return "Fri";
                        }
                    case ((int)DayOfWeek.Saturday):
                        {
                            return "Sat";
                        }
                    default:
                        {
                            return "";
                        }
                }
            }
        }



        //firstSwipeTimeLocal
        [Newtonsoft.Json.JsonIgnore]
        public string FirstTimeLocalDisplay
        {
            get
            {
                if (firstSwipeTimeLocal != null && firstSwipeTimeLocal != "")
                {
                    // TimeSpan.Parse reads the local time, and hh gives the hours component as two
                    // digits, so "08:05:30" gives "08:05". A value with days, such as "1.02:00",
                    // shows only "02:00". An unreadable string throws.
                    TimeSpan ts = System.TimeSpan.Parse(firstSwipeTimeLocal);
                    return string.Format("{0:hh\\:mm}", ts);
                }
                return "";
            }
        }

        //lastSwipeTimeLocal
        [Newtonsoft.Json.JsonIgnore]
        public string LastTimeLocalDisplay
        {
            get
            {
                if (lastSwipeTimeLocal != null && lastSwipeTimeLocal != "")
                {
                    // Same parsing and format as FirstTimeLocalDisplay, applied to
                    // lastSwipeTimeLocal.
                    TimeSpan ts = System.TimeSpan.Parse(lastSwipeTimeLocal);
                    return string.Format("{0:hh\\:mm}", ts);
                }
                return "";
            }
        }


    }

    public class SwipeDataRecords
    {
        public List<SwipeDataRecord> swipeDataRecord { get; set; }
    }

    /// <summary>
    /// One employee's swipe days, nested under swipeDataRecords.swipeDataRecord as in the payload.
    /// </summary>
    public class SwipeEmpReport
    {
        public string empId { get; set; }
        public SwipeDataRecords swipeDataRecords { get; set; }
    }

    /// <summary>
    /// Binding converter from a day-type string to a fixed color.
    /// </summary>
    public class SwipeFrameColorConv : Xamarin.Forms.IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Matching ignores case through ToLower, so "Rest Day" and "rest day" both match. Rest
            // day and working day give the same color, and any other text, including an empty
            // string, gets the default. The value must not be null, since ToString is called on
            // it.
            switch (value.ToString().ToLower())
            {
                case "holiday":
                    {
                        return Xamarin.Forms.Color.FromHex("#a8f0bb");

                    }
                case "rest day":
                    {
                        return Xamarin.Forms.Color.FromHex("#25da55");

                    }
                case "leave":
                    {
                        return Xamarin.Forms.Color.FromHex("#4aa5d6");
                    }
                case "working day":
                    {
                        return Xamarin.Forms.Color.FromHex("#25da55");
                    }
                default:
                    {
                        return Xamarin.Forms.Color.FromHex("#0f85a8");
                    }
            }

        }

        /// <summary>
        /// Returns null, so the converter only works from source to view.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class DurationColorConv : IValueConverter
    {

        /// <summary>
        /// Looks up a key in the application resources. TryGetValue leaves result null when the key
        /// is absent, so callers get null instead of an exception.
        /// </summary>
        public static Object GetThemeColor(string key)
        {
            object result;
            Application.Current.Resources.TryGetValue(key, out result);
            return result;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // All three keys are read on every call, even for inputs that end in the default
            // branch. Each must exist and hold a Color, because unboxing a null or non-Color
            // result to Color throws.
            Color ftcolor = (Color)GetThemeColor("FulltimeColor");
            Color htcolor = (Color)GetThemeColor("HalftimeColor");
            Color ltcolor = (Color)GetThemeColor("LowtimeColor");
            // Expects the names produced by SwipeDataRecord.DurationColor. Grey, an empty string
            // and any other text fall to the fixed default color.
            switch (value.ToString().ToLower())
            {
                case "green": { return ftcolor; }
                case "yellow": { return htcolor; }
                case "red": { return ltcolor; }
                default:
                    {
                        return Color.FromHex("#A4B0B4");
                    }
            }
        }

        /// <summary>
        /// Returns null, so the converter is one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
