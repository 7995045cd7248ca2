/*
 * Shows a weekly report page whose list opens a status form for active entries, and reloads the
 * report after such a form signals a change. The "WeekUpdated" message only sets a flag; the
 * reload waits for the next OnAppearing, when the page is visible again.
 */
using System;

using Xamarin.Forms;

namespace JalveTo
{
	public partial class EmpWeeklyReport : ContentPage
	{
		bool refresh = false;
		EmpWeeklyReportViewModel viewModel;
		public EmpWeeklyReport ()
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle(this, "");
			this.BindingContext = viewModel = new EmpWeeklyReportViewModel();
			BtnOK.Clicked += BtnOK_Clicked;
		 MessagingCenter.Subscribe<EmpWeeklyStatusForm, bool>(this, "WeekUpdated", OnWeekUpdated,null);
		}
		void OnWeekUpdated (EmpWeeklyStatusForm sender, bool arg)
		{
			refresh = true;
		}
		void BtnOK_Clicked (object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}
		protected async override void OnAppearing()
		{
			base.OnAppearing();
			if(refresh){
				viewModel.GetCandidateWorkReport();
				refresh = false;
			}
		}
		void lstCandidateStatus_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			var listview = sender as ListView;
			if(listview!=null)
			{
				var report = listview.SelectedItem as EmployeeWeeklyReport;
				// Only entries whose status is exactly "Active" open the form.
				if(report.form_status == "Active")
				{
					Navigation.PushAsync(new EmpWeeklyStatusForm(report.id));
				}
			}
			// Clearing the selection lets the same row be tapped again.
			listview.SelectedItem = null;
		}

		void DoneButton_Clicked (object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}
	}
}
