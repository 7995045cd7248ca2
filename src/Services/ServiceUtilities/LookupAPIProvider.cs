using JalveTo.Models;

namespace JalveTo.Services.ServiceUtilities
{
    /// <summary>
    /// The URL Config names for each lookup; the business purposes, currencies, expense types and
    /// payment methods all come with the BEPC lookup.
    /// </summary>
    public class LookupAPIProvider
    {
        public string GetLookupAPI(LookupType type)
        {
            switch (type)
            {
                case LookupType.Location:
                    return Config.ExpenseLocationsUrl;
                case LookupType.Project:
                    return Config.ExpenseProjectsUrl;
                case LookupType.ApproverID:
                    return Config.ExpenseApproversUrl;
                default:
                    return Config.ExpenseBEPCUrl;
            }
        }
    }
}
