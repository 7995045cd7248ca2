using System;
using Newtonsoft.Json;
using Plugin.SecureStorage;

namespace JalveTo
{
    /// <summary>
    /// The app's stock pictures (base64 PNG, as the image converters and User.Image read them)
    /// and the colours and fonts last received from the server.
    /// </summary>
    public partial class CommonSettings
    {
        /// <summary>
        /// A plain grey picture: the first commit holds none of the app's artwork, so every stock
        /// picture below is this one.
        /// </summary>
        const string PlainImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNYsGABAAPEAeGUtBWxAAAAAElFTkSuQmCC";

        public static string anonymousImage = PlainImage;
        public static string NoPendingRegImage = PlainImage;
        public static string NoInternetImage = PlainImage;
        public static string Noreportees = PlainImage;
        public static string RestrictedImage = PlainImage;
        public static string supportImage = PlainImage;
        public static string cyradorImage = PlainImage;
        public static string techbarImage = PlainImage;

        /// <summary>
        /// Starts from the copy App.GetResources kept in the secure store ("Resources"), so that
        /// only newer resources are asked for; empty when there is none.
        /// </summary>
        public static Models.Resources Resources { get; set; } = LoadResources();

        static Models.Resources LoadResources()
        {
            try
            {
                var json = CrossSecureStorage.Current.GetValue("Resources", null);
                return (json == null ? null : JsonConvert.DeserializeObject<Models.Resources>(json)) ?? new Models.Resources();
            }
            catch (Exception)
            {
                return new Models.Resources();
            }
        }
    }
}
