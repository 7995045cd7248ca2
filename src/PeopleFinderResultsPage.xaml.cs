/*
 * Shows the results of a people search. The constructor writes the count into Profile_Count, so
 * three results give "Profiles - 3", and hands the given collection to a new view model. The page
 * calls refresh each time it appears, and a tap pushes PeopleFinderDetailPage for that person.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.PF;

namespace JalveTo
{
    /// <summary>
    /// The people a search found; tapping one opens their details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleFinderResultsPage : ContentPage
    {
        public PeopleFinderResultsPageViewModel ViewModel => BindingContext as PeopleFinderResultsPageViewModel;

        public PeopleFinderResultsPage(ObservableCollection<Details> results)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The count is read once, so later changes to the collection do not update this label.
            Profile_Count.Text = "Profiles - " + results.Count;
            BindingContext = new PeopleFinderResultsPageViewModel()
            {
                PeopleFinderResultsList = results
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This also runs when the user comes back from the detail page.
            ViewModel.refresh();
        }

        async void PeopleFinderList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            PeopleFinderList.SelectedItem = null;
            // An item that is not a Details becomes null, and that null is passed to the detail
            // page.
            await Navigation.PushAsync(new PeopleFinderDetailPage(e.Item as Details));
        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
