/*
 * Stores the notification preference as a LiteDB document keyed by Id.
 */
using LiteDB;
namespace JalveTo.Models
{
	public class AppSetting
    {
        [BsonId]
        public int Id { get; set; }
        public bool AllowNotification { get; set; }
	}
}
