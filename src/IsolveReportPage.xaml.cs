/*
 * Lists Results from an IsolveReportViewModel, refreshes it each time the page appears while
 * flagging the first time, and opens an IsolveDetailPage for a tapped item.
 */
using System;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsolveReportPage : ContentPage
    {
        /// <summary>
        /// True only until the first OnAppearing has passed it to refresh.
        /// </summary>
        private bool isOpenFirstTime;

        public IsolveReportViewModel ViewModel
        {
            get { return BindingContext as IsolveReportViewModel; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.refresh(isOpenFirstTime);
            isOpenFirstTime = false;
        }

        public IsolveReportPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new IsolveReportViewModel();
            isOpenFirstTime = true;
        }

        /// <summary>
        /// The list is disabled during the push so extra taps cannot open a second detail page.
        /// </summary>
        private async void IsolveList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Results selected = IsolveList.SelectedItem as Results;
            // Cleared so no row stays selected when this page reappears.
            IsolveList.SelectedItem = null;
            await Navigation.PushAsync(new IsolveDetailPage(selected));
            (sender as View).IsEnabled = true;
        }
    }
}
