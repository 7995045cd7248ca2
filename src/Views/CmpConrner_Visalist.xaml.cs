/*
 * Lists an employee's visa entries and lets the user add or delete them, keeping the list in step
 * with the add page. The page holds its own reference, myvisalist, to the view model's VisaList,
 * and reassigns it wherever that collection is replaced or edited. Opening the add page hands it
 * the current collection, and that page can send a replacement back under "EmpVisa", which
 * OnAppearing subscribes to. Leaving the page broadcasts the current collection as
 * "EmpVisaUpdated".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CmpConrner_Visalist : ContentPage
    {
        /// <summary>
        /// Checked by plusclicked before pushing the add page, and reset to false on each
        /// appearance.
        /// </summary>
        bool clicked;
        ObservableCollection<VisaDetails> myvisalist;
        public CompetencyCornerViewModal ViewModel
        {
            get { return BindingContext as CompetencyCornerViewModal; }
        }

        public CmpConrner_Visalist(ObservableCollection<VisaDetails> skills, int id, bool refresh, bool isclick)
        {
            myvisalist = new ObservableCollection<VisaDetails>();
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model starts with the caller's collection and employee id, so the list can
            // show before any fetch.
            BindingContext = new CompetencyCornerViewModal() { VisaList = skills, EmpID = id, isrefresh = refresh };
            LvVisaList.ItemTapped += LvVisaList_ItemTapped;

            // When isclick is true, the list is reloaded for Config.UserId rather than relying
            // only on the passed collection.
            if (isclick)
            {
                ViewModel.OperationInProgress = true;
                getvisa();
                ViewModel.OperationInProgress = false;
                isclick = false;
            }


        }

        async void getvisa()
        {
            ObservableCollection<VisaDetails> vl = await ViewModel.GetVisalist(Config.UserId);
            ViewModel.VisaList = vl;
            myvisalist = ViewModel.VisaList;
            LvVisaList.ItemsSource = myvisalist;
            // The empty-state flag is true both when the fetch returns null and when it returns no
            // entries.
            ViewModel.IsCountNull = myvisalist == null || myvisalist.Count == 0;
            
        }

        /// <summary>
        /// Clears the selection after a tap so no row stays highlighted.
        /// </summary>
        void LvVisaList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            LvVisaList.SelectedItem = null;
            (sender as View).IsEnabled = true;
        }
        void plusclicked(System.Object sender, System.EventArgs e)
        {
            if (!clicked)
            {

                var emp = ViewModel.EmpID;
                myvisalist = ViewModel.VisaList;

                // The add page receives the same collection instance the list shows, along with
                // the employee id.
                Navigation.PushAsync(new Add_VisaDetails(emp,myvisalist));
            }

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            clicked = false;
            myvisalist = ViewModel.VisaList;
            LvVisaList.ItemsSource = myvisalist;

            // IsCountNull drives the empty-state display: true for zero entries, false otherwise.
            if (myvisalist.Count == 0)
            {
                ViewModel.IsCountNull = true;
                
            }
            else
            {
                ViewModel.IsCountNull = false;
            }
            
            // Add_VisaDetails sends a replacement collection under "EmpVisa". The handler swaps it
            // into the view model and list, then recomputes the empty flag.
            MessagingCenter.Subscribe<Add_VisaDetails, ObservableCollection<VisaDetails>>(this, "EmpVisa", (sender, arg) =>
            {
                ViewModel.VisaList = arg;
                myvisalist = ViewModel.VisaList;
                LvVisaList.ItemsSource = myvisalist;
                if(myvisalist.Count == 0)
                {
                    ViewModel.IsCountNull = true;
                    
                }
                else
                {
                    ViewModel.IsCountNull = false;
                }
                
            });



        }

        public async void DeleteClicked(object sender, EventArgs e)
        {
            var item = (SwipeItem)sender;
            if (await DisplayAlert("Alert", "Do you want to delete this ?", "Yes", "NO"))
            {
                // The list stays disabled from confirmation until the result alert is dismissed.
                LvVisaList.IsEnabled = false;
                // The swipe item's binding context is the swiped entry; matching by Status text
                // is used only when that context is not available.
                VisaDetails listitem = item.BindingContext as VisaDetails ?? ViewModel.VisaList.Where(itm => itm.Status.ToString() == item.CommandParameter.ToString()).FirstOrDefault();
                var val = Convert.ToInt32(listitem.ID);
                // An ID of 0 is only removed from the local collection. Any other ID is first
                // deleted through ViewModel.DeleteVisa, then removed locally, and
                // ViewModel.Message is shown.
                if (Convert.ToInt32(listitem.ID) == 0)
                {
                    ViewModel.VisaList.Remove(listitem);
                    myvisalist = ViewModel.VisaList;
                    await DisplayAlert("Alert", "Item Deleted Successfully", "OK");
                    LvVisaList.IsEnabled = true;


                   
                }
                else
                {
                    
                    await ViewModel.DeleteVisa(val);
                    ViewModel.VisaList.Remove(listitem);
                    myvisalist = ViewModel.VisaList;
                    await DisplayAlert("Alert", ViewModel.Message, "OK");
                    LvVisaList.IsEnabled = true;


                }

            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Subscribers to "EmpVisaUpdated" receive whatever collection the page last held,
            // including local deletions.
            MessagingCenter.Send<CmpConrner_Visalist, ObservableCollection<VisaDetails>>(this, "EmpVisaUpdated", myvisalist);
            
        }
    }
}
