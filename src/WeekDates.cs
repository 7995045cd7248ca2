/*
 * Holds one week's start and end dates as strings, along with a text description.
 */
namespace JalveTo
{
    public class WeekDates
    {
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string WeeklyDescription { get; set; }
    }
}
