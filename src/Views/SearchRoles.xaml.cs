/*
 * Shows a supplied list of roles for the user to pick one: the constructor binds a new
 * CompetencyVM and loads the roles into it, the search box takes focus whenever the page appears,
 * and a tap sends the chosen role through MessagingCenter and closes the page.
 */
namespace JalveTo.Views;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchRoles : ContentPage
{
    public JalveTo.ViewModels.CompetencyVM ViewModel;

    public SearchRoles(List<Models.BANDDESIGNATION> roles)
    {
        InitializeComponent();
         
        BindingContext = ViewModel = new JalveTo.ViewModels.CompetencyVM();

        GetRoles(roles);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        Rolesearch.Focus();
    }

    private void GetRoles(List<Models.BANDDESIGNATION> roles)
    {
        // A null list leaves both view-model lists at their defaults.
        if (roles != null)
        {
            ViewModel.Roles = roles;
            ViewModel.RoleItems = roles;
        }
    }

    void RoleList_Tapped(object sender, ItemTappedEventArgs e)
    {
        (sender as View).IsEnabled = false;

        //Get Item that user Tapping
        var item = e.Item as Models.BANDDESIGNATION;

        //Deselect items
        rolelView.SelectedItem = null;

        // Receivers must subscribe with SearchRoles as sender and the "Roles" message key to get
        // the tapped role.
        MessagingCenter.Send<SearchRoles, Models.BANDDESIGNATION>(this, "Roles", item);

        (sender as View).IsEnabled = true;
        Navigation.PopAsync();
    }
}
