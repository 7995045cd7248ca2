/*
 * Holds the employee-side comp-off models and two view converters. Requests such as
 * EmpCompOffRequest and CancelCompOffReq go out inside a one-property wrapper that supplies the
 * JSON key. Each reply is read through a matching wrapper. History and detail replies both fill
 * lists of CompOffHistory, which carries the fields of either. EmpNameColor maps a name's first
 * letter to one of three colours, and StatusCircleColor maps a status word to an image key; both
 * converters only work one way.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Globalization;
using Newtonsoft.Json;

namespace JalveTo.Models.CompOffModels
{
    public class EmpNameColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes default, which starts with D and so gets #ed810e, as does an
            // empty string. For example, kiran becomes KIRAN, starts with K and gets #288f43.
            var name = value != null ? value.ToString() : "default";
            // Upper-casing makes the letter test case-insensitive; ToUpper uses the current
            // culture.
            name = name.ToUpper();

            if (name.StartsWith("A") || name.StartsWith("G") || name.StartsWith("K") || name.StartsWith("P") || name.StartsWith("S"))
            {
                return Color.FromHex("#288f43");
            }
            else if (name.StartsWith("C") || name.StartsWith("H") || name.StartsWith("N") || name.StartsWith("R") || name.StartsWith("X"))
            {
                return Color.FromHex("#30a4a6");
            }
            return Color.FromHex("#ed810e");

        }

        /// <summary>
        /// Converting back is not supported: this always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Combines history and detail fields; each reply fills only the members whose keys it sends
    /// and leaves the rest null.
    /// </summary>
    public class CompOffHistory
    {
        public string compOffReqId { get; set; }
        public string empId { get; set; }
        public string displayName { get; set; }
        public string projectId { get; set; }
        public string projectName { get; set; }
        public string compOffReqDate { get; set; }
        public string compOffExpDate { get; set; }
        public string approvalStatus { get; set; }
        public string aprStatus { get; set; }
        public string reqDate { get; set; }
        public string expDate { get; set; }
        public string applyDate { get; set; }
        public string reqComments { get; set; }
        public string aprComments { get; set; }
        public string aprID { get; set; }
        public string aprName { get; set; }
        /// <summary>
        /// IsPending is never read from or written to JSON, so code sets it after parsing.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsPending { get; set; }
    }

    public class EmpCompOffHistoryResponse
    {
        public List<CompOffHistory> compOffHistory { get; set; }
    }

    public class EmpCompOffHistoryResponseDetails
    {
        public EmpCompOffHistoryResponse empCompOffHistoryResponse { get; set; }
    }

    public class EmpCompOffDetailsResponse
    {
        public string message { get; set; }
        public string status { get; set; }
        public List<CompOffHistory> compOffDetails { get; set; }
    }

    public class EmpCompOffDetailsResponseInfo
    {
        public EmpCompOffDetailsResponse empCompOffDetailsResponse { get; set; }
    }

    public class StatusCircleColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null turns into an empty string. The whole lower-cased status must match a case
            // exactly, so Approved and APPROVED both give approvedImg. A status with extra spaces,
            // any unknown word, or an empty string falls to expired.
            switch ((value != null ? value.ToString() : "").ToLower())
            {
                case "approved": return "approvedImg";
                case "availed": return "approvedImg";
                case "submitted for approval": return "submittedImg";
                case "submitted": return "submittedImg";
                case "pending": return "submittedImg";
                // Expired, cancelled and the default case all share the expired key.
                case "expired": return "expired";
                case "rejected": return "rejectedImg";
                case "cancelled": return "expired";
                default: return "expired";

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Sent inside EmpCompOffRequestDetails, so the body appears as an empCompOffRequest object.
    /// </summary>
    public class EmpCompOffRequest
    {
        public string empId { get; set; }
        public string projectId { get; set; }
        public string requestDate { get; set; }
        public string comments { get; set; }
        public string invoker { get; set; }
    }

    public class EmpCompOffRequestDetails
    {
        public EmpCompOffRequest empCompOffRequest { get; set; }
    }

    public class EmpCompOffResponse
    {
        public string status { get; set; }
        public string message { get; set; }
    }

    public class EmpCompoffRequestResponse
    {
        public EmpCompOffResponse empCompOffResponse { get; set; }
    }

    /// <summary>
    /// Cancel body, wrapped by CancelCompOffReqDetails under cancelCompOffReq; the reply echoes
    /// compOffReqId beside status and message.
    /// </summary>
    public class CancelCompOffReq
    {
        public string compOffReqId { get; set; }
        public string invoker { get; set; }
    }

    public class CancelCompOffReqDetails
    {
        public CancelCompOffReq cancelCompOffReq { get; set; }
    }

    public class CancelCompOffResp
    {
        public string compOffReqId { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }

    public class CancelCompOffRespDetails
    {
        public CancelCompOffResp cancelCompOffResp { get; set; }
    }
}
