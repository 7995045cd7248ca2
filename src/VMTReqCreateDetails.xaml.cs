/*
 * Drives a page for creating a visitor request for the visitor whose email is passed in. The
 * constructor wires list templates and focus handlers, then starts GetVisitorDetailsAsync, which
 * fills the view model and shows or hides form sections by the visitor's type id. Read-only
 * entries act as launchers: focusing them opens VmtEmployeeSearch, and the "ToMeet" and "Escort"
 * messages subscribed in OnAppearing carry the chosen User back to this page. The selected
 * facility, the holiday-loaded flag and type_id are fields shared across handlers, so the facility
 * must be picked before holidays can load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Models.VMTRequest;
using JalveTo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Helper;
using User = JalveTo.Models.VMTRequest.User;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTReqCreateDetails : ContentPage
    {
        /// <summary>
        /// Holds the facility the user picked. OnFacilityChanged overwrites its fields in place and
        /// never replaces the object, and LoadHoliday reads its id.
        /// </summary>
        private string facilityValue;
        Facility selectedfacility = new Facility();
        VMTCreateRequestVM ViewModel;
        int type_id;
        int visitor_id;
        /// <summary>
        /// Set to true only after a facility's holiday list loads with at least one entry.
        /// OnFacilityChanged resets it so the next holiday tap fetches data again.
        /// </summary>
        Boolean IsholidayLoaded = false;

        HolidayList holidayList = new HolidayList();

        public VMTReqCreateDetails(string VisitorEmail)
        {
            InitializeComponent();
            this.BindingContext = ViewModel = new VMTCreateRequestVM();
            HolidayListView.ItemTemplate = CreateDateDescriptionTemplate();
            EscortListView.ItemTemplate = CreateEscortTemplate();
            serviceResults.ItemTemplate = recordsdataTemplate;
            NavigationPage.SetBackButtonTitle(this, "");
            AssetToggle.Toggled += Switch_Toggled;
            // Not awaited, so construction finishes and the page can appear while the visitor data
            // is still loading; the method itself blocks input until it ends.
            GetVisitorDetailsAsync(VisitorEmail);

            VisitorType_lbl.Focused += VisitorType_Focused;
            EscortedByTxt.Focused += EscortedByTxt_Focused;
            ToMeetTxt.Focused += ToMeetTxt_Focused;

            // Both pickers share one lower bound, so no request date can be set before today.
            startDatePicker.MinimumDate = endDatePicker.MinimumDate = DateTime.Today;
            this.ViewModel.EscortPeoples.Clear();
            serviceResults.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscriptions are keyed on the VmtEmployeeSearch sender type and the message name,
            // so "ToMeet" fills the to-meet entry and "Escort" adds to the escort list. Messages
            // with a null name are ignored.
            MessagingCenter.Subscribe<VmtEmployeeSearch, User>(this, "ToMeet", (sender, arg) =>
            {
                if (arg.empName != null)
                {
                    ToMeetTxt.Text = arg.empName;
                    // ClassId keeps the employee id alongside the displayed name.
                    ToMeetTxt.ClassId = arg.empId;
                }

            });
            EscortListView.ItemsSource = ViewModel.EscortPeoples;
            MessagingCenter.Subscribe<VmtEmployeeSearch, User>(this, "Escort", (sender, arg) =>
            {
                if (arg.empName != null)
                {
                    AddEscort(arg);
                }
            });

        }

        private void ToMeetTxt_Focused(object sender, FocusEventArgs e)
        {
            Navigation.PushAsync(new VmtEmployeeSearch("tomeet"));
            // Unfocusing right away lets the next tap raise Focused again and reopen the search
            // page.
            ToMeetTxt.Unfocus();
        }

        private void EscortedByTxt_Focused(object sender, FocusEventArgs e)
        {
            Navigation.PushAsync(new VmtEmployeeSearch("escort"));
            EscortedByTxt.Unfocus();
        }

        public async Task GetVisitorDetailsAsync(string VisitorEmail)
        {
            try
            {
                // Blocks touches on the form while the busy flag is set. The finally block clears
                // both, even when the load throws.
                ScrollView.InputTransparent = true;
                ViewModel.OperationInProgress = true;
                MasterDetails masterDetails = await ViewModel.GetVisitorData(VisitorEmail);
                if (masterDetails.Facilities==null)
                {
                    Fulllayout.IsVisible = false;
                }
                ViewModel.emailId = VisitorEmail;
                ViewModel.visitorTypeValue = masterDetails.VisitorTypes.VisitorType;

                ViewModel.facilityValues = masterDetails.Facilities.Facility;
                ViewModel.IDProofValues = masterDetails.IDProofTypes.IDProofType;
                // The personal fields are filled only when the lookup returns at least one visitor
                // record; the first record is the one used.
                if (masterDetails.VisitorData.Visitor != null && masterDetails.VisitorData.Visitor.Count != 0)
                {
                    ViewModel.firstName = masterDetails.VisitorData.Visitor[0].first_name;
                    ViewModel.lastName = masterDetails.VisitorData.Visitor[0].last_name;
                    ViewModel.company = masterDetails.VisitorData.Visitor[0].company;
                    ViewModel.contactNumber = masterDetails.VisitorData.Visitor[0].contact_number.ToString();
                    ViewModel.address = masterDetails.VisitorData.Visitor[0].address;
                    ViewModel.visitorTypeValue = masterDetails.VisitorTypes.VisitorType;
                    type_id = masterDetails.VisitorData.Visitor[0].type_id;
                    visitor_id = masterDetails.VisitorData.Visitor[0].id;
                    if (IsEmptyCheck(masterDetails.VisitorData.Visitor[0].photo))
                    {
                        ViewModel.ImageHeight = Device.RuntimePlatform == Device.Android ? 250 : 250;
                        ViewModel.VisitorPhoto = masterDetails.VisitorData.Visitor[0].photo;
                    }
                    // Resolves the visitor's type id to its display name from the master list of
                    // visitor types.
                    var value = masterDetails.VisitorTypes.VisitorType.Where(X => X.id == type_id).FirstOrDefault().name;
                    VisitorType_lbl.Text = value;
                    // Type 7 shows the mail grid and photo view, type 8 shows the holiday grid and
                    // info view and locks the end date, type 6 shows only the photo view, and any
                    // other id hides all three.
                    if (type_id == 7)
                    {
                        MailGridView.IsVisible = true;
                        VisitorImageView.IsVisible = true;
                        HoliDayGridView.IsVisible = false;
                    }
                    else if (type_id == 8)
                    {
                        HoliDayGridView.IsVisible = true;
                        VisitorImageView.IsVisible = false;
                        MailGridView.IsVisible = false;
                        InfoView.IsVisible = true;
                        endDatePicker.IsEnabled = false;
                    }
                    else if (type_id == 6)
                    {
                        VisitorImageView.IsVisible = true;
                        MailGridView.IsVisible = false;
                        HoliDayGridView.IsVisible = false;
                    }
                    else
                    {
                        VisitorImageView.IsVisible = false;
                        HoliDayGridView.IsVisible = false;
                        MailGridView.IsVisible = false;
                    }
                }
            }
            catch (Exception ee)
            {
                // Failures are logged and not shown to the user; the finally block still
                // re-enables the form.
                Config.WriteLogInfo("GetVisitorDetailsAsync", ee.Message, "", "", "VMTReqCreateDtls", "");
            }
            finally
            {
                ScrollView.InputTransparent = false;
                ViewModel.OperationInProgress = false;

            }
        }

        private void VisitorType_Focused(object sender, FocusEventArgs e)
        {
            (sender as Entry).Unfocus();
            // IsVisitorType records whether the type list is open. The arrow flags and grid
            // visibility flip together so the icon matches the list state.
            if (!ViewModel.IsVisitorType)
            {
                ViewModel.TypeArrowDown = false;
                ViewModel.TypeArrowUp = true;
                VisitorTypeGrid.IsVisible = true;
                ViewModel.IsVisitorType = true;
            }
            else
            {
                ViewModel.TypeArrowDown = true;
                ViewModel.TypeArrowUp = false;
                VisitorTypeGrid.IsVisible = false;
                ViewModel.IsVisitorType = false;
            }
        }

        /// <summary>
        /// Same toggle as VisitorType_Focused, raised by a click instead of focus.
        /// </summary>
        private void VisitorTypeClicked(object sender, EventArgs e)
        {
            if (!ViewModel.IsVisitorType)
            {
                ViewModel.TypeArrowDown = false;
                ViewModel.TypeArrowUp = true;
                VisitorTypeGrid.IsVisible = true;
                ViewModel.IsVisitorType = true;
            }
            else
            {
                ViewModel.TypeArrowDown = true;
                ViewModel.TypeArrowUp = false;
                VisitorTypeGrid.IsVisible = false;
                ViewModel.IsVisitorType = false;
            }
        }
        /// <summary>
        /// Empties the chosen facilities, calls AddFacilityView, and sets IsFacility to false only
        /// if the list is still empty afterwards. It also clears the facility picker and the
        /// to-meet entry.
        /// </summary>
        private void ClearFacilityView()
        {
            this.ViewModel.VisitorFacilityList.Clear();
            AddFacilityView();
            if (ViewModel.VisitorFacilityList.Count == 0)
            {
                ViewModel.IsFacility = false;
            }
            facilityPicker.SelectedIndex = -1;
            ToMeetTxt.Text = "";
        }

        private void VisitorTypeTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {

                // Picking a new type first clears the end-date lock and any photo, so state from
                // the previous type does not carry over.
                endDatePicker.IsEnabled = true;
                ViewModel.visitorPhoto.imageb64 = "";
                ViewModel.VisitorPhoto = "";
                ViewModel.ImageHeight = 0;

                VisitorType item = e.Item as VisitorType;
                type_id = item.id;
                VisitorType_lbl.Text = item.name;
                if (item.id == 7)
                {
                    MailGridView.IsVisible = true;
                    VisitorImageView.IsVisible = true;
                    HoliDayGridView.IsVisible = false;
                    InfoView.IsVisible = false;
                }
                else if (item.id == 8)
                {
                    // For type 8 the facility choices are reset, and the end date is copied from
                    // the start date and disabled, so the visit covers a single day.
                    ClearFacilityView();

                    HoliDayGridView.IsVisible = true;
                    InfoView.IsVisible = true;
                    endDatePicker.Date = startDatePicker.Date;
                    endDatePicker.IsEnabled = false;
                    VisitorImageView.IsVisible = false;
                    MailGridView.IsVisible = false;

                }
                else if (item.id == 6)
                {
                    VisitorImageView.IsVisible = true;
                    HoliDayGridView.IsVisible = false;
                    MailGridView.IsVisible = false;
                    InfoView.IsVisible = false;
                }
                else
                {
                    VisitorImageView.IsVisible = false;
                    MailGridView.IsVisible = false;
                    HoliDayGridView.IsVisible = false;
                    InfoView.IsVisible = false;
                }
                // Whatever type was picked, the dropdown closes and the list selection is cleared,
                // so tapping the same type again still raises the tap event.
                VisitorTypeGrid.IsVisible = false;
                ViewModel.IsVisitorType = false;
                ViewModel.TypeArrowDown = true;
                ViewModel.TypeArrowUp = false;
                VisitorTypeListView.SelectedItem = null;
                VisitorType_lbl.Unfocus();
            }
            catch (Exception ee)
            {
                Config.WriteLogInfo("VisitorTypeTapped", ee.Message, "", "", "VMTReqCreateDtls", "");
            }
        }

        /// <summary>
        /// Before the first load, the tap fetches holidays. After that it only shows or hides the
        /// holiday list without calling the service again.
        /// </summary>
        async void HolidayTapped(Object sender, EventArgs e)
        {
            if (IsholidayLoaded)
            {
                if (ViewModel.ShowHoliday)
                {
                    ViewModel.ShowHoliday = false;
                    // On Android the scroll view stops taking touches while the holiday list is
                    // shown and takes them again when it is hidden.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        ScrollView.InputTransparent = false;

                    }
                }
                else
                {
                    ViewModel.ShowHoliday = true;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        ScrollView.InputTransparent = true;
                    }
                }

            }
            else
            {
                LoadHoliday();
            }
        }

        public async void LoadHoliday()
        {
            try
            {
                if (selectedfacility != null)
                {
                    // The field starts as a new Facility whose id is 0, so id 0 means no facility
                    // has been chosen yet.
                    if (selectedfacility.id == 0)
                    {
                        await DisplayAlert("Error", "Please Select a facility ", "OK");
                        return;
                    }
                    HolidayList obj = await ViewModel.GetHolidayData(selectedfacility.id.ToString());
                    holidayList = obj;
                    ViewModel.HolidayObj = holidayList.holiday;
                    // An empty holiday list leaves IsholidayLoaded false, so the next tap queries
                    // the service again.
                    if (ViewModel.HolidayObj.Count != 0)
                    {
                        ViewModel.ShowHoliday = true;
                        IsholidayLoaded = true;
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            ScrollView.InputTransparent = true;

                        }
                    }
                    else { await DisplayAlert("Alert", "Sorry, Holiday calender is not available for this facilty ", "OK"); }

                }
                else
                {
                    await DisplayAlert("Error", "Please Select a facility ", "OK");
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("LoadHoliday", ex.Message, "", "", "VMTReqCreateDtls", "");
            }

        }


        public void ResultItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection stops the row staying highlighted and lets the same row be
            // tapped again.
            serviceResults.SelectedItem = null;
        }

        public void holidayItemTapped(object sender, EventArgs e)
        {
            HolidayListView.SelectedItem = null;
        }

        public async void OnFacilityChanged(object sender, EventArgs e)
        {
            try
            {

                var picker = (Picker)sender;
                var selectedObj = (Facility)picker.SelectedItem;

                int SelectedIndex = picker.SelectedIndex;
                ObservableCollection<VisitorFacilityData> FacilityList = ViewModel.VisitorFacilityList;
                // A cleared picker (index -1) changes nothing. This also covers the handler
                // running again after the duplicate branch resets the index.
                if (SelectedIndex != -1)
                {
                    if (FacilityList != null && FacilityList.Count > 0)
                    {
                        // A facility already in VisitorFacilityList is refused and the picker is
                        // cleared. Otherwise its id and description are copied into
                        // selectedfacility, and the holiday cache is marked stale.
                        if (!FacilityList.Any(s => s.FacilityObj.id == selectedObj.id))
                        {
                            selectedfacility.description = selectedObj.description;
                            selectedfacility.id = selectedObj.id;
                            IsholidayLoaded = false;
                        }
                        else
                        {
                            await DisplayAlert("Error", "Facility is alreay selected. Please select another one.", "OK");
                            picker.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        selectedfacility.description = selectedObj.description;
                        selectedfacility.id = selectedObj.id;
                        IsholidayLoaded = false;
                    }

                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("OnFacilityChanged", ex.Message, "", "", "VMTReqCreateDtls", "");
            }
        }

        void IdProofChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var selectedObj = (IDProofType)picker.SelectedItem;
            // The id of the chosen proof type is stored as a string, and a cleared picker leaves
            // the previous value unchanged.
            if (picker.SelectedIndex != -1)
            {
                ViewModel.idProofId = selectedObj.id.ToString();
            }
        }

        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // HaveAsset is kept as 1 or 0 to match the switch, and the asset details section is
            // shown only while the switch is on.
            if (AssetToggle.IsToggled)
            {
                await DisplayAlert("Alert", "Please select from the options below as required. Non selection will be treated as No", "OK");
                ViewModel.HaveAsset = 1;
                AssetDetails.IsVisible = true;
            }
            else
            {
                ViewModel.HaveAsset = 0;
                AssetDetails.IsVisible = false;
            }

        }

        private async void GuestWifiTapped(object sender, EventArgs e)
        {
            // IsGuestWifi and IsNoGuestWifi are kept opposite, and the alert is shown only when
            // turning the option on.
            if (ViewModel.IsGuestWifi)
            {
                ViewModel.IsGuestWifi = false;
                ViewModel.IsNoGuestWifi = true;
            }
            else
            {
                await DisplayAlert("Alert", "For Guest WiFi, please raise an iSolve ticket to set up the access in advance(Service Catalogs > Request Something > Services > IT services > Connectivity > Guest Wireless Access)", "OK");
                ViewModel.IsNoGuestWifi = false;
                ViewModel.IsGuestWifi = true;
            }
        }

        private void TelroRelTapped(object sender, EventArgs e)
        {
            // The pair of flags always hold opposite values, so exactly one of the two options is
            // marked.
            if (ViewModel.IsTelroRel)
            {
                ViewModel.IsTelroRel = false;
                ViewModel.IsNoTelroRel = true;
            }
            else
            {
                ViewModel.IsNoTelroRel = false;
                ViewModel.IsTelroRel = true;
            }
        }

        private void MailTapped(object sender, EventArgs e)
        {
            // Toggles mail on or off, keeping IsMail and IsNoMail opposite.
            if (ViewModel.IsMail)
            {
                ViewModel.IsMail = false;
                ViewModel.IsNoMail = true;
            }
            else
            {
                ViewModel.IsMail = true;
                ViewModel.IsNoMail = false;
            }
        }

        private void AddEscort(User item)
        {
            try
            {
                // A new User is built from the incoming name and id, so the list holds its own
                // object and not the message argument.
                User obj = new User();

                // Duplicates are detected by name only, and a repeated name is skipped without a
                // message.
                if (!ViewModel.EscortPeoples.Any(x => x.empName == item.empName))
                {
                    obj.empName = item.empName;
                    obj.empId = item.empId;
                    this.ViewModel.EscortPeoples.Add(obj);
                    // The list height grows by 50 per escort. For example, two escorts give 100.
                    ViewModel.EscortHeight = ViewModel.EscortPeoples.Count * 50;
                    ViewModel.IsEscort = true;
                }

                // Once two escorts are listed, the escort entry is disabled. This check runs even
                // when the incoming name was a duplicate.
                if (ViewModel.EscortPeoples.Count >= 2)
                {
                    ViewModel.EscortTxtEnable = false;
                }
            }
            catch (Exception ex)
            {
                Config.WriteLogInfo("AddEscort", ex.Message, "", "", "VMTReqCreateDtls", "");
            }
        }


    }
}
