/*
 * Shows the comp-off approval list for a manager and opens a detail page for a tapped entry. A new
 * view model is created and bound each time the page appears, and tapping a row pushes the detail
 * page with that row's item.
 */
using System;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheetCompOff
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CompOffApprovalPage : global::Xamarin.Forms.ContentPage
	{
        CompOffManagerApprovalListVM _viewModel;
        public CompOffApprovalPage ()
		{
            InitializeComponent ();
            // The empty title leaves the back button on pages pushed from here without text.
            NavigationPage.SetBackButtonTitle(this, "");
        }
		protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance, including a return from the detail page, binds a fresh instance
            // instead of reusing the previous one.
            _viewModel = new CompOffManagerApprovalListVM();
            this.BindingContext = _viewModel;
        }
        private void ApprovalsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection first keeps the tapped row from staying highlighted.
            try
            {
                ((ListView)sender).SelectedItem = null;
                var approvalCompOffHistory = e.Item as ApprovalCompOffHistory;
                Navigation.PushAsync(new CompApprovalDetailsPage(approvalCompOffHistory));
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed navigation leaves the user on this list.
                Config.WriteLogInfo("CompoffApproval_ListTapped", ex.Message, "", "", "CompoffApprovalList", "");
            }
        }
    }
}
