/*
 * Fixed English texts, each an expression-bodied property that returns the same literal on every
 * read, so none of them can be reassigned at run time.
 */
namespace JalveTo.Strings
{
    /// <summary>
    /// Texts of the absence balance page (LeaveBalDetail.xaml).
    /// </summary>
    public static class Strings
    {
        public static string AbsenceBalance => "ABSENCE BALANCE";
        public static string BalanceCalDate => "Balance as of";
        public static string NetworkUnavailable => "No Internet Available";
        public static string ContractorMsg => "Absence balance details are not available for Contractors";
        public static string ServiceDown => "Back-end service not available. Please try later.";
    }
}
