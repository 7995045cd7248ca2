/*
 * Shows the view model's purchase orders, filters them by PO ID as the search text changes, and
 * opens a details page with a tapped order's line details. The shared App.IsPOBack flag links
 * these steps: a tap clears it before navigating, and OnAppearing reloads the list only when it is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using JalveTo.Strings;
using JalveTo.ViewModels;
using Models = JalveTo.Models;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POApprovalReportPage : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext is anything other than a PurchaseOrderReportViewModel.
        /// </summary>
        public PurchaseOrderReportViewModel PurchaseOrderReportViewModelObject => BindingContext as PurchaseOrderReportViewModel;

        private void SetLabels()
        {
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // After a tap has cleared the flag, returning to this page skips the reload and keeps
            // the current list.
            if(App.IsPOBack == true)
            {
                await PurchaseOrderReportViewModelObject.InitialiseViewModel();
                POList.ItemsSource = PurchaseOrderReportViewModelObject.PO_Output;
            }

        }

        public POApprovalReportPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PurchaseOrderReportViewModel();
            // The load is started but not awaited, so the constructor returns before the data
            // arrives.
            _ = PurchaseOrderReportViewModelObject.InitialiseViewModel();
            SetLabels();

        }

        private async void POList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Disabling the tapped view until PushAsync returns stops a second tap from starting
            // another fetch and push.
            App.IsPOBack = false;
            (sender as View).IsEnabled = false;

            // Clearing the selection lets the same row be tapped again.
            POList.SelectedItem = null;
            Models.PurchaseOrderOprIdReqBSOutput purchaseOrderReq = e.Item as Models.PurchaseOrderOprIdReqBSOutput;
            string record_id = purchaseOrderReq.PO_ID;
            string BUSINESS_UNIT = purchaseOrderReq.BUSINESS_UNIT;
            string OPRID = purchaseOrderReq.OPRID;
            Models.PODetaiels response = await PurchaseOrderReportViewModelObject.GetPOLineDetails(record_id, BUSINESS_UNIT, OPRID);

            List<Models.PurchaseOrderReviewResp> po_reviewresp = response.PurchaseOrderReviewResp;
            List<Models.PurchaseOrderAttachFileNamesResp> p_attachfileresp = response.PurchaseOrderAttachFileNamesResp;
            List<Models.PurchaseOrderReviewLineResp> p_reviewlineresp = response.PurchaseOrderReviewLineResp;

            await Navigation.PushAsync(new POApprovalDetails(po_reviewresp, p_attachfileresp, p_reviewlineresp));
            (sender as View).IsEnabled = true;
        }

        private void LblSearch_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Empty or null text restores the full list.
                POList.ItemsSource = PurchaseOrderReportViewModelObject.PO_Output;
            }
            else
            {
                var keyword = e.NewTextValue.ToLower();
                // The match ignores case, so "po12" matches "PO123".
                POList.ItemsSource = PurchaseOrderReportViewModelObject.PO_Output.Where(x => x.PO_ID.ToLower().Contains(keyword));
            }
        }
    }
}
