/*
 * Lets the user pick a visitor email, either from the search results or by typing a new one. The
 * choice goes back through MessagingCenter under "visitormail", and then the page pops itself.
 * Typing four or more characters passes the text to the view model and asks it to fetch matching
 * emails.
 */
using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchVisitorEmail : ContentPage
    {
        /// <summary>
        /// Gives null if BindingContext is later set to some other type.
        /// </summary>
        public VMTCreateRequestVM ViewModel => BindingContext as VMTCreateRequestVM;
        public SearchVisitorEmail()
        {
            InitializeComponent();
            BindingContext = new VMTCreateRequestVM();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void SearchListtapped(object sender, ItemTappedEventArgs e)
        {
            string email = (e.Item as JalveTo.Models.VMTRequest.VisitorEmail).email;
            MessagingCenter.Send(this, "visitormail", email);
            // Clears the selection so the tapped row does not stay highlighted.
            visitorEmailList.SelectedItem = null;
            Navigation.PopAsync();
        }

        void Newvisitor_Clicked(object sender, EventArgs args)
        {
            string email = Searchbar1.Text;
            // Sends the raw search-bar text, which may be empty or shorter than four characters.
            MessagingCenter.Send(this, "visitormail", email);
            Navigation.PopAsync();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = e.NewTextValue;
            // A value like "abc" does nothing, while "abcd" sets valueTyped and starts a lookup.
            if (searchText != null && searchText.Length >= 4)
            {
                ViewModel.valueTyped = searchText;
                ViewModel.GetVisitorEmailID();
            }
        }
    }
}
