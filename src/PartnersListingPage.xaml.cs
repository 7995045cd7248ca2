/*
 * Builds a PartnersViewModel titled "PARTNERS" and starts loading it as soon as the page is
 * created. When a service row is tapped, the page picks that service's partners out of the view
 * model's MyPartners and pushes a PartnersList page with the service and those partners.
 */
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// The PARTNERS tile: the partners' services; a service opens the list of its partners.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersListingPage : ContentPage
    {
        public PartnersViewModel ViewModel => BindingContext as PartnersViewModel;

        public PartnersListingPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PartnersViewModel { PageTitle = "PARTNERS" };
            // The constructor does not wait for this task, so the page can show before the data
            // arrives.
            _ = ViewModel.refresh();
        }

        private async void LvServiceList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var service = e.Item as SResult;
            // Clears the tapped row's highlight.
            LvServiceList.SelectedItem = null;
            if (service == null)
                return;
            // If MyPartners is still null, for example because the load has not finished, an empty
            // list is passed on. Partners match only on an exact ServiceName string.
            var partners = (ViewModel.MyPartners ?? Enumerable.Empty<SPResult>()).Where(p => p.ServiceName == service.ServiceName).ToList();
            await Navigation.PushAsync(new PartnersList(service, partners));
        }

        private async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
