/*
 * Request body for raising an incident: IncidentInput wraps IS, which carries consumer, caller,
 * map ID, seat, machine and description text.
 */
namespace JalveTo.Models
{
    public class IS
    {
        public string consumer { get; set; }
        public string CallerId { get; set; }
        public string MapId { get; set; }
        public string SeatNumber { get; set; }
        public string MachineId { get; set; }
        public string Description { get; set; }
    }
    public class IncidentInput
    {
        public IS IS { get; set; }
    }
}
