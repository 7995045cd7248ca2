/*
 * Shows the dates eligible for compensatory off and lets the user tick unlocked dates and give
 * each a description. It then submits them together through CompOffViewModel. The constructor
 * loads the rows into objCompoffResults through getcompoffdata. That list is the shared state read
 * by the checkbox messages, setSubmitButton and the submit handler. Submitting checks the ticked
 * rows, sends one Request per row, then replaces the date list with a results list sized to the
 * number of responses and a Done button that pops the page.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.ViewModels;

namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompOffRegister : ContentPage
	{
		Models.CustomCompoffModel Item;
		/// <summary>
		/// Holds one wrapper per eligible date in server order and is also LvDates' ItemsSource, so
		/// the rows shown and the rows validated are the same objects.
		/// </summary>
		List<CustomCompoffModel> objCompoffResults = new List<CustomCompoffModel>();
		/// <summary>
		/// Reused request envelope whose compoffdetails is replaced on each submission.
		/// </summary>
		CompoffRequestResults objfinalCompoffResults = new CompoffRequestResults();
		List<CustomCompoffModel> selectedCompoffs = new List<CustomCompoffModel>();


		public CompOffViewModel ViewModel => BindingContext as CompOffViewModel;
		public CompOffRegister()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = new CompOffViewModel();
			LvDates.ItemSelected += LvDates_ItemSelected;
			Btnsubmit.Clicked += Btnsubmit_Clicked;
			DoneBtn.Clicked += DoneBtn_Clicked;
			// Runs as async void and is not awaited, so the list fills after the constructor
			// returns.
			getcompoffdata();
			System.GC.Collect();
			// Any "Checked" message from a CheckBoxContentView re-runs setSubmitButton, whatever
			// the bool argument.
			Xamarin.Forms.MessagingCenter.Subscribe<CheckBoxContentView, bool>(this, "Checked", (sender, arg) =>
			{
				if (arg)
				{
					this.setSubmitButton();
				}
				else
				{
					this.setSubmitButton();
				}

			});
			serviceResults.ItemSelected += ServiceResults_ItemSelected;
		}

		private void ServiceResults_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			(sender as ListView).SelectedItem = null;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await ViewModel.InitialiseViewModel();
			System.GC.Collect();
		}


		private void DoneBtn_Clicked(object sender, System.EventArgs e)
		{
			Navigation.PopAsync();
		}

		private async void Btnsubmit_Clicked(object sender, System.EventArgs e)
		{
			(sender as View).IsEnabled = false;
			var viewmodel = new JalveTo.ViewModels.CompOffViewModel();
			var response = new List<Hrmsresponse>();
			if (objCompoffResults.Count == 0)
			{

				await DisplayAlert("Validation Failed", "Please provide the eligible Date and Description.", "OK");
				return;
			}
			else
			{
				bool flag = false;
				// flag ends true only if at least one ticked, unlocked row exists and every such
				// row has a non-empty comment. For example, with two ticked rows where the second
				// has no comment, flag becomes false and the loop stops.
				foreach (var item in objCompoffResults)
				{
					if (item.Item.checklistflag != "Y" && item.IsChecked)
					{
						if (item.Item.comments != null && item.Item.comments.Length > 0)
						{
							flag = true;
						}
						else
						{
							flag = false;
							break;
						}
					}

				}

				if (flag == false)
				{
					await DisplayAlert("Validation Failed", "Please provide the eligible Date and Description.", "OK", "Cancel");
					setSubmitButton();
					return;
				}
				else
				{

					var result = await DisplayAlert("Submit", "Are you sure to submit ?", "OK", "Cancel");
					if (result)
					{
						List<Request> lstrequestdata = new List<Request>();
						foreach (var item in objCompoffResults)
						{
							// Uses the same filter as the validation loop, so rows flagged "Y" are
							// never resent.
							if (item.Item.checklistflag != "Y" && item.IsChecked)
							{
								Request objrequestdata = new Request();
								objrequestdata.empid = JalveTo.Models.Config.UserId;
								objrequestdata.date = item.Item.date;
								objrequestdata.description = item.Item.comments;

								lstrequestdata.Add(objrequestdata);
							}

						}
						Compoffdetails objdetails = new Compoffdetails();
						objdetails.request = lstrequestdata;
						objdetails.bulksubmission = "";
						objfinalCompoffResults.compoffdetails = objdetails;
						var Response = await ViewModel.SubmitCompoff(objfinalCompoffResults);
						var result1 = Response.response.ToArray();
						int resultCount = 0;
						if (result1 != null)
						{
							resultCount = result1.Count<Response>();
						}
						// Sizes the results panel to its rows. A phone with 3 responses gets
						// 3*80+30 = 270, and 4 or more give -1, leaving the height unset. Other
						// idioms use 70 per row up to 6 responses.
						if (Device.Idiom == TargetIdiom.Phone)
						{
							if (resultCount < 4)
							{
								DoneView.HeightRequest = (resultCount * 80) + 30;
							}
							else
							{
								DoneView.HeightRequest = -1;
							}
						}
						else
						{
							if (resultCount < 7)
							{
								DoneView.HeightRequest = (resultCount * 70) + 30;
							}
							else
							{
								DoneView.HeightRequest = -1;
							}
						}
						serviceResults.ItemsSource = Response.response;
						serviceResults.SelectedItem = null;
						serviceResults.IsVisible = true;
						Stlist.IsVisible = false;
						Btnsubmit.IsVisible = false;
						DoneView.IsVisible = true;
					}
				}

			}


		}



		async void updateItem(object sender, System.EventArgs e)
		{
			if (Item != null)
			{
				var comments = Item.comments;
				string result = (sender as Editor).Text;

			}
		}

		private void LvDates_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			(sender as ListView).SelectedItem = null;
		}

		/// <summary>
		/// Submit is enabled while at least one ticked row is not flagged "Y". Pre-ticked "Y" rows
		/// never count.
		/// </summary>
		void setSubmitButton()
		{
			bool flag = false;
			foreach (var item in objCompoffResults)
			{
				if (item.Item.checklistflag != "Y" && item.IsChecked)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				Btnsubmit.IsEnabled = true;
			}
			else
			{
				Btnsubmit.IsEnabled = false;
			}
		}

		private async void getcompoffdata()
		{
			var compoffdata = await ViewModel.GetCompoffModules();
			if (compoffdata != null && compoffdata.hrmsresponse != null)
			{
				foreach (var item in compoffdata.hrmsresponse.compoffEligibleDate)
				{
					// Rows flagged "Y" are shown ticked, cannot be tapped and hide their comment
					// box, so they stay out of submission.
					if (item.checklistflag == "Y")
					{
						objCompoffResults.Add(new CustomCompoffModel()
						{
							IsChecked = true,
							AllowTap = false,
							CommBoxvisible = false,
							Item = item
						});
					}
					else
					{
						objCompoffResults.Add(new CustomCompoffModel()
						{
							IsChecked = false,
							AllowTap = true,
							CommBoxvisible = true,
							Item = item
						});

					}
				}
				LvDates.ItemsSource = objCompoffResults;
				LvDates.SeparatorColor = Color.Gray;
			}
			else
			{
				await DisplayAlert("Error", "Backend Service is not available . Please try again later.", "OK");
			}
			// IsCountNull is true when the service returned nothing or an empty date list.
			if (compoffdata == null || compoffdata.hrmsresponse == null || compoffdata.hrmsresponse.compoffEligibleDate.Count < 1)
			{
				ViewModel.IsCountNull = true;
			}
			else
			{
				ViewModel.IsCountNull = false;
			}

		}

	}
}
