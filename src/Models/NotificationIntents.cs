namespace JalveTo.Models
{
    /// <summary>
    /// Intent names used to route notification taps.
    /// </summary>
    static class NotificationIntents
    {
        public static string New_Tickets = "Tickets";
        public static string Message = "Message";
        public static string NewsNoon = "newsNoon";
    }
}
