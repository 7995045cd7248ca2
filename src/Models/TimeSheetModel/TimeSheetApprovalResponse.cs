/*
 * Wraps the message and status returned for a timesheet approval under manageTimeSheetResponse.
 */
namespace JalveTo.Models.TimeSheetModel
{
    public class ManageTimeSheetResponse
    {
        public string message { get; set; }
        public string status { get; set; }
    }

    public class ManageTimeResponse
    {
        public ManageTimeSheetResponse manageTimeSheetResponse { get; set; }
    }
}
