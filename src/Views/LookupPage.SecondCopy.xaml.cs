/*
 * Shows a searchable list of strings inside a navigation stack and returns the chosen one to the
 * caller. The constructor builds a LookupPageViewModel from the items and the current selection,
 * and each edit of the search text asks that view model to filter. Tapping a row records it on the
 * view model, raises Selected with that string, then pops the page.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Helper.Exceptions;
using JalveTo.Interfaces;
using JalveTo.Models;
using JalveTo.Resources;
using JalveTo.Services.Interfaces;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LookupPage : ContentPage
    {
        public event Action<string> Selected;

        /// <summary>
        /// Resolved on each access from BindingContext, so it is null if BindingContext ever holds
        /// another type.
        /// </summary>
        private LookupPageViewModel ViewModel => BindingContext as LookupPageViewModel;

        public LookupPage(string title, IList<string> lookupItems, string selecteditem)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            NavBarControl.Title = title;
            Title = title;

            BindingContext = new LookupPageViewModel(lookupItems, selecteditem);
            SearchEntry.TextChanged += SearchEntry_OnTextChanged;
        }


        protected override void OnAppearing()
        {
            SearchEntry.Focus();
            base.OnAppearing();
        }

        private void SearchEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ViewModel.SearchAndFilterList(e.NewTextValue);
            }
            catch (Exception)
            {
            }
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is stored as its ToString() text, so a non-string item yields its
            // text form.
            ViewModel.SelectedItem = e.Item.ToString();
            ItemsListView.SelectedItem = null;
            OnSelected();
        }

        private void OnSelected()
        {
            // The event fires before the pop, so subscribers get the value while this page is
            // still on the stack; PopAsync is not awaited.
            Selected?.Invoke(ViewModel.SelectedItem);
            Navigation.PopAsync();
        }
    }
}
