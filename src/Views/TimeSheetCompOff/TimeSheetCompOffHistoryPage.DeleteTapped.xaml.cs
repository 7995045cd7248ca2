/*
 * Stores the tapped comp-off history entry and fills the view model's fields to show a
 * confirmation popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.Models.CompOffModels;

namespace JalveTo.Views.TimeSheetCompOff
{
    public partial class TimeSheetCompOffHistoryPage : ContentPage
    {
       public async void Delete_Tapped(object sender, EventArgs e)
        {
            try
            {
               _item = new CompOffHistory();
               var tappedEventArgs = e as TappedEventArgs;
               // _item keeps the tapped entry after this handler returns; it becomes null when the
               // gesture parameter is not a CompOffHistory.
               _item = tappedEventArgs.Parameter as CompOffHistory;
               _viewModel.PopupViewHeader = "Warning !";
               _viewModel.PopupIndicator = false;
               _viewModel.PopupImage = false;
               _viewModel.BtnCancel = false;
               _viewModel.CancelConfiramtion = true;
               _viewModel.CancelResponseMsg = "The selected Comp Off request will be cancelled. Do you want to continue?";
               // Set last, after the header, flags and message are filled in.
               _viewModel.IsCancelPopup = true;
            }
            catch (Exception ex)
            {
                // If e is not TappedEventArgs, reading Parameter throws and the error is only
                // logged, so no popup appears.
                Config.WriteLogInfo("Delete_Tapped", ex.Message, "", "", "TimeSheetCompoffHistory", "");
            }
        }
    }
}
