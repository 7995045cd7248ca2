using Xamarin.Forms;

namespace JalveTo.Models
{
    /// <summary>
    /// Static session holder for the signed-in user, shared by every screen until overwritten.
    /// </summary>
    public static class User
    {
        public static string Name { get; set; }
        public static string Id { get; set; }
        public static ImageSource Image { get; set; }
        public static string ImageStream { get; set; }
        public static string Email { get; set; }
        /// <summary>
        /// Use for Fetching AD User Name
        /// </summary>
        public static string ADUserName { get; set; }
        /// <summary>
        /// Use for Fetching AD UserId
        /// </summary>
        public static string ADuserId { get; set; }

        /// <summary>
        /// Defaults to INR until something assigns another currency.
        /// </summary>
        public static string CurrencyCode { get; set; } = "INR";
    }
}
