/*
 * Weekly report rows that give a short status code for display, plus a list wrapper that receives
 * the deserialized results.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalveTo
{
    public class CandidateReport
    {
        public string Status { get; set; }
        public string WeeklyDescription { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool IsCurrentWeek { get; set; }
        public bool IsPrevioussWeek { get; set; }
        [JsonIgnore]
        public string C_StatusName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Status))
                {
                    // Takes the first two characters, upper-cases them and trims dots from both
                    // ends, so "approved" gives "AP" and "p." gives "P".
                    return this.Status.Substring(0,2).ToString().ToUpper().Trim('.');
                }
                // A null or empty Status yields an empty code.
                return "";
            }
        }
        
    }

    public class CandidateReportList
    {
        public List<CandidateReport> CandidateReportResult { get; set; }

    }
}
