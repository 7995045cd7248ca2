/*
 * Supports the visitor request form by collecting a list of facilities to visit, checking the
 * visitor's details and submitting the request. Each facility entry pairs a facility with a person
 * to meet and a copy of the escorts picked so far. AddFacilityView redraws every entry as a card
 * after each add or delete. For visit type 8, both visit dates must fall on weekends, or both on
 * holidays that are fetched per facility. Submitting runs validateRequestAsync and then sends the
 * request through the view model, switching views to show the responses or a failure message.
 * After each redraw, AddFacilityView's finally block resets the selected facility, the holiday
 * dates and the loading flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JalveTo.Models;
using JalveTo.Models.VMTRequest;
using JalveTo.ViewModels;
using Xamarin.Forms;
using User = JalveTo.Models.VMTRequest.User;
using Response = JalveTo.Models.VMTRequest.Response;

namespace JalveTo
{
    public partial class VMTReqCreateDetails : ContentPage
    {
        #region delete escort/ facility events
        void EscortDeleteClicked(object sender, EventArgs e)
        {
            try
            {
                // The tapped delete image carries the escort as its binding context, and the
                // escort is then found again in the list by name.
                User usr = (User)((Image)sender).BindingContext;
                string name = usr.empName;
                // SingleOrDefault throws when two escorts share a name; the catch below only logs
                // it, so nothing is removed in that case.
                User selectedUser = ViewModel.EscortPeoples.SingleOrDefault(x => x.empName == name);
                if (selectedUser != null)
                {
                    ViewModel.EscortPeoples.Remove(selectedUser);
                    // Removing an escort turns the escort text input back on.
                    ViewModel.EscortTxtEnable = true;
                }
                //if last escort person is removed, make visit escort flag to false.
                if ((ViewModel.EscortPeoples.Count) == 0)
                {
                    // An empty list also clears IsEscort, so the next facility added is not
                    // flagged as escorted.
                    ViewModel.IsEscort = false;
                    ViewModel.EscortTxtEnable = true;
                }
                // Each escort row gets 50 units of height, for example 3 remaining escorts give
                // 150 and none gives 0.
                ViewModel.EscortHeight = (ViewModel.EscortPeoples.Count) * (50);
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo("EcsortDelclicked", ex.Message, "", "", "VMTReqCreateDtls","");
            }
        }
        public void FacilityDeleteClicked(object s, EventArgs e)
        {
            // ClassId holds the card's position, which AddFacilityView sets to the loop index, so
            // it lines up with VisitorFacilityList. The parse runs before the try block, so its
            // exceptions are not caught here.
            int indx = int.Parse(((Image)s).ClassId);
            try
            {
                // An index outside the list throws here, and the catch only logs it.
                ViewModel.VisitorFacilityList.RemoveAt(indx);


                if ((ViewModel.VisitorFacilityList.Count) == 0)
                {
                    ViewModel.IsFacility = false;
                }
                else
                {
                    // Rebuilding the cards renumbers their titles and the ClassId indexes, so
                    // later deletes still hit the right entry after positions shift.
                    AddFacilityView();
                }
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo("FacilityDelClicked", ex.Message, "", "", "VMTReqCreateDtls","");
            }

        }
        #endregion

        #region addfacility & escort events
        public async void AddfacilityClicked(object sender, EventArgs e)
        {
            try
            {
                // The null test comes first so that the empty-text test below can safely read
                // description and Text.
                if (selectedfacility == null || ToMeetTxt.Text == null)
                {
                    await DisplayAlert("Alert", "Facility and To Meet fields are mandatory ", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(selectedfacility.description) || string.IsNullOrEmpty(ToMeetTxt.Text))
                {
                    await DisplayAlert("Alert", "Facility and To Meet fields are mandatory ", "OK");
                    return;
                }

                // Type 8 triggers the weekend-or-holiday rule; the entry is not added if that rule
                // fails.
                if (type_id == 8)
                {
                    if (await ValidatePersonalDate() == false)
                    {
                        await DisplayAlert("Error", "Personal visit should be in Weekends or Holidays ", "OK");
                        return;
                    }
                }
                
                ViewModel.IsFacility = true;

                VisitorFacilityData newfaclyObj = new VisitorFacilityData();
                newfaclyObj.ToMeetPerson = new User();
                newfaclyObj.FacilityObj = new Facility();

                newfaclyObj.FacilityObj.description = selectedfacility.description;
                newfaclyObj.FacilityObj.id = selectedfacility.id;
                newfaclyObj.ToMeetPerson.empName = ToMeetTxt.Text;
                newfaclyObj.ToMeetPerson.empId = ToMeetTxt.ClassId;
                // The escorts are copied into a new collection so that clearing EscortPeoples
                // below does not empty the saved entry. The User objects themselves are shared.
                newfaclyObj.EscortDetails = new ObservableCollection<User>();
                foreach (User usr in ViewModel.EscortPeoples)
                    newfaclyObj.EscortDetails.Add(usr);
                
                ViewModel.VisitorFacilityList.Add(newfaclyObj);
                // After the entry is stored, the escort, to-meet and picker inputs are reset for
                // the next facility, and then the cards are redrawn.
                ViewModel.IsEscort = false;
                ToMeetTxt.Text = "";
                ViewModel.EscortTxtEnable = true;
                facilityPicker.SelectedIndex = -1;
                ViewModel.EscortPeoples.Clear();
                AddFacilityView();
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AddFacility", ex.Message, "", "", "VMTReqCreateDtls","");
            }

        }



        //To check the visit date should be in weekend or holiday  for personal type (8)
        public async System.Threading.Tasks.Task<bool> ValidatePersonalDate()
        {
            // Only the start and end dates are checked, not the days between them.
            var startDate = startDatePicker.Date;
            var endDate = endDatePicker.Date;

            // When both dates are on a weekend (for example Saturday to Sunday), the result is
            // true and no holiday data is loaded.
            if (CheckWeekend(startDate) && CheckWeekend(endDate))
                return true;
            
            // Holidays are fetched only when the cached list belongs to a different facility id
            // than the one selected.
            if (holidayList.facilityid != selectedfacility.id)
            {
                var _holidayList = await ViewModel.GetHolidayData(selectedfacility.id.ToString());
                holidayList = _holidayList;
                ViewModel.HolidayObj = holidayList.holiday;
            }

            // Both dates must be holidays; a Saturday start with a holiday end returns false,
            // because each rule needs both dates.
            if (CheckHoliday(startDate) && CheckHoliday(endDate))
                return true;

            return false;
        }

        public bool CheckWeekend(DateTime date)
        {
            try
            {
                DayOfWeek dt = date.DayOfWeek;
                if (dt == DayOfWeek.Saturday || dt == DayOfWeek.Sunday)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("CheckWeekend", ex.Message, "", "", "VMTReqCreateDtls","");
                return false;
            }
        }

        public bool CheckHoliday(DateTime date)
        {
            try
            {
                // Dates are compared as short date strings, so the time of day is ignored. A null
                // HolidayObj throws and is caught, giving false.
                if (ViewModel.HolidayObj.Any(item => item.date.ToShortDateString() == date.ToShortDateString()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("CheckHoliday", ex.Message, "", "", "VMTReqCreateDtls","");
                return false;
            }
        }

       
 
        #endregion

        #region Done / Reset / addVisitor button clicks functions

        private object GetThemeColor(string key)
        {
            object val;
            // A missing key leaves val null. Casting that null to Color throws, and the exception
            // ends up in AddFacilityView's catch.
            Application.Current.Resources.TryGetValue(key, out val);
            return val;
        }

        private object GetThemeStyle(string key)
        {
            object val;
            Application.Current.Resources.TryGetValue(key, out val);
            return val;
        }
        
        #endregion

        public void AddFacilityView()
        {
            // The container is cleared before the try block, so even a failed rebuild leaves no
            // stale cards.
            FacilityView.Children.Clear();
            try
            {
                
                ObservableCollection<VisitorFacilityData> VisitorFacilityList = ViewModel.VisitorFacilityList;
                for (int i = 0; i < VisitorFacilityList.Count; i++)
                {
                    // A null entry stops the loop and leaves later entries undrawn; the finally
                    // block still runs.
                    if (VisitorFacilityList[i] == null)
                    {
                        return;
                    }

                    CurvedLayout mainlayout = new CurvedLayout();
                    mainlayout.WidthRequest = 250;
                    mainlayout.Spacing = 5;
                    mainlayout.Padding = new Thickness(10, 10, 10, 10);
                    mainlayout.Margin = new Thickness(5, 5, 5, 5);
                    mainlayout.HasStroke = false;
                    mainlayout.CurvedCornerRadius = 1;
                    mainlayout.BackgroundColor = (Color)GetThemeColor("PageBackgroundColorPrimary");
                    mainlayout.HorizontalOptions = LayoutOptions.Center;

                    Grid mastergrid = new Grid();
                    mastergrid.RowSpacing = 10;
                    mastergrid.Padding = 0;
                    // The grid has four equal rows and two equal columns. The header spans both
                    // columns in row 0, facility and to-meet sit in column 0, and the escort list
                    // sits in column 1.
                    mastergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    mastergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    mastergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    mastergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    mastergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    mastergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // Titles are numbered from 1, so the entry at index 0 shows as "Facility - 1".
                    Label n1 = new Label() { Text = "Facility - " + (i + 1).ToString() };
                    n1.HorizontalOptions = LayoutOptions.StartAndExpand;
                    n1.VerticalOptions = LayoutOptions.CenterAndExpand;
                    n1.Style = (Xamarin.Forms.Style)GetThemeStyle("LableWhiteBold");

                    Label n2 = new Label() { Text = "Facility" };
                    n2.HorizontalOptions = LayoutOptions.StartAndExpand;
                    n2.Style = (Xamarin.Forms.Style)GetThemeStyle("Label_Normal");

                    Label l3 = new Label() { Text = "To Meet" };
                    l3.HorizontalOptions = LayoutOptions.StartAndExpand;
                    l3.Style = (Xamarin.Forms.Style)GetThemeStyle("Label_Normal");

                    Label l4 = new Label() { Text = "Escorted By" };
                    l4.HorizontalOptions = LayoutOptions.StartAndExpand;
                    l4.Style = (Xamarin.Forms.Style)GetThemeStyle("Label_Normal");

                    // ClassId stores the zero-based index that FacilityDeleteClicked parses back.
                    Image img = new Image() { Source = "delete.png", ClassId = i.ToString() };
                    img.WidthRequest = 30;
                    img.HeightRequest = 30;
                    img.HorizontalOptions = LayoutOptions.End;
                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    img.GestureRecognizers.Add(tap);
                    // The handler passes the tapped image as the sender, so FacilityDeleteClicked
                    // can read its ClassId.
                    tap.Tapped += (object s, EventArgs e) =>
                    {
                            FacilityDeleteClicked(s, e);
                    };

                    Label v2 = new Label() { Text = VisitorFacilityList[i].FacilityObj.description };
                    v2.HorizontalOptions = LayoutOptions.StartAndExpand;
                    v2.HorizontalTextAlignment = TextAlignment.End;
                    v2.Style = (Xamarin.Forms.Style)GetThemeStyle("LableWhiteBold");
                    v2.LineBreakMode = LineBreakMode.TailTruncation;

                    Label v3 = new Label() { Text = VisitorFacilityList[i].ToMeetPerson.empName };
                    v3.HorizontalOptions = LayoutOptions.StartAndExpand;
                    v3.LineBreakMode = LineBreakMode.TailTruncation;
                    v3.Style = (Xamarin.Forms.Style)GetThemeStyle("LableWhiteBold");


                    StackLayout layout1 = new StackLayout();
                    layout1.Margin = new Thickness(0, 10, 0, 0);
                    layout1.Orientation = StackOrientation.Vertical;
                    layout1.Children.Add(l4);
                    layout1.HorizontalOptions = LayoutOptions.EndAndExpand;
                    // Each escort copied into the entry becomes one label under "Escorted By".
                    foreach (User us in VisitorFacilityList[i].EscortDetails)
                    {
                        Label v4 = new Label() { Text = us.empName };
                        v4.HorizontalOptions = LayoutOptions.StartAndExpand;
                        v4.HorizontalTextAlignment = TextAlignment.Start;
                        v4.Style = (Xamarin.Forms.Style)GetThemeStyle("LableWhiteBold");
                        v4.LineBreakMode = LineBreakMode.TailTruncation;
                       
                        layout1.Children.Add(v4);
                    }

                    
                    StackLayout layout2 = new StackLayout();
                    layout2.Children.Add(n1);
                    layout2.Children.Add(img);
                    layout2.Orientation = StackOrientation.Horizontal;

                    StackLayout layout3 = new StackLayout();
                    layout3.Margin = new Thickness(0, 10, 0, 0);
                    layout3.Children.Add(n2);
                    layout3.Children.Add(v2);
                    layout3.Orientation = StackOrientation.Vertical;

                    StackLayout layout4 = new StackLayout();
                    layout4.Children.Add(l3);
                    layout4.Children.Add(v3);
                    layout4.Margin = new Thickness(0, 5, 0, 5);
                    layout4.VerticalOptions = LayoutOptions.CenterAndExpand;
                    layout4.Orientation = StackOrientation.Vertical;

                    mastergrid.Children.Add(layout2, 0, 0);
                    Grid.SetColumnSpan(layout2, 2);
                    mastergrid.Children.Add(layout3, 0, 1);
                    mastergrid.Children.Add(layout4, 0, 3);
                    mastergrid.Children.Add(layout1, 1, 1);
                    // The escort column starts at row 1 with a row span of 4.
                    Grid.SetRowSpan(layout1, 4);

                    mainlayout.Children.Add(mastergrid);
                    FacilityView.Children.Add(mainlayout);

                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AddFacilityview", ex.Message, "", "", "VMTReqCreateDtls","");
            }
            finally
            {
                // These resets run after every redraw, including one that fails, and they require
                // selectedfacility to be non-null.
                ViewModel.OperationInProgress = false;
                ViewModel.HolidayObj.Clear();
                // Clearing the id and description means a second add, before a new facility is
                // picked, fails the mandatory-field check in AddfacilityClicked.
                selectedfacility.id = 0;
                selectedfacility.description = "";
                IsholidayLoaded = false;
            }

        }
        private async void AddVisitorClicked(object sender, EventArgs e)
        {
            // Exceptions are handled inside sendRequestAsync, so this async void handler only
            // awaits it.
            await sendRequestAsync();
        }

        private async void EndDateSelected(object sender, EventArgs e)
        {
            try
            {
                

                // Ranges longer than 14 days are rejected: a start and end 15 days apart resets
                // the end to the start, while exactly 14 days is kept.
                if ((endDatePicker.Date - startDatePicker.Date).TotalDays > 14)
                {
                    await DisplayAlert("Error", "Visiting days exceeds time limit. Please select with 14 days timeperiod.", "OK");
                     endDatePicker.Date = startDatePicker.Date;
                }
            }
            catch(Exception ex)
            {
                Config.WriteLogInfo("enddate_selected", ex.Message, "", "", "VMTReqCreateDtls","");
            }
        }

        public bool IsEmptyCheck(string value)
        {
            // This returns true only when the text has at least one character that is not
            // whitespace.
            if (value == null) return false;

            return !string.IsNullOrWhiteSpace(value);
        }

        public bool ValidatePhone(string phone)
        {
            if (phone == null) return false;
            // The pattern allows an optional 1 to 3 digit country code, an optional 3 digit area
            // code, then 3 digits and 2 to 4 digits, plus optional extension digits. The bracketed
            // part is a character class, so any run of those letters, dots, dashes, bars or spaces
            // can come before the extension. For example, "555-1234" and "+1 (555) 123-4567" both
            // match.
            var r = new System.Text.RegularExpressions.Regex(@"^\s*(?:\+?(\d{1,3}))?([-. (]*(\d{3})[-. )]*)?((\d{3})[-. ]*(\d{2,4})(?:[-.|extension|EXTENSION ]*(\d+))?)\s*$");
            var res = r.Match(phone);
            if (res.Success)
                return true;
            else
                return false;
        }

        public async System.Threading.Tasks.Task<Boolean> validateRequestAsync()
        {
            try
            {
                var today = System.DateTime.Today;

                var endDate = endDatePicker.Date;
                var startDate = startDatePicker.Date;

                // The checks run in order, and the first failure shows its own alert and returns
                // false.
                if (ViewModel.VisitorFacilityList.Count== 0)
                {
                    await DisplayAlert("Error", "Please Add facility details" , "OK");
                    return false;
                }



                if (!IsEmptyCheck(FirstNameEntry.Text) || !IsEmptyCheck(SecondNameEntry.Text) ||
                    !IsEmptyCheck(AddressEntry.Text) || !IsEmptyCheck(CompanyEntry.Text) || !IsEmptyCheck(PurposeEntry.Text))
                {
                    await DisplayAlert("Error", "Please fill all required details", "OK");
                    return false;
                }

                if (!ValidatePhone(ContactNumberEntry.Text))
                {
                    await DisplayAlert("Error", "Please enter a valid phone number", "OK");
                    return false;
                }

                // An ID proof and a visit type must both be chosen; a type_id of 0 counts as not
                // chosen.
                if (ViewModel.idProofId == null || type_id == 0)
                {
                    await DisplayAlert("Error", "Please fill all required details", "OK");
                    return false;
                }


                // The visit is rejected only when the end date comes before the start date and the
                // start date is after today.
                if (endDate < startDate && startDate > today)
                {
                    await DisplayAlert("Error", "Invalid Visit date", "OK");
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                // Any exception is logged and treated as a failed validation, so nothing is sent.
                Config.WriteLogInfo("ValidateReqAsync", ex.Message, "", "", "VMTReqCreateDtls","");
                return false;
                
            }
        }

        public async System.Threading.Tasks.Task sendRequestAsync()
        {
            try
            {
                if (await validateRequestAsync() == true)
                {
                    // The form views are hidden while the request is in progress; a failed
                    // validation leaves the page unchanged.
                    ScrollView.IsVisible = false;
                    VmtView.IsVisible = false;
                    AddrequestData reqData = getRequestParam();
                    ObservableCollection<Response> SuccessList;
                    // The response is stored both on the view model and in the local list that
                    // decides what is shown.
                    var Result = ViewModel.ResponseList = SuccessList = await ViewModel.GetAdVisitorResponse(reqData);

                    // A null or empty response counts as a failure and shows the error label
                    // instead of the results list.
                    if (SuccessList == null || SuccessList.Count == 0)
                    {
                        FailMsgLbl.Text = "Some Error Occured in creating request. Please try again later";
                        FailMsgLbl.IsVisible = true;
                        serviceResults.IsVisible = false;
                    }
                    else
                    {
                        serviceResults.ItemsSource = SuccessList;
                        // Clearing the selection means the results list starts with no row
                        // highlighted.
                        serviceResults.SelectedItem = null;
                        serviceResults.IsVisible = true;
                        FailMsgLbl.IsVisible = false;
                    }
                    // On both the success and failure paths, VmtView stays hidden while the done
                    // controls are shown.
                    ScrollView.IsVisible = true;
                    DoneView.IsVisible = true;
                    ButtonDone.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // On an exception the scroll and form views are shown again so the error and the
                // form remain visible.
                FailMsgLbl.Text = "Some Error Occured in creating request. Please try again later";
                FailMsgLbl.IsVisible = true;
                serviceResults.IsVisible = false;
                ScrollView.IsVisible = true;
                VmtView.IsVisible = true;
                DoneView.IsVisible = true;

                Config.WriteLogInfo("sendReqAsync", ex.Message, "", "", "VMTReqCreateDtls","");
            }
        }

    }
}
