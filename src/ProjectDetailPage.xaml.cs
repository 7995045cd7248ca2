/*
 * Shows a project's current or previous details for the given id, name and photo, bound to a
 * NewEmployeeDetailsVM. The constructor queues loading of project details and then the "PD"
 * category mapping on the main thread, so the data arrives after the page is built. The History
 * switch swaps the title and the view model's opposite IsOpen/IsClosed flags. An issue picker
 * fills a description popup, which the OK button clears and closes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using JalveTo.ViewModels;
using JalveTo.Models.ITOnboarding;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectDetailPage : ContentPage
    {

        private NewEmployeeDetailsVM ViewModel { get; set; }

        public ProjectDetailPage (string id, string name, ImageSource photo, string page = "")
		{
			InitializeComponent ();

            NavbarControl.Title = "Current Project Details";

            NavigationPage.SetBackButtonTitle(this, "");
            // One instance serves as both binding source and handler target, so flag changes below
            // update the XAML bindings.
            BindingContext = ViewModel = new NewEmployeeDetailsVM();

            // Queued rather than awaited: the constructor returns before any data exists, and the
            // category fetch starts only after project details finish.
            Device.BeginInvokeOnMainThread(async () => {

                await ViewModel.GetProjectDetails(id, name, photo);
                await ViewModel.GetCategoryMapping("PD"); 
            });

            History.Toggled += W_Switch_Toggled;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance returns the view model to the current-project view.
            ViewModel.IsClosed = true;
            ViewModel.IsOpen = false;

            MessagingCenter.Send<ProjectDetailPage, bool>(this, "ProjectDetailPage", true);
        }

        void W_Switch_Toggled(object sender, ToggledEventArgs e)
        {

            if (History.IsToggled == true)
            {
                LblHistory.Opacity = 1;
                NavbarControl.Title = "Previous Project Details";
                ViewModel.IsClosed = false;
                ViewModel.IsOpen = true;
            }
            else
            {
                LblHistory.Opacity = 0.25;
                NavbarControl.Title = "Current Project Details";
                ViewModel.IsClosed = true;
                ViewModel.IsOpen = false;
            }
        }

        private async void CurrentProject_Tapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            // Clearing the selection removes the row highlight after a tap.
            CurrentProject.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }


        private async void PreviousProject_Tapped(object sender, ItemTappedEventArgs e)
        {

            (sender as View).IsEnabled = false;
            PreviousProject.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }

        void Issue_Clicked(object sender, System.EventArgs e)
        {
            ViewModel.IsEnableInfoPopup = true;
        }

        void Button_Clicked_OK(object sender, System.EventArgs e)
        {
            ViewModel.IsDescription = false;
            ViewModel.Description = "";
            ViewModel.IsEnableInfoPopup = false;
            // Issue_Selected ignores index -1, so this reset does not reopen the description.
            ViewModel.SelectedIndex = -1;
            
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Navigation.PopAsync();
            // Returning true marks the back press handled after the explicit pop.
            return true;
        }

        void Issue_Selected(object sender, System.EventArgs e)
        {
            var input = sender as Picker;

            if(input.SelectedIndex != -1)
            {
                var cat = input.SelectedItem as Category;

                // Example: "Ask ({Manager Name})" becomes "Ask " and then "Ask to change the
                // data".
                if(cat.description.Contains("({Manager Name})"))
                {
                    var str = cat.description.Replace("({Manager Name})", "");
                    ViewModel.Description = str + "to change the data";
                }
                else
                {
                    ViewModel.Description = cat.description;
                }

                ViewModel.IsDescription = true;

            }

        }
    }
}
