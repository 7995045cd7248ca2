/*
 * Holds a title and icon string for one menu entry.
 */
namespace JalveTo.Views.Google
{
    public class Menu
    {
        public string Title { get; set; }
        public string Icon { get; set; }
    }
}
