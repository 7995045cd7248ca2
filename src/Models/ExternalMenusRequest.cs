/*
 * Holds a list of external menu entries, each a menu name with its parent tile, under an integer
 * Id.
 */
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class ExternalMenus
    {
        public string MenuName { get; set; }
        public string ParentTile { get; set; }
    }

    public class ExternalMenusList
    {
        public int Id { get; set; }
        public List<ExternalMenus> ExternalMenusResult { get; set; }
    }
}
