/*
 * Shows the signed-in employee's competency profile and hands it to a details page for editing.
 * The constructor creates the view model that every handler reads through ViewModel. On each
 * appearance the page checks the network, listens for flags sent back by CompetencyCornerDetails,
 * and reloads the employee record plus skills, domains and visas only when a save or first-time
 * flag is set. EditTapped passes the currently loaded data to the details page, and DeleteClicked
 * removes a location from the view model by name.
 */
using System;
using JalveTo.ViewModels;
using JalveTo.Services;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using System.Linq;
using Rg.Plugins.Popup.Extensions;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyCornerPage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext, so this is null if BindingContext is replaced by an object of
        /// another type.
        /// </summary>
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;
        int currentPosition;
        /// <summary>
        /// Set while the details page is being pushed so repeated taps cannot push it twice.
        /// </summary>
        bool clicked;

        public CompetencyCornerPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new CompetencyCornerViewModal();
        }





        public void DeleteClicked(object sender, EventArgs e)


        {
            var b = (Button)sender;
            var c = b.CommandParameter;


            // Matches on LocationName against the button's CommandParameter text, so
            // CommandParameter must be non-null; only the first match is removed, and deletedItem
            // is null when no name matches.
            var d = ViewModel.Emplocations.Where(itm => itm.LocationName == c.ToString());

            var deletedItem = d.FirstOrDefault();



            ViewModel.Emplocations.Remove(deletedItem);



        }
        private async void EditTapped(object sender, EventArgs e)
        {
            if (clicked == false)
            {
                clicked = true;
                int ID = Convert.ToInt32(ViewModel.Empdetails.ID);
                ViewModel.EmpID = ID;
                var empdetails = ViewModel.Empdetails;
                var empskill = ViewModel.EmployeeSkills;
                var empdomain = ViewModel.DomainList;
                var visalist = ViewModel.VisaList;
                // Cleared before navigating so the details page starts unsaved; its "EmpDataSave"
                // message can set the flag again.
                ViewModel.issaved = false;
                bool issaved = ViewModel.issaved;

                await Navigation.PushAsync(new CompetencyCornerDetails(ID, empdetails, empskill, empdomain, visalist, issaved));
                // Cleared only after PushAsync completes, which re-enables the tap.
                clicked = false;
            }
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var configure = DependencyService.Get<IDeviceState>();
            // When the network is unreachable only NoInternet is set, and nothing is loaded or
            // reset.
            bool isReachable = configure.isNetworkReachable(false);
            if (!isReachable)
            {


                ViewModel.NoInternet = true;
            }
            else
            {

                ViewModel.NoInternet = false;
                // Both messages come from the details page and set the flags tested below, which
                // decide whether data is reloaded.
                MessagingCenter.Subscribe<CompetencyCornerDetails, bool>(this, "EmpDataSave", (sender, arg) =>
                 {
                     ViewModel.issaved = arg;

                 });

                MessagingCenter.Subscribe<CompetencyCornerDetails, bool>(this, "Refresh", (sender, arg) =>
                {
                    ViewModel.isfirsttime = arg;

                });
                if (ViewModel.issaved || ViewModel.isfirsttime)
                {
                    // Scrolling stays disabled while loading, and stays disabled if the tracker
                    // returns an error message.
                    ScrollContent.IsEnabled = false;
                    ViewModel.Empdetails = await ViewModel.GetEmployeeTracker(Config.UserId);
                    if (!string.IsNullOrEmpty(ViewModel.Empdetails.ErrorMessage))
                    {
                        ViewModel.iserror = true;
                        // A missing 'Employee Tracker' list gets a generic message; any other
                        // error text is shown as returned.
                        if (ViewModel.Empdetails.ErrorMessage.Contains("List 'Employee Tracker' does not exist at site with URL"))
                        {

                            Lblerror.Text = "Please contact administrator";
                        }
                        else

                        {
                            Lblerror.Text = ViewModel.Empdetails.ErrorMessage;
                        }
                    }



                    else
                    {
                        ViewModel.iserror = false;
                        // Skills, domain and visa lists load only when a primary technology is
                        // set; the scroll lock is cleared either way.
                        if (ViewModel.Empdetails.Primary_Technology != null)
                        {
                            ViewModel.OperationInProgress = true;
                            var empskill = await ViewModel.GetEmployeeSkills(Config.UserId);
                            ViewModel.EmployeeSkills = empskill;

                            var empdomain = await ViewModel.GetEmployeeDomain(Config.UserId);
                            ViewModel.DomainList = empdomain;

                            var visalist = await ViewModel.GetVisalist(Config.UserId);
                            ViewModel.VisaList = visalist;


                            // The fetched lists are bound straight to the three layouts, as well
                            // as being stored on the view model for the details page.
                            BindableLayout.SetItemsSource(SkillsView, empskill);

                            BindableLayout.SetItemsSource(DomainView, empdomain);

                            BindableLayout.SetItemsSource(VisaView, visalist);


                            ScrollContent.IsEnabled = true;
                            ViewModel.OperationInProgress = false;
                        }
                        else
                        {
                            ScrollContent.IsEnabled = true;
                        }
                    }



                }
                // Reset after each online appearance, so a later return reloads only if the
                // details page reports a save again.
                ViewModel.issaved = false;

            }

        }
    }
}
