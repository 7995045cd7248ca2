/*
 * Shows a Xamarin.Forms list of employee self-service menu entries and opens the screen that
 * matches a tapped entry. The constructor binds a fresh view model and fills the list from its
 * menu, and OnAppearing awaits the view model's refresh every time the page is shown. A tap
 * disables the tapped view and shows a spinner. It then compares the entry's type string against
 * fixed labels, pushes the matching page or launches an external app, logs the tap, and restores
 * the list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Views;
using JalveTo.Models;
using JalveTo.ViewModels;
using JalveTo.Models.EmpProfile;
using JalveTo.Views.Leapover;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeSelfServicePage : ContentPage
    {
        /// <summary>
        /// Reads the view model through BindingContext, so it is null until the constructor assigns
        /// one of this type.
        /// </summary>
        public EmployeeSelfServiceViewModel ViewModel => BindingContext as EmployeeSelfServiceViewModel;

        /// <summary>
        /// This instance is separate from the one assigned to BindingContext in the constructor, so
        /// changes to it are not seen through ViewModel.
        /// </summary>
        private EmployeeSelfServiceViewModel _viewmodel = new EmployeeSelfServiceViewModel();
        public EmployeeSelfServicePage()
        {
            InitializeComponent();
            // The empty title makes the back button of pages pushed from here show no text label.
            NavigationPage.SetBackButtonTitle(this, "");


            // BindingContext must be set before the next line, because ViewModel reads it and
            // would otherwise be null there.
            this.BindingContext = new EmployeeSelfServiceViewModel();
            EmployeeSelfServiceList.ItemsSource = ViewModel.GetEmployeeSelfServiceMenu();
        }

        /// <summary>
        /// On iOS this returns without adding anything, so the menu toolbar item exists only on
        /// other platforms.
        /// </summary>
        void InitToolbar()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return;

            #region ToolbarMenu


            ToolbarItems.Add(
                new ToolbarItem()

                {
                    Icon = "menu_icon.png",
                    Command = new Command(() =>
                    {
                        ToolbarMenu_Clicked();
                    }),
                    Name = "Toolbar_Menu"



                });

            #endregion


        }

        private void ToolbarMenu_Clicked()
        {
        }

        /// <summary>
        /// The base call runs first, then the menu data is refreshed on every appearance, including
        /// when returning from a pushed page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await ViewModel.refresh();
        }

        /// <summary>
        /// The tapped view is disabled while navigation is awaited so that repeated taps cannot
        /// push duplicate pages.
        /// </summary>
        async void EmployeeSelfServiceList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner.IsVisible = true;
            // Clearing the selection removes the highlight, so the same row looks fresh when the
            // user returns.
            EmployeeSelfServiceList.SelectedItem = null;

            EmployeeSelfService item = e.Item as EmployeeSelfService;

            // Each label is checked with its own if rather than else-if, but the labels are all
            // distinct, so at most one branch runs per tap. Matching is exact and case-sensitive,
            // and an unmatched type opens nothing.
            if (item.type == "GENERATE SALARY CERTIFICATE")
            {
                await Navigation.PushAsync(new SalaryCertificatePage());

            }

            if (item.type == "COMPOFF REGISTRATION")
            {
                await Navigation.PushAsync(new CompOffHistoryList());

            }

            if (item.type == "REPORTING MANAGER CHANGE")
            {
                await Navigation.PushAsync(new RMReporteeList());

            }

            if (item.type == "CRM")
            {
                await Navigation.PushAsync(new CRMMenu(Config.CRMMenu_Title));

            }

            if (item.type == "PM HANDBOOK")
            {
                await Navigation.PushAsync(new EmpHandbook());

            }

            if (item.type == "MY ALLOCATION DETAILS")
            {
                await Navigation.PushAsync(new MyAllocationPage("SelfService"));

            }



            if (item.type == "COMPETENCY CORNER")
            {
                await Navigation.PushAsync(new CompetencyCornerPage());

            }
            if (item.type == "NEWSBYTES")
            {
                await Navigation.PushAsync(new NewsbytesPage());
            }
            if (item.type == "NEW JOINEE ONBOARDING EXPERIENCE")
            {
                await Navigation.PushAsync(new CandidateOnboardingExprience());
            }
            if (item.type == "NEW JOINEE WEEKLY STATUS")
            {
                await Navigation.PushAsync(new EmpWeeklyReport());
            }
            if (item.type == "SUPERVISOR WEEKLY FEEDBACK")
            {
                // The same reportee page serves both feedback entries: 1 is passed for weekly
                // feedback and 0 for overall feedback.
                await Navigation.PushAsync(new MyReporteesPage(1));
            }
            if (item.type == "SUPERVISOR OVERALL FEEDBACK")
            {
                await Navigation.PushAsync(new MyReporteesPage(0));
            }
            if (item.type == "RAISE VISITOR REQUEST")
            {
                await Navigation.PushAsync(new VMTInstructions());
            }
            if (item.type == "REQUEST FOR TEMPORARY ID")
            {
                await Navigation.PushAsync(new ApplyTempIDInstructions());
            }
            if (item.type == "ABSENCE REQUEST HISTORY")
            {
                await Navigation.PushAsync(new AbsenceHistory());
            }

            if (item.type == "VIEW ABSENCE BALANCE")
            {
                await Navigation.PushAsync(new LeaveBalDetail(string.Empty));
            }
            if (item.type == "SWIPE REPORT")

            {
                await Navigation.PushAsync(new SwipeReport());
            }
            if (item.type == "NEWS @ NOON")
            {
                // This entry launches another app instead of pushing a page, so there is nothing
                // to await.
                App.LauncNewsAtNoonApp();
            }
            if (item.type == "SCAN VISITING CARD")
            {
                await Navigation.PushAsync(new Views.VisitingCard.VisitingCardPage());
            }
            if (item.type == "TIME SHEET")
            {
                await Navigation.PushAsync(new TimeSheetPage());
            }
            if (item.type == "WORK FROM HOME")
            {
                await Navigation.PushAsync(new WFHHomePage());
            }
            if (item.type == "TIME SHEET APPROVAL")
            {
                await Navigation.PushAsync(new TimeManagerReportees());
            }
            if (item.type == "HRMS")
            {
                await Navigation.PushAsync(new HRMSPage(Config.HRMS_Title, PageType.Fusion, Config.HRMSURL));
            }
            if (item.type == "LEAPOVER")
            {
                await Navigation.PushAsync(new Leapoverpage());
            }
            if (item.type == "TRAVEL")
            {
                await Navigation.PushAsync(new TravelHomePage());
            }
            if (item.type == "OFFICE ACCESS REQUEST")
            {
                await Navigation.PushAsync(new Views.OAR.OAR());
            }


            // Every tap is logged with its type, even one that matched no branch. The log runs
            // only after any awaited push has completed.
            JalveTo.Models.Config.NewsNoonLog(item.type, "", "SELF SERVICE", "Category", "Page", "Version", "");

            // The spinner is hidden and the view re-enabled only after the push returns, so the
            // list is usable again when the user navigates back.
            Spinner.IsVisible = false;
            (sender as View).IsEnabled = true;

        }
    }
}
