/*
 * Validates and saves the weekly timesheet and drives the page's popups. CommonExcution runs its
 * checks in a fixed order: per-day validation, time overlap, master data and a 24-hour cap per
 * day. Only then does it check the network, await viewModel.SaveTimeSheet and show the result in
 * the status popup; the save and resubmit buttons both reach it through the main thread. The
 * comment handlers pass a day index from 0 (Monday) to 6 (Sunday), and UpdateCollection reads
 * selectedDay and commentstimeEntry to find the row to change. The approval info tap uses day
 * strings "1" to "7" instead, filtering that day's entries into ApprovalDetails for the info
 * popup.
 */
using System;
using System.Linq;
using JalveTo.Models;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using JalveTo.Strings;
using Application = Xamarin.Forms.Application;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {

        /// <summary>
        /// Every check below shows its alert and returns early, so SaveTimeSheet is only reached
        /// when all days pass validation, overlap, master-data and 24-hour checks, in that order.
        /// </summary>
        private async void CommonExcution() // validates and saves the timesheet, then shows the submit status and messages
        {
           
            // The three flags are reset before the seven Validation calls so that nothing left
            // from an earlier attempt triggers an alert. isTimeOverlapping is set to true as the
            // passing state, because the overlap alert below fires when it is false.
            viewModel.duplicateValidateWeeks = string.Empty;
            viewModel.isTimeOverlapping = true;
          
            viewModel.isEndTimeSmall = false;
            // All seven calls always run, because each result is stored before the combined check.
            // A false from any single day is enough to show the duplicate alert.
            var IsdatasetMonAll = viewModel.Validation(viewModel.TimeSheetMondaySubItems, "Monday");
            var IsdatasetTueAll = viewModel.Validation(viewModel.TimeSheetTusedaySubItems, "Tuesday");
            var IsdatasetWedAll = viewModel.Validation(viewModel.TimeSheetWendsdaySubItems, "Wednesday");
            var IsdatasetThursdayAll = viewModel.Validation(viewModel.TimeSheetThursdaySubItems, "Thursday");
            var IsdatasetFridayAll = viewModel.Validation(viewModel.TimeSheetFridaySubItems, "Friday");
            var IsdatasetSatAll = viewModel.Validation(viewModel.TimeSheetSaturdaySubItems, "Saturday");
            var IsdatasetSunAll = viewModel.Validation(viewModel.TimeSheetSundaySubItems, "Sunday");
            if (IsdatasetMonAll == false || IsdatasetTueAll == false || IsdatasetWedAll == false || IsdatasetThursdayAll == false || IsdatasetFridayAll == false || IsdatasetSatAll == false || IsdatasetSunAll == false)
            {
                // The alert text is duplicateValidateWeeks, then a space, then the configured
                // duplicate message. If that field is still empty, the message simply starts with
                // a space.
                await DisplayAlert("Alert", viewModel.duplicateValidateWeeks + " " + Config.duplicateTSValMsg, "OK");
                return;
            }

            // An overlap failure shows one of two messages: the end-before-start text when
            // isEndTimeSmall is set, otherwise Config.timeOverlapTSValMsg. In either case the save
            // stops here.
            if (!viewModel.isTimeOverlapping)
            {
                if (viewModel.isEndTimeSmall)
                {
                    await DisplayAlert("Alert", "End time should be greater than start time", "OK");
                }
                else
                {
                    await DisplayAlert("Alert", Config.timeOverlapTSValMsg, "OK");
                }

                return;
            }

            // Master data is reloaded only when ProjectCategorys exists but is empty; a null list
            // skips this block entirely. If the reload still yields no categories,
            // prvPageVM.OperationInProgress is cleared and a warning is posted to the main thread
            // before returning.
            if (prvPageVM.ProjectCategorys != null && prvPageVM.ProjectCategorys.Count <= 0)
            {
                await prvPageVM.GetTimeSheetMasterData();

                if (prvPageVM.ProjectCategorys.Count <= 0)
                {
                    prvPageVM.OperationInProgress = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert("Warning!", "Master data not found, Please try again later", "Ok");
                    });

                    return;
                }
            }

            // Each day's total is the sum of totalHours over all of that day's entries, so a day
            // with no entries sums to 0.
            var MonTotal = viewModel.TimeSheetMondaySubItems.Sum(x => x.totalHours);
            var TueTotal = viewModel.TimeSheetTusedaySubItems.Sum(x => x.totalHours);
            var WenTotal = viewModel.TimeSheetWendsdaySubItems.Sum(x => x.totalHours);
            var ThurTotal = viewModel.TimeSheetThursdaySubItems.Sum(x => x.totalHours);
            var FriTotal = viewModel.TimeSheetFridaySubItems.Sum(x => x.totalHours);
            var SatTotal = viewModel.TimeSheetSaturdaySubItems.Sum(x => x.totalHours);
            var SunTotal = viewModel.TimeSheetSundaySubItems.Sum(x => x.totalHours);

            // ErrorMessage collects every day above 24 hours as "Day,". Monday assigns rather than
            // appends, which gives the same result because the string starts empty.
            var ErrorMessage = string.Empty;

            if (MonTotal > 24)
                ErrorMessage = "Monday,";

            if (TueTotal > 24)
                ErrorMessage += "Tuesday,";

            if (WenTotal > 24)
                ErrorMessage += "Wednesday,";

            if (ThurTotal > 24)
                ErrorMessage += "Thursday,";

            if (FriTotal > 24)
                ErrorMessage += "Friday,";

            if (SatTotal > 24)
                ErrorMessage += "Saturday,";

            if (SunTotal > 24)
                ErrorMessage += "Sunday,";

            // Example: Tuesday at 25 hours and Friday at 26 build "Tuesday,Friday,", which is
            // trimmed to "Tuesday,Friday" before the sentence is appended. A day totalling exactly
            // 24 hours passes.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                ErrorMessage = $"{ErrorMessage.TrimEnd(',')} total hours more than 24 hours, Please select less than or equal to 24 hours";

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Warning!", ErrorMessage, "Ok");
                });

                return;
            }

            // From here the status popup opens in its busy state: the result logo and resubmit
            // button are hidden and the activity indicator runs.
            viewModel.IsEnableMainPopup = true;

            imgLogo.IsVisible = false;
            btnResubmit.IsVisible = false;
            viewModel.IsActiveIndicater = true;
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            // The animation choice runs on the main thread. When App.IsPowerModeOn() is true both
            // animation images are hidden; otherwise ExcuteAnimation starts.
            Device.BeginInvokeOnMainThread(() => {
                viewModel.IsRunning = true;
                if (App.IsPowerModeOn())
                {
                    imgstatic.IsVisible = false;
                    imgmove.IsVisible = false;
                }
                else
                {
                    ExcuteAnimation();
                }

            });
            // With no network the popup switches to its no-internet state and IsRunning,
            // MainViewVisible and IsEnableMainPopup are turned off before returning, so
            // SaveTimeSheet is not called.
            if (!DependencyService.Get<JalveTo.Services.IDeviceState>().isNetworkReachable(false))
            {
                viewModel.NoInternet = true;
                viewModel.IsRunning = false;
                viewModel.MainViewVisible = false;
                viewModel.IsEnableMainPopup = false;
                return;
            }
            viewModel.MainViewVisible = true;
            viewModel.IsEnableMainPopup = true;
            viewModel.NoInternet = false;
            // btnOk stays hidden while the save is awaited and is shown again afterwards, so the
            // popup cannot be dismissed during the save.
            btnOk.IsVisible = false;
            // The returned string selects one of three outcomes: exactly "Success", exactly "No
            // records found", or anything else, which is treated as a failure.
            var result = await viewModel.SaveTimeSheet(); // diplay message after saving ts
            viewModel.IsRunning = false;
            imgstatic.IsVisible = false;

            btnOk.IsVisible = true;
            imgmove.IsVisible = false;
            // On success the logo comes from the application resource "popupsuccess", cast to
            // string, and Checkbox is unchecked.
            if (result == "Success")
            {
                var keyTCbSuccess = Application.Current.Resources["popupsuccess"];
                imgLogo.IsVisible = true;
                imgLogo.Source = (string)keyTCbSuccess;
                lblConfirmation.Text = "Success";
                lblMessageText.Text = StringAlertResource.TimesheetSave1;
                Checkbox.IsChecked = false;
                
            }
            else if (result == "No records found")// shows an info message when there are no records
            {
                // The info branch waits 500 ms, then hides the animation images again before
                // showing the info logo and TimesheetSave2 text.
                await Task.Delay(500);
                viewModel.IsRunning = false;
                imgstatic.IsVisible = false;
                imgmove.IsVisible = false;
                imgLogo.IsVisible = true;
                imgLogo.Source = "ic_action_Fail.png";
                lblConfirmation.Text = "Info!";
                lblMessageText.Text = StringAlertResource.TimesheetSave2;
               
            }

            else
            {

                // Any other result is a failure. The message shows
                // Config.MessageAlertForInvalidTimesheet only when the save returned exactly that
                // text, otherwise the generic TimesheetSave3 text. The resubmit button and
                // IsResubmit are set so the user can retry through ButtonResubmit_Clicked.
                imgLogo.IsVisible = true;
                imgLogo.Source = "ic_action_Fail.png";
                lblConfirmation.Text = "Fail";
                if (result == Config.MessageAlertForInvalidTimesheet)
                {
                    lblMessageText.Text = Config.MessageAlertForInvalidTimesheet;
                }
                else
                {
                    lblMessageText.Text = StringAlertResource.TimesheetSave3;
                }
                btnResubmit.IsVisible = true;
                viewModel.IsResubmit = true;

            }
            // All three outcomes end with the popup enabled and the activity indicator hidden,
            // both on the page and in the view model.
            viewModel.IsEnableMainPopup = true;
            activityIndicator.IsVisible = false;
            viewModel.IsActiveIndicater = false;
        }

        /// <summary>
        /// What OK does depends on the popup title. After an "Info!" result it only closes the
        /// popup and the page stays open. After "Success" or "Fail" it closes the popup and pops
        /// this page on the main thread. Both paths reset the labels to the "Saving..." text for
        /// the next run.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (lblConfirmation.Text == "Info!")
            {
                viewModel.IsEnableMainPopup = false;
                lblConfirmation.Text = "Saving...";
                lblMessageText.Text = StringAlertResource.TimesheetSave4;
            }
            else
            {
                lblConfirmation.Text = "Saving...";
                lblMessageText.Text = StringAlertResource.TimesheetSave4;
                viewModel.IsEnableMainPopup = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopAsync();
                });
            }

        }

        // resubmits the timesheet
        private void ButtonResubmit_Clicked(object sender, EventArgs e)
        {
            // Resubmit reruns the whole flow, including every validation check, not just the save
            // call.
            Device.BeginInvokeOnMainThread(() =>
            {
                CommonExcution();
            });
        }



        /// <summary>
        /// Both save and resubmit dispatch CommonExcution to the main thread, where it sets UI
        /// properties; this handler returns without waiting for the save to finish.
        /// </summary>
        private void BtnSave_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                CommonExcution();
            });
            return;
        }
        /// <summary>
        /// Tapping the clock image focuses the first child of the image's parent StackLayout, so
        /// that layout must keep the time picker as child 0. Any exception is only written to the
        /// console.
        /// </summary>
        private void StartTimePicker_ImageTapped(object sender, EventArgs e)
        {
            try
            {
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    var image = sender as Xamarin.Forms.Image;
                    var parentview = (StackLayout)image.ParentView;
                   var timepicker= parentview.Children[0];
                    timepicker.Focus();
                });
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Each day's comment handler reads the tapped StackLayout's bound TimeEntry and the file
        /// source of its first child image, then calls AddComments with a fixed day index. That
        /// index, 0 for Monday through 6 for Sunday, is the one UpdateCollection switches on.
        /// </summary>
        private void CommentsMonday_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                // Here the sender is a StackLayout even though the variable is named image. Any
                // failed cast or null access throws into the empty catch, so the tap then does
                // nothing.
                var image = sender as StackLayout;
                var model = image.BindingContext as TimeEntry;
                var _sourceName = (image.Children[0] as Xamarin.Forms.Image).Source as FileImageSource;
                AddComments(_sourceName, e, 0, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Tuesday passes index 1; the steps match the other day handlers.
        /// </summary>
        private void CommentsT_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 1, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Wednesday passes index 2.
        /// </summary>
        private void CommentsW_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 2, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Thursday passes index 3.
        /// </summary>
        private void CommentsTH_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 3, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Friday passes index 4.
        /// </summary>
        private void CommentsF_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 4, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Saturday passes index 5.
        /// </summary>
        private void CommentsS_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 5, model);
            }
            catch (Exception d)
            {

            }
        }

        /// <summary>
        /// Sunday passes index 6, the last case in UpdateCollection.
        /// </summary>
        private void CommentsSUN_Tapped(object sender, EventArgs e)  //changed the source images and enale the comments in popper
        {
            try
            {
                var StackCm = sender as StackLayout;
                var image = (StackCm.Children[0]) as Xamarin.Forms.Image;
                var model = StackCm.BindingContext as TimeEntry;
                var _sourceName = image.Source as FileImageSource;
                AddComments(_sourceName, e, 6, model);
            }
            catch (Exception d)
            {

            }
        }

        // clears the comments popup
        private void ClearPopText()
        {
            // The text is cleared and the error label hidden together, so the popup never reopens
            // showing a leftover validation message.
            viewModel.CommentsText = string.Empty;
            lblErrorMessage.IsVisible = false;
            viewModel.IsEnableCommentPopup = false;
        }

        // sets the current comments in the popup
        private void AddPopText(string addComments)
        {
            // Sets the bound CommentsText, which BtnAdd_Clicked later checks and UpdateCollection
            // copies into the matching entries.
            viewModel.CommentsText = addComments;
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)  //remove the added comments popper on cancel action
        {            
            // Cancel clears the popup without calling UpdateCollection, so the entry's stored
            // comments and icon stay as they were.
            ClearPopText();
        }

        private void BtnAdd_Clicked(object sender, EventArgs e)
        {
            // Non-empty text, including whitespace-only text since only IsNullOrEmpty is checked,
            // is written to the entry with the selected icon, and then the popup closes.
            if (!string.IsNullOrEmpty(viewModel.CommentsText))
            {
                UpdateCollection(Config.GetSelectedCommentImageName); // replaces the image when comments are entered
                ClearPopText();
            }
            else
            {   // replaces the comments image when the comments are empty
                // Empty text still runs UpdateCollection, which writes the empty comment and the
                // plain icon. The popup then stays open with the error label shown.
                var image = Config.GetCommentImageName;
                UpdateCollection(image);
                lblErrorMessage.IsVisible = true;
            }
        }
        // updates the comments and icon of the selected entry for the selected day
        private void UpdateCollection(string updateIcon = "ic_comment")
        {
            // Nothing changes when commentstimeEntry is null, or when selectedDay is outside 0 to
            // 6, because no case matches. Every entry in the chosen day's list whose RowId matches
            // gets the current CommentsText and the icon, so duplicate RowIds are all updated. The
            // matches are copied by ToList before ForEach runs. With no argument, updateIcon is
            // "ic_comment".
            if (commentstimeEntry != null)
            {
                switch (selectedDay)
                {
                    case 0:
                        viewModel.TimeSheetMondaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 1:
                        viewModel.TimeSheetTusedaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 2:
                        viewModel.TimeSheetWendsdaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 3:
                        viewModel.TimeSheetThursdaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 4:
                        viewModel.TimeSheetFridaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 5:
                        viewModel.TimeSheetSaturdaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                    case 6:
                        viewModel.TimeSheetSundaySubItems.Where(x => x.RowId == commentstimeEntry.RowId).ToList().ForEach(c =>
                        {
                            c.comments = viewModel.CommentsText;
                            c.CommentsImg = updateIcon;
                        });
                        break;
                }
            }
        }

        private void Cfe_Comments_TextChanged(object sender, object e) //changed the source images and enale the comments in popper
        {
            // Only the popup's icon preview and add button react to typing. Blank or whitespace
            // text shows Config.GetCommentImageName. Other text shows the selected icon, enables
            // btnAdd and hides the error label. The source is only reassigned when its file
            // differs, so repeated keystrokes leave it alone.
            var cmd = sender as Editor;
            if (cmd != null)
            {
                var _sourcenametxt = Config.GetCommentImageName;
                if (string.IsNullOrWhiteSpace(cmd.Text))
                {
                    var imgfmsrc = imgcomment.Source as FileImageSource;
                    if (imgfmsrc.File != _sourcenametxt)
                    {
                        imgcomment.Source = _sourcenametxt;
                    }

                }
                else
                {
                    btnAdd.IsEnabled = true;
                    lblErrorMessage.IsVisible = false;
                    var imgfmsrc = imgcomment.Source as FileImageSource;
                    if (imgfmsrc.File != Config.GetSelectedCommentImageName)
                    {
                        imgcomment.Source = Config.GetSelectedCommentImageName;
                    }
                }
            }


        }

        private void ClearApprovalPopText()
        {
            // Hides the approval info popup and replaces ApprovalDetails with a new empty
            // collection rather than clearing the existing one.
            viewModel.IsEnableInfoPopup = false;
            viewModel.ApprovalDetails = new System.Collections.ObjectModel.ObservableCollection<TimeEntry>();
        }

        private void ClearGlobalPop()
        {
            // Uses the same pattern for the global info popup: the flag goes off and
            // TimesheetGIPopDetails becomes a new empty collection.
            viewModel.IsEnableGlobalInfoPopup = false;
            viewModel.TimesheetGIPopDetails = new System.Collections.ObjectModel.ObservableCollection<TimeEntry>();
        }
        private void Button_Clicked_OK(object sender, EventArgs e)
        {
            // OK on the approval popup only closes it and empties its list.
            ClearApprovalPopText();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ObservableCollection<TimeEntry> lstTS;
            // The tap parameter is a day number as a string, "1" for Monday through "7" for
            // Sunday, unlike the 0 to 6 index used for comments. Any other value, or a null
            // parameter, gives an empty list.
            switch ((e as TappedEventArgs).Parameter as string)
            {
                case "1":
                    // An entry qualifies when approverId is not the empty string and
                    // timeEntryStatus is set and is neither "Saved" nor "Rejected". Grouping by
                    // projectId keeps the first qualifying entry per project, so two approved
                    // entries on project A and one on B give two rows.
                    lstTS = viewModel.TimeSheetMondaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "2":
                    lstTS = viewModel.TimeSheetTusedaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "3":
                    lstTS = viewModel.TimeSheetWendsdaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "4":
                    lstTS = viewModel.TimeSheetThursdaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "5":
                    lstTS = viewModel.TimeSheetFridaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "6":
                    lstTS = viewModel.TimeSheetSaturdaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                case "7":
                    lstTS = viewModel.TimeSheetSundaySubItems.Where(x => x.approverId != "" && !string.IsNullOrEmpty(x.timeEntryStatus) && x.timeEntryStatus != "Saved" && x.timeEntryStatus != "Rejected").GroupBy(x => x.projectId).Select(x => x.FirstOrDefault()).ToObservableCollection();
                    break;
                default:
                    lstTS = new ObservableCollection<TimeEntry>();
                    break;
            }

            // The popup opens only when at least one entry qualifies; otherwise it is closed and
            // its list emptied.
            if (lstTS.Count > 0)
            {
                viewModel.ApprovalDetails = lstTS;
                viewModel.IsEnableInfoPopup = true;
            }
            else
            {
                ClearApprovalPopText();
            }

        }

        /// <summary>
        /// copyAlertPopup is shown only when PrvweekItems is null or empty. When it already holds
        /// items the tap returns without showing any alert.
        /// </summary>
        private void CopyIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (viewModel.PrvweekItems != null && viewModel.PrvweekItems.Any()) // previous week items already present, no copy alert
                    return;

                copyAlertPopup.IsVisible = true;
            }
            catch (Exception ex)
            {
            }
        }

    }
}
