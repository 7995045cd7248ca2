/*
 * Shows one expense history entry by wrapping it in a detail view model set as the binding
 * context; the ViewModel property casts that context back, giving null if another type replaces
 * it.
 */
using FFImageLoading.Forms;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseHistoryDetailsPage : ContentPage
    {
        // Bound to Details present on page
        ExpenseHistoryDetailPageViewModel ViewModel => BindingContext as ExpenseHistoryDetailPageViewModel;

        public ExpenseHistoryDetailsPage(ExpenseHistory history)
        {
            InitializeComponent();

            // An empty title hides the back-button text on pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new ExpenseHistoryDetailPageViewModel(history);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
