/*
 * Opens the domain or visa list editor for the current employee and sends a "Refresh" message when
 * the page goes away. Both buttons share the addclick flag, which is set on the first tap and
 * never cleared here.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    public partial class CompetencyCornerDetails : ContentPage
    {
        void BtnAdddDomain_Clicked(object sender, EventArgs e)
        {
            // Blocks repeated taps from pushing duplicate editor pages.
            if (!addclick)
            {
                addclick = true;
                int empId = ViewModel.EmpID;
                // Cleared before reading, so the editor always receives false.
                ViewModel.isrefresh = false;
                bool isrefresh = ViewModel.isrefresh;
                var domainlist = ViewModel.DomainList;
                bool isapireload = clicked;
                Navigation.PushAsync(new CmpCorner_DomainList(domainlist, empId, isrefresh, isapireload)); ;
            }
        }

        void BtnAddVisa_Clicked(object sender, EventArgs e)
        {
            if (!addclick)
            {
                addclick = true;
                int empId = ViewModel.EmpID;
                ViewModel.isrefresh = false;
                bool isrefresh = ViewModel.isrefresh;
                var Visalist = ViewModel.VisaList;
                bool isapireload = clicked;
                // Each visa item's IsRefresh is reset before the list is passed on.
                foreach(var visa in Visalist)
                {
                    visa.IsRefresh = false;
                }
                Navigation.PushAsync(new CmpConrner_Visalist(Visalist, empId, isrefresh, isapireload)); ;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Subscribers to "Refresh" always receive false.
            ViewModel.isfirsttime = false;
            MessagingCenter.Send(this, "Refresh", ViewModel.isfirsttime);
        }
    }
}
