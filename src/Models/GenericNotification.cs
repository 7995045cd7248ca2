/*
 * Pairs a notification message with a device category string.
 */
namespace JalveTo.Models
{
    public class GenericNotification
    {
        public string Message { get; set; }

        public string DeviceCategory { get; set; }
    }
}
