namespace JalveTo.Models
{
    /// <summary>
    /// Targets one user's devices of a given category.
    /// </summary>
    public class Notification
    {
        public string UserId { get; set; }

        public string DeviceCategory { get; set; }
    }
}
