using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// Answer of Config.ShowAlertMessageUrl: a message the home screen shows once, to everyone
    /// (IsShowAll) or, when IsShow is set, to the employees listed in EmpId; with IsLogShow the app
    /// keeps its log for the employees listed in LogEmpId.
    /// </summary>
    public class ShowAlertMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool IsShowAll { get; set; }
        public bool IsShow { get; set; }
        public List<string> EmpId { get; set; }
        public bool IsLogShow { get; set; }
        public List<string> LogEmpId { get; set; }
    }
}
