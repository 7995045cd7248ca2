using System;
using JalveTo.Resources;
using JalveTo.ViewModels;
using JalveTo.Views.ViewUtilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseProfileSelector : ContentView
    {
        public ExpenseProfileViewModel ViewModel
        {
            get
            {
                return this.BindingContext as ExpenseProfileViewModel;
            }
        }

        public event Action<Models.ExpenseProfile> ProfileSelected;
        public event Action ProfileSelectionCancelled;

        public bool ShouldShow
        {
            get
            {
                return !ViewModel.IsEmpty;
            }
        }

        public ExpenseProfileSelector()
        {
            InitializeComponent();
            // The control builds its own view model, so any BindingContext the page would pass
            // down is replaced.
            BindingContext = new ExpenseProfileViewModel();
            ViewModel.OnProfileListChanged += ViewModel_OnProfileListChanged;
        }

        protected override void OnParentSet()
        {
            ViewModel.InitializeProfiles();
            base.OnParentSet();
        }

        void Handle_DeleteProfileClicked(object sender, EventArgs e)
        {
            // The delete button's ClassId is bound to the template ID, so the sender carries which
            // row was tapped.
            var profileID = (sender as View).ClassId;
            ViewModel.DeleteProfile(profileID);
        }

        async void Handle_ProfileSelectionCancelled(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            ProfileSelectionCancelled?.Invoke();
        }

        async void Handle_ProfileSelected(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection first lets the same template be tapped again, since a
            // selected item is not highlighted and stays tappable.
            ProfilesListView.SelectedItem = null;
            await ViewEffects.ShowTapEffect(sender as View);
            ProfileSelected?.Invoke(e.Item as Models.ExpenseProfile);
        }

        async void Handle_NoProfileSelected(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);
            // A null profile tells listeners the user chose to go on without a template.
            ProfileSelected?.Invoke(null);
            ProfilesListView.SelectedItem = null;
        }

        void ViewModel_OnProfileListChanged(int profilesCount)
        {
            // 40 per row matches the iOS cell height; 3 templates give 120. The list gets no
            // height of its own inside the Auto grid row, so the card grows with the template
            // count.
            ProfilesListView.HeightRequest = 40 * profilesCount;
        }

        public void SaveProfile(Models.ExpenseProfile profile)
        {
            ViewModel.SaveProfile(profile);
        }

        public void Initialize()
        {
            ViewModel.InitializeProfiles();
        }
    }
}
