/*
 * Handles the buttons of the weekly timesheet's copy-previous-week prompt and no-data notice.
 * "Yes" hides the prompt, ties the loader grid's visibility to the view model's
 * OperationInProgress and loads the week before prvWeekStartDate; "No" only hides the prompt.
 */
using System;
using System.Linq;

using JalveTo.ViewModels;
using Xamarin.Forms;

namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {
        private async void Button_CpyYesClicked(object sender, EventArgs e)
        {
            // Kept so the catch can undo the seven-day shift if the load throws before the date is
            // moved back.
            var weekStart = prvWeekStartDate;
            try
            {
                (this.copyAlertPopup).IsVisible = false;
                // Binding source is viewModel, read by path "OperationInProgress".
                this.gridLoader.SetBinding(VisualElement.IsVisibleProperty, new Binding("OperationInProgress", BindingMode.OneWay, null, null, null, viewModel));
                // The load is called with the start moved back seven days, and the field is moved
                // forward again afterwards, so on success prvWeekStartDate ends where it began.
                prvWeekStartDate = prvWeekStartDate.AddDays(-7);
                await viewModel.PrevWeekDataLoading(prvWeekStartDate);
                prvWeekStartDate = prvWeekStartDate.AddDays(7);
                // A null or empty result hides the loader here.
                if (viewModel.PrvweekItems == null || viewModel.PrvweekItems.Count() <= 0)
                {
                    ViewModel_LoaderHidden();
                    viewModel.OperationInProgress = false;
                }
                viewModel.OperationInProgress = false;
                SubscribeLoaderEvents();
            }
            catch (Exception)
            {
                // On any failure the prompt is hidden, the date and loader state are reset and the user is told.
                this.copyAlertPopup.IsVisible = false;
                prvWeekStartDate = weekStart;
                viewModel.OperationInProgress = false;
                await DisplayAlert("Error", "Could not copy the previous week's entries.", "OK");
            }
        }
        private void Button_CpyNoClicked(object sender, EventArgs e)
        {
            this.copyAlertPopup.IsVisible = false;
        }
        private void Button_CpyOKClicked(object sender, EventArgs e)
        {
            // Clearing IsNoDataPopup in the view model dismisses the no-data notice.
            viewModel.IsNoDataPopup = false;
        }
    }
}
