/*
 * Models an absence history JSON payload. AbsenceHistoryRootObject wraps EmpAbsenceHistory, which
 * holds an observable collection of AbsencesApprovedStatus records; all of their raw fields are
 * strings apart from two flags. Computed properties reformat the start, end and submitted dates as
 * dd/MM/yyyy for display or as yyyy-MM-dd. Further properties join the start and end into a range
 * and label the duration in days or hours, depending on the signed-in profile's location country.
 */
using System;
using System.Collections.ObjectModel;
using JalveTo.Models;
using Newtonsoft.Json;

namespace JalveTo
{
    public class AbsencesApprovedStatus
    {
        public string startDateTime { get; set; }
        public string EndDateTime { get; set; }
        public string approvalStatusCd { get; set; }
        public string absenceStatusCd { get; set; }
        public string duration { get; set; }
        public string absenceType { get; set; }
        public string displayType { get; set; }
        public string submittedDate { get; set; }
        public string PAbsenceEntryId { get; set; }
        public string PAbsenceMaternityId { get; set; }
        public string projectId { get; set; }
        public string employer { get; set; }
        public string comments { get; set; }
        public string absenceReason { get; set; }
        public bool editOption { get; set; }
        public string actualChildBirthDate { get; set; }
        public string expectedChildBirthDate { get; set; }
        public string plannedStartDate { get; set; }
        public string plannedReturnDate { get; set; }
        public string actualStartDate { get; set; }
        public string actualReturnDate { get; set; }
        public string startTime { get; set; }
        public string EndTime { get; set; }
        public bool CancelOption { get; set; }
        public string startDateDuration { get; set; }
        public string endDateDuration { get; set; }

        /// <summary>
        /// The date helpers marked JsonIgnore are left out of JSON in both directions, so they
        /// exist only as values computed on read from the raw string fields.
        /// </summary>
        [JsonIgnore]
        public string toDate
        {
            get
            {
                // dd/MM/yyyy format conversion
                string _date = EndDateTime?.Length > 10 ? EndDateTime.Substring(0, 10) : EndDateTime;
                DateTime result;
                // TryParse follows the current culture's date rules, and a null _date fails the
                // parse, so a missing EndDateTime ends up returned as null.
                if (DateTime.TryParse(_date, out result))
                {
                    // The quoted slashes emit a literal '/' rather than the culture's date
                    // separator, so the output keeps the dd/MM/yyyy shape in every locale.
                    return result.ToString("dd'/'MM'/'yyyy");
                }
                // When parsing fails, the raw text (its first 10 characters) is returned unchanged.
                return _date;
            }
        }
        [JsonIgnore]
        public string subDate
        {
            get
            {
                // dd/MM/yyyy format conversion
                string _date = submittedDate;
                DateTime result;
                // Unlike toDate, submittedDate is parsed whole with no cut to 10 characters, and
                // on failure it is returned exactly as received.
                if (DateTime.TryParse(_date, out result))
                {
                    return result.ToString("dd'/'MM'/'yyyy");
                }
                return _date;
            }
        }
        [JsonIgnore]
        public string fromDate
        {
            get
            {
                // dd/MM/yyyy format conversion
                string _date = startDateTime;
                DateTime result;
                // startDateTime is parsed in full, time part included, and the output format then
                // drops the time; the 10-character cut applies only after a failed parse.
                if (DateTime.TryParse(_date, out result))
                {
                    return result.ToString("dd'/'MM'/'yyyy");
                }
                // An unparsed startDateTime is returned raw, cut to its first 10 characters.
                return _date?.Length > 10 ? _date.Substring(0, 10) : _date;
            }
        }
        [JsonIgnore]
        public string to_Date
        {
            get
            {
                // yyyy-MM-dd format conversion
                string _date = EndDateTime?.Length > 10 ? EndDateTime.Substring(0, 10) : EndDateTime;
                DateTime result;
                // Same truncate-then-parse path as toDate, differing only in the yyyy-MM-dd output
                // that sorts and compares as plain text.
                if (DateTime.TryParse(_date, out result))
                {
                    return result.ToString("yyyy-MM-dd");
                }
                return _date;
            }
        }
        [JsonIgnore]
        public string from_Date
        {
            get
            {
                // yyyy-MM-dd format conversion
                string _date = startDateTime;
                DateTime result;
                // Mirrors fromDate: a full parse first, then a 10-character cut only when parsing
                // fails.
                if (DateTime.TryParse(_date, out result))
                {
                    return result.ToString("yyyy-MM-dd");
                }
                return _date?.Length > 10 ? _date.Substring(0, 10) : _date;
            }
        }
        public string Date
        {
            get
            {
                // Gives text such as "dd/MM/yyyy - dd/MM/yyyy"; a side whose source is null
                // formats as empty, and a side that fails to parse shows its raw text.
                String str = String.Format("{0}{1}{2}", fromDate, " - ", toDate);
                return str;
            }

        }

        public string Duration
        {
            get
            {

                // Duration text is taken as sent; Poland gets day units, so "0.5" becomes "0.5
                // day" and "3" becomes "3 days", while any other country turns "8" into "8 hrs".
                if (EmpProfile.MyProfile.locationCountry == "Poland")
                {
                    // Only the exact strings "1" and "0.5" take the singular, so "1.0" or "0.50"
                    // are labelled "days".
                    if (duration == "1" || duration == "0.5")
                        return String.Format("{0}{1}", duration, " day");
                    else
                        return String.Format("{0}{1}", duration, " days");
                }
                else
                {
                    return String.Format("{0}{1}", duration, " hrs");
                }
            }
        }
    }
    public class EmpAbsenceHistory
    {
        /// <summary>
        /// An ObservableCollection notifies bound lists when records are added or removed.
        /// </summary>
        public ObservableCollection<AbsencesApprovedStatus> AbsencesApprovedStatus { get; set; }
    }

    public class AbsenceHistoryRootObject
    {
        /// <summary>
        /// This nesting mirrors the payload shape root, then EmpAbsenceHistory, then
        /// AbsencesApprovedStatus, which a deserializer must follow to fill the records.
        /// </summary>
        public EmpAbsenceHistory EmpAbsenceHistory { get; set; }
    }
}
