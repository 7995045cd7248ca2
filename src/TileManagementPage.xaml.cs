using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.ViewModels;
using JalveTo.Models;


namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TileManagementPage : ContentPage
    {

        TileManagementViewModel viewModel;

        public TileManagementPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            //  Bind the page to the View Model
            BindingContext = this.viewModel = new TileManagementViewModel();
        }

        /// <summary>
        /// Clearing focus on the list when it loses focus stops a lingering focused row from
        /// keeping the two-way bound TileSelectedItem active while staff type in the entry fields
        /// above.
        /// </summary>
        void ListView_Unfocused(object sender, FocusEventArgs e)
        {
            lstTiles.Unfocus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //  If the handling of the Refresh Command is to be move to ViewModel, the following line could be 
            //  used as a trigger instead.
            MessagingCenter.Send<TileManagementPage, bool>(this, "TileManagementPage", true);
        }

    }
}
