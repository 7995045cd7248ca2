/*
 * Adds one domain entry to an employee's list. The constructor binds a view model holding the
 * employee id and the caller's domain collection, then wires the add button to a handler. The
 * handler checks both entries, rejects a title already in the collection or a list already holding
 * six items, then appends the item, sends the collection under "EmpDomain" and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;
namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Add_Domain : ContentPage
    {
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;
        public Add_Domain(Int32 id , ObservableCollection<Domain> skills)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            LblMsg.Font = JalveTo.Style.FontSize_Details;
            LblMsg.FontFamily = "RobotoSlab";
            // The message label shows only when the caller passed an empty list.
            if(skills.Count < 1)
            {
                LblMsg.IsVisible = true;
            }
            BindingContext = new CompetencyCornerViewModal() { EmpID = id, DomainList = skills };
            // The lambda passes the caller's collection in place of the event args, so the handler
            // mutates that same instance.
            BtnDomain_Add.Clicked += (s,e) => BtnDomain_Add_Clicked(s, skills);
        }
        private async void BtnDomain_Add_Clicked(object sender, ObservableCollection<Domain> skills)
        {
            if (string.IsNullOrWhiteSpace(DomainAreaEntry.Text) || string.IsNullOrWhiteSpace(D_ExpEntry.Text))
            {
                await DisplayAlert("Alert", "Please fill all the required fields", "OK");
            }
            else
            {
                Domain domain_add = new Domain();
                domain_add.Title = DomainAreaEntry.Text;
                domain_add.MonthsWorked = D_ExpEntry.Text;
                domain_add.Employee = JalveTo.Models.Config.UserId;
                domain_add.LookupID = ViewModel.EmpID;
                ViewModel.isnew = true;
                domain_add.IsNew = ViewModel.isnew;
                // With 0 to 5 items an add is allowed, so at 5 the list reaches 6 and any further
                // add shows the limit alert.
                if (ViewModel.DomainList.Count <= 5)
                {
                    // The title match is exact and case-sensitive, so "Sales" and "sales" both
                    // pass.
                    var selectDomain = skills.Where(P => P.Title == domain_add.Title).ToList();
                    if (selectDomain.Count != 0)                                
                    {
                      await DisplayAlert("Duplicate entry ! ", "Remove duplicate and try submitting again ", "OK", "CANCEL");
                    }
                    else
                    {
                        skills.Add(domain_add);
                        MessagingCenter.Send(this, "EmpDomain", skills);
                        ViewModel.isrefresh = false;
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Can not add more than 6", "OK");
                }
            }
        }
    }
}
