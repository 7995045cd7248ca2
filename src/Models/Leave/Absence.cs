/*
 * Request and result shapes for creating an absence. SubmitAbsence wraps a CreateAbsence whose
 * dates, times and status codes are all plain text. AbsenceOutput wraps CreateAbsenceStatus, which
 * carries the returned status, period, duration and an optional Error. It also adds JSON-ignored
 * StartDate and EndDate properties that reformat the raw date strings for display.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo.Models.Leave
{
    /// <summary>
    /// Every field is a string, so date and time formats are whatever the caller supplies; nothing
    /// here checks them.
    /// </summary>
    public class CreateAbsence
    {
        public string consumer { get; set; }
        public string EmpID { get; set; }
        public string absenceType { get; set; }
        public string actualChildBirthDate { get; set; }
        public string actualStartDate { get; set; }
        public string actualReturnDate { get; set; }
        public string expectedChildBirthDate { get; set; }
        public string plannedStartDate { get; set; }
        public string plannedReturnDate { get; set; }
        public string PAbsenceEntryId { get; set; }
        public string PAbsenceMaternityId { get; set; }
        public string comments { get; set; }
        public string absenceReason { get; set; }
        public string absenceStatusCd { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string approvalStatusCd { get; set; }
    }

    public class SubmitAbsence
    {
        public CreateAbsence CreateAbsence { get; set; }
    }
    public class CreateAbsenceStatus
    {

        public string absenceStatusCd { get; set; }
        public string approvalStatusCd { get; set; }
        public string EmpID { get; set; }
        public string absenceType { get; set; }
        public string startDate { get; set; }
        /// <summary>
        /// Read-only and excluded from JSON, so only the raw startDate string is read and written.
        /// </summary>
        [JsonIgnore]
        public string StartDate
        {
            get
            {
                DateTime date;
                // TryParse reads the text with the current culture's rules; when it succeeds, the
                // date is rewritten as zero-padded day/month/year with literal slashes.
                if (DateTime.TryParse(startDate, out date))
                {
                    return date.ToString("dd'/'MM'/'yyyy");
                }
                // On a failed parse, the received text is returned as it is.
                return startDate;
            }
        }
        public string endDate { get; set; }
        /// <summary>
        /// Behaves like StartDate for endDate, including returning unparseable text unchanged.
        /// </summary>
        [JsonIgnore]
        public string EndDate
        {
            get
            {
                DateTime date;
                if (DateTime.TryParse(endDate, out date))
                {
                    return date.ToString("dd'/'MM'/'yyyy");
                }
                return endDate;
            }
        }
        public string duration { get; set; }
        /// <summary>
        /// A separate nested object, left null when the reply carries no error section.
        /// </summary>
        public Error error { get; set; }

    }

    public class Error
    {
        public string errorDescription { get; set; }
        public string errorMessage { get; set; }
        public string errorCode { get; set; }
    }

    public class AbsenceOutput
    {
        public CreateAbsenceStatus CreateAbsenceStatus { get; set; }

    }
}
