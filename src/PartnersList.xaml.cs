/*
 * Shows one service's partners in a Xamarin.Forms list and sets empty-result or no-network flags
 * on its view model. The service and its partners are passed in by the caller. Tapping a row
 * pushes a detail page for that partner.
 */
using System;
using System.Linq;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using System.Collections.Generic;
using JalveTo.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersList : ContentPage
    {
        /// <summary>
        /// The service passed to the constructor; list filtering matches partners against its
        /// ServiceName.
        /// </summary>
        private SResult Lpartner;

        public PartnersViewModel ViewModel => BindingContext as PartnersViewModel;
        public PartnersList(SResult Lpartner, List<SPResult> objlist)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // ViewModel casts BindingContext, so it stays null until this assignment, and every
            // ViewModel write below depends on it.
            BindingContext = new PartnersViewModel();
            this.Lpartner = Lpartner;
            LvPartnerList.ItemTapped += LvPartnerList_ItemTapped;
            ViewModel.PageTitle = Lpartner.ServiceName;
            LvPartnerList.ItemsSource = objlist;

            // An empty list sets NoInternet when the network is unreachable, and returns early
            // without touching IsCountNull. Otherwise it sets IsCountNull to mark the list as
            // empty.
            if (objlist.Count < 1)
            {
                if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                {
                    ViewModel.NoInternet = true;
                    return;
                }
                ViewModel.NoInternet = false;
                ViewModel.IsCountNull = true;
            }
            else
            {
                ViewModel.IsCountNull = false;
            }

        }
        private void bindListData()
        {
            SResult Ptype = Lpartner;
            if (ViewModel.MyPartners != null)
            {
                // Keeps only the partners whose ServiceName equals that of the stored service.
                var filtered = ViewModel.MyPartners.Where(P => P.ServiceName == Ptype.ServiceName).ToList();
                LvPartnerList.ItemsSource = filtered;

                if (filtered.Count < 1)
                {
                    if (!DependencyService.Get<IDeviceState>().isNetworkReachable())
                    {
                        ViewModel.NoInternet = true;
                        return;
                    }
                    ViewModel.NoInternet = false;
                    ViewModel.IsCountNull = true;
                }
                else
                {
                    ViewModel.IsCountNull = false;
                }
            }
        }

        private async void LvPartnerList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The item is read before the selection is cleared, since clearing sets SelectedItem
            // to null.
            var partner = LvPartnerList.SelectedItem as SPResult;
            LvPartnerList.SelectedItem = null;
            // The sender stays disabled until the push completes, so repeated taps cannot push
            // several detail pages.
            await Navigation.PushAsync(new PartnerDetailPage(partner));
            (sender as View).IsEnabled = true;
        }

        private async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }

    }
}
