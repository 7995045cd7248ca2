/*
 * Shows one comp-off record's details by building a view model from the given id and binding the
 * page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels.CompOffVM;

namespace JalveTo.Views.TimeSheetCompOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompOffHistoryDetailsPage : ContentPage
    {
        CompOffEmpHistoryDtlsVM _viewModel;

        public CompOffHistoryDetailsPage(string compOffId)
        {
            InitializeComponent();
            // An empty title makes the back button that leads back to this page show no text.
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel = new CompOffEmpHistoryDtlsVM(compOffId);

            this.BindingContext = _viewModel;
        }
    }
}
