/*
 * A page for picking a manager by searching on an ID or a name. Submitting locks the inputs,
 * checks that at least one field is filled, and asks the RMSearchVM view model for matches. It
 * then sets the view model's Results flag from the match count and unlocks the inputs. Tapping a
 * match copies its name and id, plus the comments carried in from the caller, into RMDetailsSet
 * and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using JalveTo.Models;
using JalveTo.Models.PF;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMManagerSearch : ContentPage
    {
        /// <summary>
        /// Both constructors set a fresh RMSearchVM as BindingContext, so this cast only yields
        /// null if BindingContext is replaced later.
        /// </summary>
        public RMSearchVM SearchRMObj => BindingContext as RMSearchVM;
        public ObservableCollection<Details> _PeopleFinderResultSetList;

        reporteeList RMDet = new reporteeList();
        RMSearchVM RMVM = new RMSearchVM();

        #region Constructor
        public RMManagerSearch()
        {
            InitializeComponent();
            BindingContext = new RMSearchVM();
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        public RMManagerSearch(reporteeList details)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            
            // The caller's details are kept so their comments can be copied into RMDetailsSet when
            // a match is tapped.
            RMDet = details;
            BindingContext = new RMSearchVM();
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            setValues();
            // The search fields are emptied on every appearance, not just the first.
            EMPID.Text = null;
            EMPNAME.Text = null;
            SearchRMObj.refresh();
        }
        public void setValues()
        {
            SubmitButton.IsEnabled = true;
            EMPID.IsEnabled = true;
            EMPNAME.IsEnabled = true;
        }

        private async void PeopleFinderList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The item is read before the selection is cleared, because clearing first would leave
            // nothing to read.
            var item = PeopleFinderList.SelectedItem as Details;
            PeopleFinderList.SelectedItem = null;

            (sender as View).IsEnabled = true;

            RMDetailsSet.SupervisorName = item.PersonalInformation.FullName;
            RMDetailsSet.comments = RMDet.comments;
            RMDetailsSet.SupervisorID = item.PersonalInformation.id;
            Navigation.PopAsync();
        }

        private async void SubmitValues(object sender, EventArgs e)
        {

            string id = EMPID.Text;
            string Name = EMPNAME.Text;
            // The inputs stay locked while the search runs, and setValues below unlocks them again
            // on every path.
            SubmitButton.IsEnabled = false;
            EMPID.IsEnabled = false;
            EMPNAME.IsEnabled = false;


            // Either field on its own is enough; the alert shows only when both are empty.
            if (String.IsNullOrEmpty(id) && String.IsNullOrEmpty(Name))
            {
                await DisplayAlert("Manager Search", "Please enter UID or Name", "OK");
            }
            else
            {
                await SearchRMObj.GetResultsAsync(Name, id);
                // Results is false when nothing matched and true otherwise.
                if (SearchRMObj.PeopleFinderResultsList.Count == 0)
                {
                    await DisplayAlert("Manager Search", "No results found", "OK");
                    SearchRMObj.Results = false;
                }
                else
                {
                    SearchRMObj.Results = true;
                }
            }
            setValues();
        }
    }
}
