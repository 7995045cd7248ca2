/*
 * Builds the visitor-request payload from this page's entry fields and view model, lets the user
 * pick a visitor photo, and opens the start date picker on demand. getRequestParam copies the
 * shared visitor details into one VisitorRequest per entry of ViewModel.VisitorFacilityList,
 * varying only facility, person to meet and escorts. photoUploadClicked stores the chosen photo's
 * Base64 text in ViewModel.VisitorPhoto, which getRequestParam later sends as visitor_photo, so a
 * photo must be picked before the payload is built to be included. Each method logs exceptions
 * through Config.WriteLogInfo instead of rethrowing.
 */
using System;

namespace JalveTo {
    
    
    /// <summary>
    /// VMTReqCreateDetails
    /// </summary>
    public partial class VMTReqCreateDetails : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Returns a payload with consumer "JalveTo" and one request per facility item; with an
        /// empty facility list it returns the payload with no requests added. type_id and
        /// visitor_id are read from members of this class.
        /// </summary>
        public global::JalveTo.Models.VMTRequest.AddrequestData getRequestParam()
        {
            try
            {
                string startDate = this.startDatePicker.Date.ToString("yyyy-MM-dd");
                string endDate = this.endDatePicker.Date.ToString("yyyy-MM-dd");
                // Boolean view-model flags are sent as the strings "1" or "0".
                string is_lan = "0";
                if (this.ViewModel.IsOblelinLan)
                {
                    is_lan = "1";
                }
                string email_to_visitor = "0";
                if (this.ViewModel.IsGuestWifi)
                {
                    email_to_visitor = "1";
                }
                // This IsMail flag is what goes into the request's email_to_visitor field, while
                // the variable named email_to_visitor above carries IsGuestWifi into
                // is_guest_wifi_needed.
                string email_to_visitor1 = "0";




                if (this.ViewModel.IsMail)
                {
                    email_to_visitor1 = "1";
                }

                JalveTo.Models.VMTRequest.AddrequestData requestParam = new global::JalveTo.Models.VMTRequest.AddrequestData();

                requestParam.consumer = "JalveTo";

                foreach (var item in this.ViewModel.VisitorFacilityList)
                {
                    string escrt1 = null;
                    string escrt2 = null;
                    // Takes the empIds of at most the first two escorts. Example: three escorts
                    // give escrt1 = first and escrt2 = second; one escort leaves escrt2 null,
                    // which the IsNullOrEmpty checks below turn into an empty string.
                    if (item.EscortDetails != null && item.EscortDetails.Count > 0)
                    {
                        for (int j = 0; j < item.EscortDetails.Count && j < 2; j++)
                        {
                            if (j == 0)
                            {
                                escrt1 = item.EscortDetails[j].empId;
                            }
                            else if (j == 1)
                            {
                                escrt2 = item.EscortDetails[j].empId;
                            }
                            else
                            { 
                                // The loop stops after two escorts, so escorts beyond the
                                // second are not sent.
                                escrt1 = "";
                                escrt2 = "";
                            }
                        }
                    }
                    else
                    {
                        escrt1 = "";
                        escrt2 = "";
                    }

                    // The suffix is always appended, so this text is never empty; a null entry
                    // text yields just "**from JalveTo**", since string concatenation treats null
                    // as empty.
                    string additional_comments = this.CommentsEntry.Text + "**from JalveTo**";

                    JalveTo.Models.VMTRequest.VisitorRequest obj = new global::JalveTo.Models.VMTRequest.VisitorRequest
                    {

                        // Names, purpose, facility name and the person to meet are upper-cased;
                        // null or empty entries become empty strings instead.
                        first_name = string.IsNullOrEmpty(this.FirstNameEntry.Text)? string.Empty : this.FirstNameEntry.Text.ToUpper(),
                        last_name = string.IsNullOrEmpty(this.SecondNameEntry.Text)? string.Empty: this.SecondNameEntry.Text.ToUpper(),
                        company = this.CompanyEntry.Text,
                        contact_number = this.ContactNumberEntry.Text,
                        email = ViewModel.emailId,
                        address = this.AddressEntry.Text,
                        visitor_photo = string.IsNullOrEmpty(this.ViewModel.VisitorPhoto)? string.Empty: this.ViewModel.VisitorPhoto,
                        visitor_type_id = type_id.ToString(),
                        visit_date_from = startDate,
                        visit_date_to = endDate,
                        visit_facility_id = item.FacilityObj.id.ToString(),
                        visit_facility_name = item.FacilityObj.description.ToUpper(),
                        is_ext_device_avl = this.ViewModel.HaveAsset.ToString(),
                        external_device_details = string.IsNullOrEmpty(this.AssetCommentsEntry.Text)? string.Empty: this.AssetCommentsEntry.Text,
                        is_lan_needed = is_lan,
                        is_guest_wifi_needed=email_to_visitor,
                        id_proof_id = this.ViewModel.idProofId,
                        id_proof_no = string.IsNullOrEmpty(this.IdProofNoEntry.Text)? string.Empty: this.IdProofNoEntry.Text,
                        id_proof_comments = string.IsNullOrEmpty(this.IdCommentsEntry.Text)? string.Empty: this.IdCommentsEntry.Text,
                        purpose_of_visit = string.IsNullOrEmpty(this.PurposeEntry.Text)? string.Empty : this.PurposeEntry.Text.ToUpper(),
                        additional_comments = string.IsNullOrEmpty(additional_comments) ?string.Empty : additional_comments,
                        email_to_visitor = email_to_visitor1, 
                        to_meet_person_emp_id = string.IsNullOrEmpty(item.ToMeetPerson.empId)? string.Empty : item.ToMeetPerson.empId.ToUpper(),
                        to_meet_person_name = string.IsNullOrEmpty(item.ToMeetPerson.empName) ? string.Empty:item.ToMeetPerson.empName.ToUpper(),
                    requested_by_emp_id = global::JalveTo.Models.Config.UserId,
                        requested_by_email_id=global::JalveTo.Models.EmpProfile.MyProfile.email,
                        visitor_id=visitor_id.ToString(),
                        escorted_by_emp_id1=string.IsNullOrEmpty(escrt1) ? string.Empty : escrt1,
                        escorted_by_emp_id2=string.IsNullOrEmpty(escrt2) ? string.Empty : escrt2,
                        is_ad_hoc="0",
                    
                };

                // Every request repeats the same visitor, dates and flags; only the
                // facility-specific fields differ.
                requestParam.visitorRequest.Add(obj);
                }

                return requestParam;
            }
            catch (Exception ex)
            {
                // On any failure the log gets the message and the caller receives a fresh empty
                // AddrequestData, so requests added before the failure are discarded.
                global::JalveTo.Models.Config.WriteLogInfo("GetReqParam", ex.Message, "", "", "VMTReqCreateDtls", "");
                return new global::JalveTo.Models.VMTRequest.AddrequestData();
            }
        }

