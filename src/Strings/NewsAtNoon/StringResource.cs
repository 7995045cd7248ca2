/*
 * Holds display text for the article and video screens: labels, messages, and two format strings
 * whose placeholders take values in the string.Format style.
 */
namespace JalveTo.Strings.NewsAtNoon
{
    public class StringResource
    {
        /// <summary>
        /// This auto-property has no initialiser, so it stays null until code assigns it.
        /// </summary>
        public static  string PageTitle_Discover { get; set; }
        /// <summary>
        /// {0} takes the search term, so bike gives Search: 'bike'. The date range format below
        /// wraps its two values as [a - b].
        /// </summary>
        public const string Content_SearchStringFormat = "Search: '{0}'";
        public const string Content_SearchDateRangeFormat = "[{0} - {1}]";
        public const string EnterSearchStringLabel = "Enter search term";
        public const string Label_Bookmarks = "Bookmarks";
        public const string Label_Favorites = "Favourites";
        public const string Label_Search = "Search";
        public const string Label_Videos = "Videos";
        public const string Label_ViewAll = "VIEW ALL";
        public const string Label_NoArticlesInCategory = "No Articles Found";
        public const string LoadingVideoFailedMessage = "failed to load video, please try again";
        public const string LoadingVideoInPorgressMessage = "loading video";
        public const string NetworkUnavailableMessage = "Network Unavailable. Please check your network connection.";
        public const string NoArticlesLabel = "No Articles Found";
        public static string AppTitle = "News@Noon";
        public const string Label_Home = "Home";
        /// <summary>
        /// These are two messages for one ordering rule, worded once from the start-date side and
        /// once from the end-date side.
        /// </summary>
        public const string StartDateGreaterThanEndDate = "Start Date can not be greater than End Date";
        public const string EndDateOlderThanStartDate = "End Date can not be older than Start Date";
    }
}
