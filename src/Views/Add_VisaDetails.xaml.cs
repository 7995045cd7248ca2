/*
 * Shows a page where the user picks a visa status and validity date and appends the entry to a
 * visa list handed in by the caller. The constructor shares that list with the view model and
 * sends it under the "EmpVisa" message. Picking a status shows a free-text entry for "Other" and
 * enables the add button. Clicking add validates the entry, rejects duplicate statuses, enforces a
 * row cap, then sends the updated list again and closes the page.
 */
using System;
using System.Linq;
using JalveTo.ViewModels;
using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Helper;
using System.Collections.ObjectModel;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Add_VisaDetails : ContentPage
    {
        public CompetencyCornerViewModal ViewModel => BindingContext as CompetencyCornerViewModal;

        public Add_VisaDetails(int id, ObservableCollection<VisaDetails> skills)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // VisaList and skills are the same collection, so the count check in the click handler
            // sees entries added here.
            BindingContext = new CompetencyCornerViewModal { EmpID = id,VisaList=skills};
            // The lambda passes the caller's collection in place of the event arguments.
            BtnVisa_Add.Clicked += (s, e) => BtnVisa_Add_Clicked(s, skills);
            MessagingCenter.Send(this, "EmpVisa", skills);
            PkrVisa.SelectedIndexChanged += PkrVisa_SelectedIndexChanged;
        }
        private void PkrVisa_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the "Other" choice reveals the free-text entry; any selection enables the add
            // button.
            if (PkrVisa.SelectedItem == "Other")
            {
                LblPkrvisa.IsVisible = true;
            }
            else
            {
                LblPkrvisa.IsVisible = false;
            }
            BtnVisa_Add.IsEnabled = true;

        }
        async void BtnVisa_Add_Clicked(object sender, ObservableCollection<VisaDetails> skills)
        {
            var visacategory = PkrVisa.SelectedItem.ToString();
            // With "Other" picked and "Work permit" typed, the status becomes "Work permit";
            // otherwise the picker value stays.
            if (visacategory == "Other" && !string.IsNullOrEmpty(LblPkrvisa.Text))
            {
                visacategory = LblPkrvisa.Text;
            }
            else if (!string.IsNullOrEmpty(LblPkrvisa.Text))
            {
                visacategory = PkrVisa.SelectedItem.ToString();
            }

            if (string.IsNullOrEmpty(PkrVisa.SelectedItem.ToString()))
            {
                await DisplayAlert("Alert", "Please fill all the required fields", "OK");
                return;
            }

            // Reached with "Other" only when the text is empty, since typed text would already
            // have replaced it.
            if (visacategory == "Other" && string.IsNullOrEmpty(LblPkrvisa.Text))
            {
                await DisplayAlert("Alert", "Please specify status", "OK");
                return;
            }

            VisaDetails objRating = new VisaDetails();
            objRating.Status = visacategory;
            ViewModel.Date = Visa_Valid.Date;
            // The validity date is stored on the entry as the DateTime's string form.
            ViewModel.pkrdate = ViewModel.Date.ToString();
            objRating.Validtill = ViewModel.pkrdate;
            objRating.Employee = Config.UserId;
            objRating.LookupID = ViewModel.EmpID;



            ViewModel.isnew = true;
            objRating.IsNew = ViewModel.isnew;
            // Counts 0 to 4 allow an add, so the list tops out at 5 rows.
            if (ViewModel.VisaList.Count <= 4)  // ROW COUNT
            {
                // Status strings are compared exactly, so case differences count as distinct.
                var checkstatus = skills.Where(P => P.Status == objRating.Status).ToList();
                if (checkstatus.Count != 0)
                {
                    await DisplayAlert("Duplicate entry ! ", "Remove duplicate and try submitting again ", "OK", "CANCEL");
                }
                else
                {
                    skills.Add(objRating);
                    foreach (VisaDetails j in skills)
                    {
                        objRating.IsRefresh = true;
                    }
                    MessagingCenter.Send(this, "EmpVisa", skills);
                    ViewModel.isrefresh = false;
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await DisplayAlert("Alert", "Can not add more than 5", "OK");
            }
        }
    }
}
