/*
 * Defines work-from-home request data. WorkFromHomeDetail computes display strings for its dates
 * and month. Request and response wrappers mirror nested JSON, and there are mail request and
 * response shapes. Several list types group details by month for display: Grouping and BindWFH
 * derive from ObservableCollection and raise change events, while BindWFHTemp and BindWFHTemp1
 * derive from List, which does not.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalveTo.Helper;

namespace JalveTo
{
    public class WorkFromHomeDetail
    {
        /// <summary>
        /// createdOn is read and written through DateFormatConverter, while the other date strings
        /// pass through unchanged.
        /// </summary>
        [JsonConverter(typeof(DateFormatConverter<string>))]
        public string createdOn { get; set; }
        public string startDate { get; set; }
        public string approvalStatus { get; set; }
        public string empId { get; set; }
        public string endDate { get; set; }
        public string approvedBy { get; set; }
        /// <summary>
        /// A key missing from the JSON leaves DateTime.MinValue here, and the display properties
        /// below format that value.
        /// </summary>
        public DateTime requestDate { get; set; }
        public string empDispName { get; set; }
        public string updatedOn { get; set; }
        public string month { get; set; }
        public string comments { get; set; }
        public bool Cancel { get; set; }
        public DateTime requestSubmittedDate { get; set; }
        public string RequestedDate
        {
            get
            {
                // The DateTime is written and parsed back in the current culture, then shown as
                // day/month/year; the quoted slashes stay literal "/" whatever the culture's date
                // separator, e.g. the 5th of March gives "05/03/" plus the year.
                string Date = this.requestDate.ToString();
                DateTime temp;
                if (DateTime.TryParse(Date, out temp))
                {
                    return temp.ToString("dd'/'MM'/'yyyy");
                }
                else
                {
                    // The fallback keeps the first ten characters of the culture's text and throws
                    // if that text is shorter.
                    return Date?.Substring(0, 10);
                }

            }
        }
        /// <summary>
        /// Same conversion as RequestedDate, applied to requestSubmittedDate.
        /// </summary>
        public string Requested_SubmittedDate
        {
            get
            {
                string Date = this.requestSubmittedDate.ToString();
                DateTime temp;
                if (DateTime.TryParse(Date, out temp))
                {
                    return temp.ToString("dd'/'MM'/'yyyy");
                }
                else
                {
                    return Date?.Substring(0, 10);
                }

            }
        }
        public string MonthValue
        {
            get
            {
                // Gives the culture's full month name followed by the year, e.g. an April request
                // shows "April" and its year in an English culture.
                if (!string.IsNullOrEmpty(this.requestDate.Date.ToString("dd/MM/yyyy")))
                {

                    var year = this.requestDate.Year;
                    var month = this.requestDate.ToString("MMMM");
                    return string.Format("{0} {1}", month, year);
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// The constructor adds items to the protected Items list directly, so no change events fire
    /// while it fills; a null items argument throws in the loop.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {

        public K Key { get; private set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;

            foreach (var item in items)
            {
                this.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// MonthCount is set separately and is not kept equal to the collection's Count.
    /// </summary>
    public class GroupedWFH : ObservableCollection<WorkFromHomeDetail>
    {
        public string DisplayMonth { get; set; }

        public int MonthCount { get; set; }
    }

    public class Mail_Response
    {
        public string message { get; set; }
        public bool success { get; set; }
    }


    public class Mail_Request
    {
        public string MailCC { get; set; }

        public string MailTo { get; set; }

        public string MailSubject { get; set; }

        public string MailBody { get; set; }

        public string ApplicationName { get; set; }

        public string ManagerID { get; set; }

        public string EmployeeID { get; set; }
        public string ManagerName { get; set; }
    }

    /// <summary>
    /// WFH_Bind, BindWFHTemp and BindWFHTemp1 share the same month fields and differ in where the
    /// items are stored.
    /// </summary>
    public class WFH_Bind
    {
        public string DisplayMonth { get; set; }
        public string ShortMonth { get; set; }
        public int Year { get; set; }
        public int MonthCount { get; set; }
        public List<WorkFromHomeDetail> lstWFH { get; set; }
    }

    public class BindWFH : ObservableCollection<WorkFromHomeDetail>
    {
        public string Name { get; private set; }
        public BindWFH(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Copies the source through ObservableCollection's base constructor, so no change events
        /// fire for the initial items.
        /// </summary>
        public BindWFH(string name, IEnumerable<WorkFromHomeDetail> source) : base(source)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Because this class is itself a List, Json.NET writes it as a plain array, leaving out
    /// DisplayMonth and the other properties.
    /// </summary>
    public class BindWFHTemp : List<WorkFromHomeDetail>
    {
        public string DisplayMonth { get; set; }
        public string ShortMonth { get; set; }
        public int Year { get; set; }
        public int MonthCount { get; set; }
        /// <summary>
        /// Returns the object itself, so adding through lstWFH or through the list directly changes
        /// the same contents.
        /// </summary>
        public List<WorkFromHomeDetail> lstWFH {
            get {
                    return this;
                  } }
    }

    public class BindWFHTemp1 : List<WorkFromHomeDetail>
    {
        public string DisplayMonth { get; set; }
        public string ShortMonth { get; set; }
        public int Year { get; set; }
        public int MonthCount { get; set; }
        /// <summary>
        /// This lstWFH is a separate list held in a field, so its items are not the object's own
        /// List contents, and the reverse holds too.
        /// </summary>
        public List<WorkFromHomeDetail> lstWFH = new List<WorkFromHomeDetail>();
    }

    public class EmpWorkFromHomeResponse
    {
        public string message { get; set; }
        public List<WorkFromHomeDetail> workFromHomeDetails { get; set; }
        public string status { get; set; }
    }
    public class WorkFromHomeDetailList
    {
        public EmpWorkFromHomeResponse empWorkFromHomeResponse { get; set; }
    }
    /// <summary>
    /// No defaults are set, so any field left unassigned serializes as null under Json.NET's
    /// default settings.
    /// </summary>
    public class EmpWorkFromHomeRequest
    {
        public string empId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string comments { get; set; }
        public string invoker { get; set; }
        public string requestStatus { get; set; }

    }

    /// <summary>
    /// Wraps the request under the JSON key of its single property; EMP_WFH_Response does the same
    /// for the response.
    /// </summary>
    public class EMP_WFH_Request
    {
        public EmpWorkFromHomeRequest empWorkFromHomeRequest { get; set; }
    }


    public class EMP_WFH_Response
    {
        public EmpWorkFromHomeResponse empWorkFromHomeResponse { get; set; }
    }

    public class WFHDateResponse
    {
        public DateTime LocalDate { get; set; }
        public bool success { get; set; }
    }
}
