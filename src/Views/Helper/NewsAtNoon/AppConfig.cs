using JalveTo.Models;

namespace JalveTo.Views.Helper.NewsAtNoon.Config
{
    /// <summary>
    /// The News@Noon services' settings: the service address (Config.NewsNoonServiceURL), the
    /// signed-in user and the name of that user's local database.
    /// </summary>
    public class AppConfig : IAppConfig
    {
        public int? LoadArticlesCount => null;

        public string GetServiceUri()
        {
            return Models.Config.NewsNoonServiceURL;
        }

        public string GetUserId()
        {
            return string.IsNullOrEmpty(Models.Config.UserId) ? User.Id : Models.Config.UserId;
        }

        public string GetUserDbName()
        {
            return GetUserDbName(GetUserId());
        }

        /// <summary>
        /// One database file per user, e.g. "JalveTo_u00001.db".
        /// </summary>
        public string GetUserDbName(string username)
        {
            return "JalveTo_" + (username ?? string.Empty).ToLowerInvariant() + ".db";
        }
    }
}
