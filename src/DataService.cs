using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalveTo.DataServices;
using JalveTo.Models;

namespace JalveTo
{
    /// <summary>
    /// Fixed lists of the app: the tile icons per theme and the flyout menu.
    /// </summary>
    public static class DataService
    {
        static readonly string[] Tiles =
        {
            "APPROVALS", "SELF SERVICE", "TICKETING", "PEOPLE FINDER", "PARTNERS", "PLATINUM SUPPORT", "NEWSBYTES",
            "SURVEY", "EXPENSE", "COMPETENCY", "TIME / ABSENCE", "NEWS@NOON", "HRMS", "REPORT", "BASE CAMP", "CRM",
            "TRAVEL", "LEAPOVER"
        };

        /// <summary>
        /// One icon per tile name, e.g. "APPROVALS" has "ic_approvals.png" in the light theme and
        /// "ic_approvals_dark.png" in the dark one.
        /// </summary>
        public static List<ThemeIcon> GetThemeIconsList(AppTheme theme)
        {
            var suffix = theme == AppTheme.Dark ? "_dark" : "";
            return Tiles.Select(t => new ThemeIcon
            {
                description = t,
                image = "ic_" + new string(t.ToLowerInvariant().Where(char.IsLetter).ToArray()) + suffix + ".png"
            }).ToList();
        }

        public static ObservableCollection<FlyoutItems> FlyoutItems()
        {
            return new ObservableCollection<FlyoutItems>(new[]
            {
                "MY PROFILE", "LOG", "RATE THE APP", "HELP AND SUPPORT", "ABOUT", "TERMS AND CONDITIONS", "SETTINGS", "ADMIN"
            }.Select(t => new FlyoutItems { Title = t }));
        }
    }
}

namespace JalveTo.DataServices
{
    /// <summary>
    /// A tile icon: description is the tile's name, image the picture.
    /// </summary>
    public class ThemeIcon
    {
        public string description { get; set; }
        public string image { get; set; }
    }
}

namespace JalveTo.Models
{
    /// <summary>
    /// An entry of the flyout menu.
    /// </summary>
    public class FlyoutItems
    {
        public string Title { get; set; }
    }
}
