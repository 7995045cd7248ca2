using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// The finance service orders waiting for the user's approval; a tapped order opens
    /// SOFinDetailPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOFinReportPage : ContentPage
    {
        public SOFinApprovalViewModel ViewModel => BindingContext as SOFinApprovalViewModel;

        public SOFinReportPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SOFinApprovalViewModel();
            App.IsSOBack = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on the first appearance and after a decision was posted.
            if (App.IsSOBack)
            {
                App.IsSOBack = false;
                await ViewModel.refresh();
            }
        }

        async void SOFinList_Tapped(object sender, ItemTappedEventArgs e)
        {
            SOFinListView.SelectedItem = null;
            await Navigation.PushAsync(new SOFinDetailPage(e.Item as Models.SOFin.SO_HDR));
        }
    }
}
