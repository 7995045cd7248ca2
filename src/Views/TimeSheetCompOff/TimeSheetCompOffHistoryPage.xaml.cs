/*
 * Shows the comp-off history through a view-model that is also the binding context, and opens a
 * details page for a tapped row's request id. Row taps go through ItemTapped on iOS and through a
 * tap gesture on Android. Swiping a row stores it in _item and shows a confirmation popup; Yes
 * removes the row from the list, then asks the view-model to cancel that request. Returning from
 * the apply page reloads the history once.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels.CompOffVM;
using JalveTo.Models.CompOffModels;
using JalveTo.Models;


namespace JalveTo.Views.TimeSheetCompOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetCompOffHistoryPage : ContentPage
    {
        private CompOffHistoryListVM _viewModel;
        CompOffHistory _item;
        /// <summary>
        /// Set when the apply page is pushed, so that OnAppearing reloads the history only on the
        /// way back from it.
        /// </summary>
        bool _isnextPage;
        public TimeSheetCompOffHistoryPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel = new CompOffHistoryListVM();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_isnextPage)
            {
                // The flag is cleared after the reload so later appearances do not fetch again.
                _viewModel.GetCompoffHistory();
                _isnextPage = false;
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only iOS navigates here; on Android ListView_Tapped does it, so one tap never pushes
            // the details page twice.
            if (Device.RuntimePlatform == "iOS")
            {
                ((ListView)sender).SelectedItem = null;
                var cafmeal_item = e.Item as CompOffHistory;
                Navigation.PushAsync(new CompOffHistoryDetailsPage(cafmeal_item.compOffReqId));
            }
            
        }
        private void NoLabel_Clicked(object sender, EventArgs e)
        {

            _viewModel.IsCancelPopup = false;
        }

        private async void YesLabel_Clicked(object sender, EventArgs e)
        {
            try
            {


                // _item is set only by Delete_Invoked, so Yes does nothing until a row has been
                // swiped.
                if (_item != null)
                {
                    _viewModel.PopupViewHeader = "Cancelling !";
                    // The same popup becomes a progress view: the Yes/No confirmation is hidden
                    // and the busy indicator is shown.
                    _viewModel.CancelConfiramtion = false;
                    _viewModel.PopupIndicator = true;
                    _viewModel.PopupImage = false;
                    _viewModel.CancelResponseMsg = "Cancelling ... Please wait..";
                    _viewModel.IsCancelPopup = true;
                    // The row leaves the list before the cancel request is awaited.
                    _viewModel.CompOffHistoryList.Remove(_item);
                    await _viewModel.CancelCompoff(_item.compOffReqId);
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Nolabel_Tapped", ex.Message, "", "", "TimeSheetCompoffHistory", "");
            }
        }
        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            _viewModel.IsCancelPopup = false;
        }
        private async void ApplyCompOff_Tapped(object sender, EventArgs e)
        {
            _isnextPage = true;
            await Navigation.PushAsync(new TimeSheetCompOffPage());
        }
        void Delete_Invoked(object sender, EventArgs e)
        {
            try
            {

                _item = new CompOffHistory();
                var l_item = sender as SwipeItem;
                // The swipe item's CommandParameter carries the history row to cancel.
                _item = l_item.CommandParameter as CompOffHistory;


                _viewModel.PopupViewHeader = "Warning !";
                _viewModel.PopupIndicator = false;
                _viewModel.PopupImage = false;
                _viewModel.BtnCancel = false;
                // Shows the Yes/No confirmation instead of the single cancel button.
                _viewModel.CancelConfiramtion = true;
                _viewModel.CancelResponseMsg = "The selected Comp Off request will be cancelled. Do you want to continue?";
                _viewModel.IsCancelPopup = true;

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("Delete_Invoked", ex.Message, "", "", "TimeSheetCompoffHistory", "");
            }
        }

        void ListView_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the tapped row arrives as the gesture's Parameter.
                    var args = (e as TappedEventArgs).Parameter as CompOffHistory;
                    Navigation.PushAsync(new CompOffHistoryDetailsPage(args.compOffReqId));
                }

            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("ListView_Tapped", ex.Message, "", "", "TimeSheetCompoffHistory", "");
            }

        }

    }
}
