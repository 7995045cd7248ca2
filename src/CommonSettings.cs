/*
 * Holds constants for connecting to an Azure notification hub and registering with Google Cloud
 * Messaging.
 */
namespace JalveTo
{
    public partial class CommonSettings
    {
        /// <summary>
        /// Uses the hub's listen-only access rule, which lets the app register devices but not send
        /// notifications.
        /// </summary>
        public const string ListenConnectionString = "Endpoint=sb://jalveto-ns.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<your-shared-access-key>";
        public const string NotificationHubName = "JalveTo_NHUB";

        // For Google Cloud Messaging registration
        public const string SENDER_ID = "<your-sender-id>";
    }
}
