/*
 * Builds its own view model, refreshes it each time the page appears, and filters the shown
 * purchase requests as the search text changes. Tapping a row opens a detail page for that
 * request. Afterwards the search is cleared, which brings back the full list through the same
 * text-changed handler.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequestReportsPage : ContentPage
    {
        /// <summary>
        /// The `as` cast gives null if the binding context is anything other than this view model
        /// type.
        /// </summary>
        public PurchaseRequestReportsViewModel ViewModel => BindingContext as PurchaseRequestReportsViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.refresh();
        }
        public PurchaseRequestReportsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new PurchaseRequestReportsViewModel();
            // Removing the handler before adding it keeps it attached at most once.
            lblSearch.TextChanged -= LblSearch_TextChanged;
            lblSearch.TextChanged += LblSearch_TextChanged;
        }
        private void LblSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text shows the whole collection again and clears the no-results flag.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                ViewModel.Noresults = false;
                PRList.ItemsSource = ViewModel.PurchaseRequests;
            }
            else
            {
                var keyword = e.NewTextValue.ToLower();
                // Matching is a case-insensitive substring test on five fields, so the keyword
                // "ab" matches a business unit of "LAB1".
                var search = (from x in ViewModel.PurchaseRequests
                              where x.NAME_DISPLAY_LABEL.ToLower().Contains(keyword)
                              || x.REQUESTOR_ID.ToLower().Contains(keyword)
                              || x.REQ_ID.ToLower().Contains(keyword)
                              || x.BUSINESS_UNIT.ToLower().Contains(keyword)
                              || x.SUBMISSION_DATE_label.ToLower().Contains(keyword) 

                              select x
                        ).ToList();
                if (search != null)
                {
                    var searchitems = search.ToList();
                    if (searchitems.Count > 0)
                    {
                        ViewModel.Noresults = false;
                    }
                    else
                    {
                        ViewModel.Noresults = true;
                    }
                    // The list shows a filtered copy, and the view model's collection is left
                    // unchanged.
                    PRList.ItemsSource = searchitems;
                }
            }
        }

        /// <summary>
        /// The list is disabled while the detail page is pushed so that repeated taps don't push it
        /// twice. The selection is cleared so the same row can be tapped again.
        /// </summary>
        private async void PRList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var row = PRList.SelectedItem as JalveTo.Models.PurchaseRequestOutput;
            PRList.SelectedItem = null;
            await this.Navigation.PushAsync(new PurchaseRequestDetailPage(row));
            (sender as View).IsEnabled = true;
            lblSearch.Text = string.Empty;
        }
        private void InitToolbar()
        {
            // On iOS no menu item is added.
            if (Device.RuntimePlatform == Device.iOS)
                return;

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => ToolbarMenu_Clicked()),
                Name = "Toolbar_Menu"
            });
        }
        private void ToolbarMenu_Clicked()
        {
        }
    }
}
