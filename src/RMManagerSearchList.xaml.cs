/*
 * Shows people-finder search results so the user can pick a new manager for one reportee. The
 * constructor stores that reportee's details and the result count, and binds the list through a
 * view model. Tapping a result copies the stored details with the chosen person's name and id,
 * removes pages from the navigation stack, broadcasts the copy through MessagingCenter under "Hi",
 * then pushes a detail page for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMManagerSearchList : ContentPage
    {
        #region set objects to bind to fill the UI
        private int count = 0;
        private JalveTo.Models.reporteeList RMDet = new JalveTo.Models.reporteeList();
        /// <summary>
        /// Returns null if BindingContext is not a PeopleFinderResultsPageViewModel.
        /// </summary>
        public PeopleFinderResultsPageViewModel PeopleFinderResultsPageViewModelObject => this.BindingContext as PeopleFinderResultsPageViewModel;
        #endregion

        public System.Action OnResponseCompleted;

        public RMManagerSearchList(ObservableCollection<JalveTo.Models.PF.Details> _PeopleFinderResultSetList, reporteeList details)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            RMDet = details;
            // The count is read once here, so the profile label will not follow later changes to
            // the collection.
            count = _PeopleFinderResultSetList.Count;
            BindingContext = new PeopleFinderResultsPageViewModel()
            {
                PeopleFinderResultsList = _PeopleFinderResultSetList
            };
            SetLabels();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page is shown, not only on first display.
            PeopleFinderResultsPageViewModelObject.refresh();
        }
        /// <summary>
        /// adding menu icons
        /// </summary>
        private void InitToolbar()
        {
            if (Device.RuntimePlatform == Device.iOS) return;
            ToolbarItems.Add(new ToolbarItem()
            {
                Icon = "menu_icon.png",
                Command = new Command(() => { ToolbarMenu_Clicked(); }),
                Name = "Toolbar_Menu"
            });
        }
        #region setting UI
        private void ToolbarMenu_Clicked() { }
        private void SetLabels()
        {
            Heading.Text = string.Format("Search Results");
            Profile_Count.Text = "Profiles - " + count;
        }

        #endregion

        private async void PeopleFinderList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // The flag is cleared only after the pages are removed and the message is sent.
            PeopleFinderResultsPageViewModelObject.OperationInProgress = true;


            var selectedItem = PeopleFinderList.SelectedItem as JalveTo.Models.PF.Details;
            // Clearing the selection lets the same row be tapped again.
            PeopleFinderList.SelectedItem = null;

            (sender as View).IsEnabled = true;

            // A new object is filled so the stored details stay unchanged; only the new manager
            // fields come from the tapped result.
            var newObj = new JalveTo.Models.reporteeList();

            newObj.employeeId = RMDet.employeeId;
            newObj.supervisorId = RMDet.supervisorId;
            newObj.departmentDescription = RMDet.departmentDescription;
            newObj.departmentId = RMDet.departmentId;
            newObj.displayName = RMDet.displayName;
            newObj.supervisorName = RMDet.supervisorName;
            newObj.photo = RMDet.photo;
            newObj.fromDate = RMDet.fromDate;
            newObj.comments = RMDet.comments;
            newObj.newManagerName = selectedItem.PersonalInformation.FullName;
            newObj.newSupervisorId = selectedItem.PersonalInformation.id;
            newObj.currentManager = RMDet.currentManager;
            await removePage();
            MessagingCenter.Send(this, "Hi", newObj);
            PeopleFinderResultsPageViewModelObject.OperationInProgress = false;

            await Navigation.PushAsync(new RMDetailPage(newObj));

        }

        private async Task removePage()
        {
            // Count is read again on each pass while pages are removed, and the break stops after
            // two removals. A stack of 4 loses two pages, while a stack of 2 loses one because the
            // loop ends when a reaches 2 and Count is 1.
            for (int a = 1; a <= Navigation.NavigationStack.Count; a++)
            {
                if (a > 2)
                    break;
                // Always removes the page currently on top.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
            }
        }
    }
}
