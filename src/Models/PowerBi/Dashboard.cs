/*
 * Power BI models: feedback and favourite requests with their nested user data, an error model and
 * favourite reply, token data, a LiteDB id holder, and PowerbiModel for one dashboard or report
 * entry. Most are plain property bags. PowerbiModel's DashboardId and ReportId setters turn an
 * assigned null into an empty string.
 */
using LiteDB;

namespace JalveTo.Models.PowerBi
{
    public class FeedbackModel
    {
        public UserComments userComments { get; set; }
    }
    public class UserComments
    {
        public string empId { get; set; }
        public string categoryDetailsId { get; set; }
        public string rating { get; set; }
        public string comments { get; set; }
        public string pageType { get; set; }
    }
    /// <summary>
    /// Title, Id and Parent are typed as object, so any JSON value type can fill them.
    /// </summary>
    public class PowerBiErrorModel
    {
        public ErrorModel ErrorModel { get; set; }
        public object Title { get; set; }
        public object Id { get; set; }
        public object Parent { get; set; }
        public int ReportType { get; set; }
    }
    public class ErrorModel
    {
        public int StatusCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class PowerBiFavoriateModel
    {
        public UserFavourites userFavourites { get; set; }
    }

    public class UserFavourites
    {
        public string empId { get; set; }
        public string categoryDetailsId { get; set; }
        public string isFavourite { get; set; }
    }

    public class FavReturnModel
    {
        public SuccessResponse successResponse { get; set; }
    }

    public class SuccessResponse
    {
        public string message { get; set; }
        public string description { get; set; }
        public int code { get; set; }
    }
    public class PowerBiAPIModel
    {
        public string Token { get; set; }
        public string UID { get; set; }

    }
    /// <summary>
    /// Pairs a dashboard and a report with a parent and a ReportType.
    /// </summary>
    public class PowerbiModel
    {
        private string dashboardId;
        private string reportId;
        public string DashboardTitle { get; set; }
        public string DashboardId
        {
            get
            {
                return dashboardId;
            }
            set
            {
                dashboardId = value;
                if (dashboardId == null)
                {
                    // Re-entering the setter with string.Empty stores a non-null value, so the
                    // recursion stops after one step; assigning null leaves DashboardId reading
                    // "".
                    DashboardId = string.Empty;
                }
            }
        }
        public string ReportTitle { get; set; }
        public string ReportId
        {
            get
            {
                return reportId;
            }
            set
            {
                reportId = value;
                if (reportId == null)
                {
                    // Same null-to-empty rule as DashboardId: after ReportId = null, reading
                    // ReportId returns "".
                    ReportId = string.Empty;
                }
            }
        }
        public string Parent { get; set; }
        public ReportType ReportType { get; set; }

    }
    public class PowerBiLiteDB
    {
        public string ID { get; set; }
    }
}
