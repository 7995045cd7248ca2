/*
 * Shows an employee's domains in a list, lets the user add or delete entries, and passes the
 * resulting list back when the page closes. The constructor seeds a view model with the given
 * collection and, when isclick is true, also starts a fetch by user id that replaces it.
 * OnAppearing rebinds the list and subscribes to "EmpDomain" messages from Add_Domain, which
 * replace the collection. OnDisappearing broadcasts the field mydomainist under
 * "EmpDomainUpdated", so that field must track ViewModel.DomainList after every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CmpCorner_DomainList : ContentPage
    {
        /// <summary>
        /// plusclicked only navigates while this is false, and OnAppearing resets it on each
        /// appearance.
        /// </summary>
        bool clicked;
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;
        /// <summary>
        /// Mirrors the collection bound to LvDomainList, and is the value sent to listeners in
        /// OnDisappearing.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Domain> mydomainist = new System.Collections.ObjectModel.ObservableCollection<Domain>();
        public CmpCorner_DomainList(System.Collections.ObjectModel.ObservableCollection<Domain> skills, int id, bool refresh, bool isclick)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new CompetencyCornerViewModal
            {
                DomainList = skills,
                EmpID = id,
                isrefresh = refresh
            };
            if (isclick)
            {

                ViewModel.OperationInProgress = true;
                // getdomain is async void and not awaited, so the constructor carries on and the
                // list is rebound only when the fetch completes.
                getdomain();
                ViewModel.OperationInProgress = false;
                isclick = false;

            }
            LvDomainList.ItemTapped += LvDomainList_ItemTapped;

        }
        async void getdomain()
        {

            var data = await ViewModel.GetEmployeeDomain(Config.UserId);
            ViewModel.DomainList = data;
            mydomainist = ViewModel.DomainList;
            LvDomainList.ItemsSource = mydomainist;
            ViewModel.IsCountNull = mydomainist.Count == 0;

        }

        private void LvDomainList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;

            // Clearing the selection keeps the tapped row from staying selected, so the same row
            // can be tapped again.
            LvDomainList.SelectedItem = null;

            (sender as View).IsEnabled = true;

        }
        private void plusclicked(object sender, EventArgs e)
        {
            if (!clicked)
            {
                var id = ViewModel.EmpID;
                var domlist = ViewModel.DomainList;
                // Add_Domain gets the current collection, and its result comes back through the
                // "EmpDomain" message subscribed in OnAppearing.
                Navigation.PushAsync(new Add_Domain(id, domlist));
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            clicked = false;
            mydomainist = ViewModel.DomainList;
            LvDomainList.ItemsSource = mydomainist;
            if (mydomainist.Count == 0)
            {
                ViewModel.IsCountNull = true;
            }
            else
            {
                ViewModel.IsCountNull = false;
            }
           
            // The handler swaps in the collection Add_Domain sends and recomputes IsCountNull, so
            // the view reflects additions when this page returns.
            MessagingCenter.Subscribe<Add_Domain, System.Collections.ObjectModel.ObservableCollection<Domain>>(this, "EmpDomain", (sender, arg) =>
            {
                ViewModel.DomainList = arg;
                mydomainist = ViewModel.DomainList;
                LvDomainList.ItemsSource = mydomainist;
                if (mydomainist.Count == 0)
                {
                    ViewModel.IsCountNull = true;
                }
                else
                {
                    ViewModel.IsCountNull = false;
                }
             
            });
        }
        async public void DeleteClicked(object sender, EventArgs e)
        {
            var item = (SwipeItem)sender;

            bool hasAccepted = await DisplayAlert("Alert", "Do you want to delete this ?", "Yes", "NO");
            if (hasAccepted)
            {
                LvDomainList.IsEnabled = false;

                // The row is found by comparing each Title with the swipe item's CommandParameter
                // as text, and with duplicate titles the first match is taken.
                var listitem = ViewModel.DomainList.Where(itm => itm.Title.ToString() == ((Xamarin.Forms.MenuItem)item).CommandParameter.ToString()).FirstOrDefault();

                int DomainID = Convert.ToInt32(listitem.ID);
                // Items flagged IsNew are removed from the collection without calling
                // DeleteDommain.
                if (listitem.IsNew)
                {
                    ViewModel.DomainList.Remove(listitem);
                    mydomainist = ViewModel.DomainList;
                    await DisplayAlert("Alert", "Item Deleted Successfully", "OK");
                    LvDomainList.IsEnabled = true;
                }
                else
                {
                    if (ViewModel.DomainList.Count >= 2)
                    {
                        // Only saved (non-new) items count toward the minimum: with two new and
                        // one saved item, the list holds three, yet c is 1 and the delete is
                        // refused.
                        var c = ViewModel.DomainList.Where(P => P.IsNew == false).ToList().Count;
                        if (c >= 2)
                        {
                            // The server delete is awaited before the local removal, and the alert
                            // then shows the view model's Message.
                            await ViewModel.DeleteDommain(DomainID);
                            ViewModel.DomainList.Remove(listitem);
                            mydomainist = ViewModel.DomainList;
                            await DisplayAlert("Alert", ViewModel.Message, "OK");
                            LvDomainList.IsEnabled = true;
                        }
                        else
                        {
                            await DisplayAlert("Alert ", "Unable to delete . Minimum 1 domain required ! Please save the changes and try again", "OK");
                            LvDomainList.IsEnabled = true;
                        }
                    }
                    else
                    {
                        await DisplayAlert("Alert ", "Unable to delete . Minimum 1 domain required ! Please save the changes and try again", "OK");
                        LvDomainList.IsEnabled = true;
                    }
                }

            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sends mydomainist so a subscribed page receives the list as edited here.
            MessagingCenter.Send<CmpCorner_DomainList, System.Collections.ObjectModel.ObservableCollection<Domain>>(this, "EmpDomainUpdated", mydomainist);
        }
    }
}
