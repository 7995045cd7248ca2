/*
 * Plain data holder with one settable string, image, which stays null until assigned.
 */
namespace JalveTo.ViewModels
{
    public class HelpImageClass
    {
        public string image { get; set; }        
    }
}
