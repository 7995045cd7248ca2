/*
 * Shows one comp-off history record: the constructor copies the record's fields into labels once,
 * and a new CompOffViewModel set as binding context is initialised each time the page appears.
 */
namespace JalveTo {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using JalveTo.Models;
    using JalveTo.ViewModels;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompoffHistoryDetails : global::Xamarin.Forms.ContentPage {
        
        private JalveTo.Models.Compoffhistory history;

        /// <summary>
        /// The `as` cast yields null if BindingContext is ever replaced with another type.
        /// </summary>
        public CompOffViewModel ViewModel => BindingContext as CompOffViewModel;

        public CompoffHistoryDetails(Compoffhistory history) {
            this.InitializeComponent();
            // The empty title is shown on the back button of pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new CompOffViewModel();
            this.history = history;
            // These are one-time copies, not bindings, so later changes to the record are not
            // shown.
            this.lblMangerName.Text = history.C_ManagerName;
            this.lblDate.Text = history.CpDate;
            this.lblDay.Text = history.Day;
            this.lblExpiryDate.Text = history.CpDateEx;
            this.lblMangerId.Text = history.managerid;
            this.lblStatus.Text = history.cmpstate;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs again on every reappearance, such as returning from a pushed page.
            await ViewModel.InitialiseViewModel();
        }
    }
}
