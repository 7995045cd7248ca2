/*
 * Shows a person's reportees through NewEmployeeDetailsVM, which serves as both the binding
 * context and the state every handler changes. On construction, the reportees and then the
 * category mapping are loaded on the main thread. Issue_Clicked opens an info popup only once
 * categories exist, Issue_Selected shows the chosen category's description, and Button_Clicked_OK
 * resets all popup state.
 */
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using JalveTo.Models.ITOnboarding;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReporteePage : ContentPage
    {
        private NewEmployeeDetailsVM vm;
        private ReporteePage root;
        private Views.Controls.CustomNavigationBar NavbarControl;
        private StackLayout ToolbarList;
        private Grid ReporteeView, IssueDropdown;
        private ListView ReporteeView1;
        private ActivityIndicator Spinner;
        private ContentView InfoPopupView;
        private Helper.Controls.PickerControl issueitem;

        private sealed partial class RowTemplate
        {
            internal object[] parentValues;
            internal ReporteePage root;
        }
        public ReporteePage(string id, string name, ImageSource photo, string page = "")
        {
            InitializeComponent();
            BindingContext = vm = new NewEmployeeDetailsVM();
        
            // The loads are queued to run after the constructor returns, and GetReportees is
            // awaited before GetCategoryMapping starts, so the two run in that order.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await vm.GetReportees(id,name,photo);
                 await vm.GetCategoryMapping("GD");
                if (vm.MyReporteeDetails != null)
                {
                    if (vm.ReporteeCategory != null)
                    {

                    }
                }
            });
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Sends the "ReporteePage" message with true to subscribers each time the page
            // appears.
            MessagingCenter.Send(this, "ReporteePage", true);
        }
        private void Issue_Clicked(object sender, EventArgs e)
        {
            // Until the category mapping has loaded, tapping does nothing.
            if (vm.ReporteeCategory != null)
            {
                vm.IsEnableInfoPopup = true;
            }
        }
        private void Button_Clicked_OK(object sender, EventArgs e)
        {
            vm.IsDescription = false;
            vm.Description = "";
            vm.IsEnableInfoPopup = false;
            // A value of -1 means no choice is selected, which Issue_Selected ignores.
            vm.SelectedIndex = -1;
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The page pops itself and returns true, so the platform's default back handling is
            // skipped.
            Navigation.PopAsync();
            return true;
        }
        private void Issue_Selected(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            // A value of -1 means nothing is chosen, for example after Button_Clicked_OK resets
            // the selection.
            if (picker.SelectedIndex != -1)
            {
                Category SelItem = picker.SelectedItem as Category;
                vm.Description = SelItem.description;
                vm.IsDescription = true;
            }
        }

        private async void ReporteeView1_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection removes the row highlight, so the same row can be tapped
            // again.
            ReporteeView1.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
    }
}
