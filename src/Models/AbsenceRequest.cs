namespace JalveTo.Models
{
    /// <summary>
    /// Profile values the absence service filters the leave types by (Config.GetAbsenceType).
    /// </summary>
    public class Absence
    {
        public Gender Gender { get; set; }
        public MaritalStatus MaritalStatus { get; set; }
        public string CustomCategory { get; set; }
        public string PersonType { get; set; }
        public string Region { get; set; }
    }

    /// <summary>
    /// One leave type the employee may request.
    /// </summary>
    public class AbsenceTypes
    {
        public string AbsenceType { get; set; }
    }

    /// <summary>
    /// A country's start and end day durations (Config.GetCountryDuration): the value sent and the
    /// text shown, for a full and a half day.
    /// </summary>
    public class AbsenceDuration
    {
        public string StartEndDtDuration { get; set; }
        public string StartEndDateDuration { get; set; }
        public string StartEndDtHalfDuration { get; set; }
        public string StartEndDateHalfDuration { get; set; }
    }

    /// <summary>
    /// Body of a regular absence request, save or withdrawal (Config.CreateAbsenceRequest).
    /// </summary>
    public class CreateAbsence
    {
        public string consumer { get; set; }
        public string EmpID { get; set; }
        public string absenceType { get; set; }
        public string startDate { get; set; }
        public string startTime { get; set; }
        public string startDateDuration { get; set; }
        public string endDate { get; set; }
        public string endTime { get; set; }
        public string endDateDuration { get; set; }
        public string comments { get; set; }
        public string PAbsenceEntryId { get; set; }
        public string absenceReason { get; set; }
        public string absenceStatusCd { get; set; }
        public string approvalStatusCd { get; set; }
    }

    public class SubmitAbsence
    {
        public CreateAbsence CreateAbsence { get; set; }
    }

    public class AbsenceOutput
    {
        public Leave.CreateAbsenceStatus CreateAbsenceStatus { get; set; }
    }
}
