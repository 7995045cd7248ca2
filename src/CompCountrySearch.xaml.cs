/*
 * Shows a country search page: the constructor hands the given list to a CompetencyVM bound as the
 * page's context, and the search bar gets focus each time the page appears. Tapping a row sends
 * that country through MessagingCenter under "Country", then leaves the page.
 */
using System.Collections.Generic;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompCountrySearch : ContentPage
    {
        string fieldname;
        public CompetencyVM ViewModel;

        public CompCountrySearch(List<CountryData> countries)
        {
            InitializeComponent();
            BindingContext = ViewModel = new CompetencyVM();
            GetCountries(countries);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Searchbar1.Focus();
        }

        async void GetCountries(List<CountryData> countries)
        {
            if (countries != null)
            {
                // The same list fills both properties; a null list leaves them unset.
                ViewModel.CountryData = countries;
                ViewModel.CountryItems = countries;
            }
        }
        async void CountryList_Tapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var country = e.Item as CountryData;
            countrylView.SelectedItem = null;
            // Subscribers must use this page type as sender and CountryData as argument; a
            // non-CountryData item arrives as null.
            MessagingCenter.Send(this, "Country", country);
            (sender as View).IsEnabled = true;
            this.Navigation.PopAsync();
        }
    }
}
