/*
 * Response to incident creation, carrying the created incident value as one string inside
 * ISolveIncident.
 */
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class ISolveIncident
    {
        public string ISolveIncidentValue { get; set; }
    }
    public class IncidentOutput
    {
        public ISolveIncident ISolveIncident { get; set; }
    }
}