        /// <summary>
        /// Lets the user pick a gallery image, checks its type and size, stores it as Base64 and
        /// sets the preview height.
        /// </summary>
        async private void photoUploadClicked(object sender1, EventArgs e1)
        {
            try
            {
                // A null result means nothing was picked, and then the method does nothing at all.
                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    CompressionQuality = 92
                    
                });
                if (file != null)
                {
                    string file_location = file.Path;

                    // The extension is upper-cased before comparison, so "photo.jpg" becomes
                    // ".JPG" and matches regardless of case.
                    string ext = System.IO.Path.GetExtension(file_location).ToUpper();
                    if (ext == ".JPEG" || ext==".JPG" || ext==".PNG" || ext==".GIF" || ext==".BMP" )
                    {

                        System.IO.Stream stream = file.GetStreamWithImageRotatedForExternalStorage();
                        global::JalveTo.Models.VMTRequest.VmtPhoto profilePhotos = global::JalveTo.Helper.ImageMeter.GetImageSize(stream, file_location);
                        // Images narrower than 85 or shorter than 115 pixels are rejected, leaving
                        // any previously stored photo in place.
                        if (profilePhotos.Height < 115 || profilePhotos.Width < 85)
                        {
                            await DisplayAlert("Error", "Please choose an image with Min : 170px (W) X 230px (H)", "OK");
                            ViewModel.ImageHeight = 0;
                        }
                        else
                        {
                            ViewModel.visitorPhoto.imageb64 = profilePhotos.Base64;
                            ViewModel.VisitorPhoto = profilePhotos.Base64;
                        }

                        // Preview height is capped at 250: a ResizedHeight of 180 gives 180, 400
                        // gives 250, and 0 gives 0. This also runs after a size rejection, so a
                        // nonzero ResizedHeight replaces the 0 set there.
                        if (profilePhotos.ResizedHeight != 0 && profilePhotos.ResizedHeight < 250)
                        {
                            ViewModel.ImageHeight = profilePhotos.ResizedHeight;
                        }
                        else if (profilePhotos.ResizedHeight != 0)
                        {
                            ViewModel.ImageHeight = 250;
                        }
                        else
                        {
                            ViewModel.ImageHeight = 0;
                        }
                    }
                    else
                    {
                        await DisplayAlert("Error", "Image Type should be JPEG,JPG,PNG,GIF and BMP", "OK");
                        ViewModel.ImageHeight = 0;
                    }

                    // The image view is shown whenever a file was picked, including after a
                    // rejected type or size.
                    ImageView.IsVisible = true;
                }


            }
            catch (Exception ex)
            {
                global::JalveTo.Models.Config.WriteLogInfo("ImgUpload", ex.Message, "", "", "VMTReqCreateDtls", "");
            }
        }

        /// <summary>
        /// Focusing the picker opens its date selection from a separate clickable control; failures
        /// are logged only.
        /// </summary>
        private void StartDate_Clicked(object sender, EventArgs e)
        {
            try
            {
                startDatePicker.Focus();
            }
            catch(Exception ex)
            {
                global::JalveTo.Models.Config.WriteLogInfo("startdateclicked", ex.Message, "", "", "VMTReqCreateDtls", "");
            }

        }
    }
}
