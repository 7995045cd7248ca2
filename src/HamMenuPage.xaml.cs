/*
 * Builds a menu page bound to a new HamMenuViewModel and exposes its XAML list through a public
 * field. On iOS, Boolean messages from AppsListPage switch the whole page's interaction on or off.
 * Tapping a row clears the list's selection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HamMenuPage : ContentPage
    {
        public ListView MenuList;

        /// <summary>
        /// Yields null if the binding context is anything other than a HamMenuViewModel.
        /// </summary>
        public HamMenuViewModel ViewModel => BindingContext as HamMenuViewModel;

        public HamMenuPage()
        {
            this.InitializeComponent();
            
            NavigationPage.SetBackButtonTitle(this, "");
            
            this.BindingContext = new HamMenuViewModel();
            // MenuOptions exists only after InitializeComponent has run.
            MenuList = MenuOptions;
            if(Device.OS == TargetPlatform.iOS)
            {
                MessagingCenter.Subscribe<AppsListPage, Boolean>(this, "uiInteractionEnable", (sender, arg) =>
                {
                    // A true message enables the page; false disables it.
                    if (arg == true)
                    {
                        this.IsEnabled = true;
                        MessagingCenter.Unsubscribe<AppsListPage, string>(this, "uiInteractionEnable");
                    }
                    else
                        this.IsEnabled = false;
                });
            }

        }

        /// <summary>
        /// Setting SelectedItem to null removes the row highlight after a tap.
        /// </summary>
        async void listSelected(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
             // De-select the row
            MenuOptions.SelectedItem = null;

           

            (sender as View).IsEnabled = true; 
        }



    }
}
