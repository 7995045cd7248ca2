/*
 * Shows a list of reportees bound to an RMReporteeListVM, reloads it each time the page appears,
 * and opens a detail page for a tapped entry. Static RMDetailsSet fields carry state between
 * pages: they are reset on each appearance, and userID is set from the tapped item before
 * navigating.
 */
using System;
using System.Linq.Expressions;
using JalveTo.Models;
using Xamarin.Forms;

namespace JalveTo
{
    public partial class RMReporteeList : ContentPage
    {
        int count = 0;
        public RMReporteeListVM RMReporteeListVMObject
        {
            // Yields null if BindingContext holds anything other than an RMReporteeListVM, so
            // OnAppearing depends on the constructor having set it.
            get { return BindingContext as RMReporteeListVM; }
        }
        public RMReporteeList()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new RMReporteeListVM();
            SetLabels();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RMReporteeListVMObject.refreshAsync();
        
            RMDetailsSet.comments = "";
            RMDetailsSet.SupervisorName = " ";
        }

        void InitToolbar()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                return;
            }

            this.ToolbarItems.Add(new ToolbarItem
            {
                Icon = "menu_icon.png",
                Command = new Command(() => {ToolbarMenu_Clicked(); }),
                Name = "Toolbar_Menu"
            });
        }

        private void ToolbarMenu_Clicked()
        {
          
        }
        void Done_Button_Clicked(object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        void SetLabels()
        {           
            
        }


        private async void RMReporteeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((sender as View)).IsEnabled = false;
            var selectedSet = ReporteeListItems.SelectedItem as JalveTo.Models.reporteeList;
            // Clearing the selection lets the same row be tapped again later.
            ReporteeListItems.SelectedItem = null;
            RMDetailsSet.userID = selectedSet.employeeId;
            await Navigation.PushAsync(new RMDetailPage(selectedSet));
            ((sender as View)).IsEnabled = true;
        }
    }
}
