using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// Answer of Config.GetAvaillableModulesUrl: the apps (tiles) the user may open.
    /// </summary>
    public class ModuleApplication
    {
        public MstApplicationCollection MstApplicationCollection { get; set; }
    }

    public class MstApplicationCollection
    {
        public List<MstApplication> MstApplication { get; set; }
    }

    /// <summary>
    /// One tile: applicationName picks the page it opens, appName is the text shown, groupIcon the
    /// icon, count the pending badge; a filler tile has visibility false.
    /// </summary>
    public class MstApplication
    {
        public string applicationName { get; set; }
        public string appName { get; set; }
        public string groupIcon { get; set; }
        public bool visibility { get; set; } = true;
        public int count { get; set; }

        public bool ShowNotificationIcon
        {
            get { return count > 0; }
        }
    }
}
