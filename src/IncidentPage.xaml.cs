/*
 * Loads incident types from the view model into a list when the page is constructed, and opens a
 * detail page for whichever entry is tapped. The view model is assigned before the load begins,
 * because the load reads it through ViewModel.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using JalveTo.Models;
using JalveTo.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentPage : ContentPage
    {

        /// <summary>
        /// Null whenever BindingContext is not an IncidentViewModel.
        /// </summary>
        public IncidentViewModel ViewModel => BindingContext as IncidentViewModel;

        public IncidentPage()
        {
            InitializeComponent();

            // iOS: Hide the back button text
            NavigationPage.SetBackButtonTitle(this, "");

            BindingContext = new IncidentViewModel();
            // Not awaited, so the constructor returns before the list is filled.
            GetListItem();
        }
  
        private async void GetListItem()
        {
            IncidentCreation item = await ViewModel.GetModules();

            // A null response or a null details part leaves the list unfilled.
            if (item != null)
            {
                if (item.IsolveTktDetailsResp != null)
                {
                    List<IsolveTktDetail> data = item.IsolveTktDetailsResp.IsolveTktDetails;

                    IncidentType.ItemsSource = data;
                }
            }

        }


        /// <summary>
        /// Disables the sender until PushAsync completes, so repeated taps cannot push several
        /// detail pages.
        /// </summary>
        private async void IncidentList_Tapped(object sender, ItemTappedEventArgs e)
        {


            (sender as View).IsEnabled = false;

            IsolveTktDetail selectedItem = e.Item as IsolveTktDetail;
            // Clearing the selection removes the tapped row's highlight.
            IncidentType.SelectedItem = null;

            await Navigation.PushAsync(new IncidentDetailPage(selectedItem));

            (sender as View).IsEnabled = true;
        }
    }
}
