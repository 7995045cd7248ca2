/*
 * Navigation page that calls Destroy on each popped page implementing IDestructible.
 */
using JalveTo.Models;
using Xamarin.Forms;

namespace JalveTo.Views
{
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page page) : base(page)
        {
            this.Popped += Handle_Popped;
        }

        void Handle_Popped(object sender, NavigationEventArgs e)
        {
           ( e.Page as IDestructible)?.Destroy();
        }         
    }
}
