/*
 * Request and result shapes for a cash advance approval action. CA carries the ids, the action and
 * the comments, wrapped under a CA property, and the result reports only success.
 */
namespace JalveTo.Models
{
    public class CA
    {
        public string uid { get; set; }

        public string advid { get; set; }

        public string actionname { get; set; }

        public string appclassmethod { get; set; }

        public string actionnamea { get; set; }

        public string exlinestaus { get; set; }

        public string comments { get; set; }
    }

    public class CashAdvanceApproval
    {
        public CA CA { get; set; }
    }

    public class CashAdvanceResult
    {
        public bool Success { get; set; }
    }
}
