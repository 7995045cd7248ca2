/*
 * Builds and edits one expense report and sends it for saving or submission. The constructor wraps
 * the given ExpenseTicket in a view model, draws one ShadowFrame per expense line into
 * ExpenseContainer, and shows a running total in the user's currency. New lines come from the scan
 * option selector, either from a picked file that the view model scans or from manual entry. Both
 * kinds of line, and edits to existing ones, go through ExpenseDetailPage, whose OnSave event
 * feeds AddOrRemoveExpenseAsync to keep the view model list, the frames and the total in step.
 * Save and submit validate first, toggle IsbuttonEnable and IsSaveclick, read status strings left
 * in static App fields (ExpErrormsg, ExpMessage, SheetID) and clear them afterwards. Submission
 * passes through a confirmation overlay before SubmitExpense runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Repository;
using JalveTo.Resources;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using JalveTo.Views.ViewUtilities;
using JalveTo.Messages;
using System;
using JalveTo.Services;
using System.Linq;
using System.Diagnostics;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileExpensePage : ContentPage, IDestructible
    {
        /// <summary>
        /// Created in the constructor and used only by OnScanOptionSelected to let the user pick a
        /// receipt file.
        /// </summary>
        private FilePicker _filePicker;
        private IViewMessages _viewMessages;
        /// <summary>
        /// Last picked receipt file, handed to each ExpenseDetailPage this page opens. It is
        /// replaced with an empty FilePickedResult after a new-line page is pushed, or when a pick
        /// yields no data, so the file does not carry over to a later page.
        /// </summary>
        private FilePickedResult fileresults;

        /// <summary>
        /// Raised only from SubmitExpense, after Submit returns true and App.ExpErrormsg is empty,
        /// with the submitted ticket as argument.
        /// </summary>
        public event Action<ExpenseTicket> OnSubmitted;
        string like = "";
        string comments = "";
        /// <summary>
        /// Read once when the page is built. The scan path uses it only to decide whether the
        /// hire-date range check applies, and re-reads the profile value for the comparison itself.
        /// </summary>
        string hire = EmpProfile.MyProfile.hiredDate;
        string sheetID;

        #region ViewModel
        /// <summary>
        /// Yields null if BindingContext is not a FileExpensePageViewModel; the constructor sets it
        /// before anything else reads it.
        /// </summary>
        FileExpensePageViewModel ViewModel
        {
            get => BindingContext as FileExpensePageViewModel;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The order matters: InitializeComponent must run before named controls are touched, and
        /// BindingContext must be set before GenerateExpenseList and the total line read ViewModel.
        /// isReadOnly is passed straight to the view model.
        /// </summary>
        public FileExpensePage(ExpenseTicket expense, bool isReadOnly = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");



            BindingContext = new FileExpensePageViewModel(expense, isReadOnly);
            Title = Constants.FileExpensePageTitle;


            _filePicker = new FilePicker();
            _viewMessages = new ViewMessages();

            GenerateExpenseList();

            // Starting total comes from the view model's historyamount. For example, currency code
            // USD and historyamount 125.5 give "Total Amount : USD 125.5". AddOrRemoveExpenseAsync
            // replaces this text with a recomputed sum whenever a line changes.
            ViewModel.ExpenseTotalAmount = "Total Amount : " + User.CurrencyCode + " " + ViewModel.historyamount.ToString();

            // Any non-empty payload on the "ApproverID" message from LookupsRepo clears the
            // approver field. The payload text itself is not used.
            MessagingCenter.Subscribe<LookupsRepo, string>(this, "ApproverID", (sender, arg) =>
            {
                if (!string.IsNullOrEmpty(arg))
                {
                    ApproverID.Value = "";

                }
            });
            // Hooked here so that expense lines follow a change of the header approver; see
            // ValueField_TextChanged.
            ApproverID.ValueField.TextChanged += ValueField_TextChanged;
        }


        /// <summary>
        /// When the approver text changes away from a non-empty value, every line whose
        /// ExpenseApproverID equals that old value takes the new approver and the current project.
        /// For example, if two lines carry A1 and the field changes from A1 to A2, both lines
        /// become A2. A change starting from empty returns early because there is no old value to
        /// match.
        /// </summary>
        private void ValueField_TextChanged(object sender, TextChangedEventArgs e)
        {

            var oldvalue = e.OldTextValue;
            if (string.IsNullOrEmpty(oldvalue))
            {
                return;

            }
            var list = ViewModel.Expense.ExpenseDetails.Where(y => y.ExpenseApproverID == oldvalue).ToList();
            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    item.ExpenseProject = Project.Value;
                    item.ExpenseApproverID = ApproverID.Value;
                }
            }

        }
        #endregion



        #region Overrides
        /// <summary>
        /// Runs on each appearance, including the return from ExpenseDetailPage. It clears
        /// Submitted_ID and ExpErrormsg, re-enables the buttons and refreshes the network flag.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Submitted_ID = "";
            ViewModel.IsbuttonEnable = true;
            App.ExpErrormsg = "";


            // On screens wider than 600 units, the scan options selector is widened to 400.
            if (Width > 600)
            {

                ScanOptionsSelector.WidthRequest = 400;

            }
            CheckNetwork();

        }


        private void CheckNetwork()
        {
            // The reachability result maps directly onto NoInternet. It is checked on appearing
            // and again before save and submit.
            var networkReachable = DependencyService.Get<IDeviceState>().isNetworkReachable(false);
            if (!networkReachable)
            {
                ViewModel.NoInternet = true;
            }
            else
            {
                ViewModel.NoInternet = false;
            }
        }

        #endregion

        #region Generate Expense List
        /// <summary>
        /// Clears the container and rebuilds it from scratch, one frame per expense line, in list
        /// order.
        /// </summary>
        void GenerateExpenseList()
        {
            ExpenseContainer.Children.Clear();

            foreach (var expense in ViewModel.Expense.ExpenseDetails)
            {
                ExpenseContainer.Children.Add(GetExpenseFrame(expense));
            }
        }
        /// <summary>
        /// OnSave handler for detail pages. AddOrRemoveExpenseAsync is not awaited here, so the
        /// frame list and total finish updating after exchange rates are fetched.
        /// </summary>
        void ExpenseDetailPage_OnSave(ExpenseDetails expense)
        {
            EmptyExpenseDetails_Message.IsVisible = false;

            AddOrRemoveExpenseAsync(expense);


        }


        /// <summary>
        /// The view model list is updated first, then the frame whose grid ID matches the line is
        /// looked up. When no frame matches, a new one is appended. When one matches, it is removed
        /// and, unless removing, a fresh frame is appended, so an edited line moves to the bottom
        /// of the container.
        /// </summary>
        async Task AddOrRemoveExpenseAsync(ExpenseDetails expense, bool remove = false)
        {
            ViewModel.AddOrRemoveExpenseDetail(expense, remove);

            // The casts rely on every child being a ShadowFrame holding an ExpenseDetailGrid,
            // which is how GetExpenseFrame and GenerateExpenseList build them.
            var oldExpenseFrame = ExpenseContainer.Children.FirstOrDefault(c => (((ShadowFrame)c).Content as ExpenseDetailGrid).ID == expense.ID) as ShadowFrame;
            if (oldExpenseFrame == null)
                ExpenseContainer.Children.Add(GetExpenseFrame(expense));
            else
            {
                ExpenseContainer.Children.Remove(oldExpenseFrame);
                if (!remove)
                    ExpenseContainer.Children.Add(GetExpenseFrame(expense));
            }

            // The total is summed from three groups. Lines in another currency get a fresh rate
            // and contribute ExchangeAmount. Local-currency lines with a nonzero Explinenumber
            // contribute Amount. Local lines with Explinenumber 0 contribute ExchangeAmount.
            // Example: a EUR line with ExchangeAmount 90, a saved local line with Amount 50 and an
            // unsaved local line with ExchangeAmount 20 give 160.
            if (ViewModel.Expense.ExpenseDetails.Count >= 1)
            {
                double totalnum = 0;
                var expdt = ViewModel.Expense.ExpenseDetails;
                double total = 0;
                double total2 = 0;
                double total3 = 0;
                var foreignlist = expdt.Where(y => y.Currency != User.CurrencyCode).ToList();
                var locallist = expdt.Where(y => y.Currency == User.CurrencyCode).ToList();
                var fromreportlist = locallist.Where(y => y.Explinenumber != 0).ToList();
                var fromloclist = locallist.Where(y => y.Explinenumber == 0).ToList();
                if (foreignlist.Count > 0)
                {
                    foreach (ExpenseDetails item in foreignlist)
                    {
                        // Rates are fetched one line at a time, each awaited before the next,
                        // through GetExchangeRate.
                        item.ExchangeRate = await GetExchangeRate(item.Currency, item.Date);
                    }
                    total2 = foreignlist.Sum(item => item.ExchangeAmount);
                }
                if (fromreportlist.Count > 0)
                {
                    totalnum = fromreportlist.Sum(item => item.Amount);
                }
                if (fromloclist.Count > 0)
                {
                    total3 = fromloclist.Sum(item => item.ExchangeAmount);
                }
                total = total3+total2 + totalnum;
                ViewModel.ExpenseTotalAmount = "Total Amount : " + User.CurrencyCode + " " + total.ToString();
            }
            else
            {
                // With no lines left, the text shows a zero total, for example "Total Amount : USD
                // 0".
                double total = 0;
                ViewModel.ExpenseTotalAmount = "Total Amount : " + User.CurrencyCode + " " + total.ToString();

            }

        }

        /// <summary>
        /// Each line gets its own grid bound to the ExpenseDetails. The tap and clear handlers cast
        /// the command parameter to ExpenseDetails, so the grid must pass its bound line.
        /// </summary>
        Frame GetExpenseFrame(ExpenseDetails expense)
            => new ShadowFrame
            {
                HasShadow = false,
                Margin = new Thickness(0, 5, 5, 5),
                Padding = new Thickness(0),
                CornerRadius = 5,
                Content = new ExpenseDetailGrid
                {
                    BindingContext = expense,
                    TapCommand = new Command(OnExpenseGridTap),
                    ClearCommand = new Command(OnExpenseGridRemoved)
                }
            };

        /// <summary>
        /// Ignored while IsbuttonEnable is false, as during save or submit. An existing line opens
        /// with the current picked file, and the fourth argument is true when the view model is not
        /// in edit mode.
        /// </summary>
        void OnExpenseGridTap(object expenseDetails)
        {
            if (ViewModel.IsbuttonEnable)
            {
                var detailPage = new ExpenseDetailPage((ExpenseDetails)expenseDetails, ViewModel.Expense, fileresults, !ViewModel.IsEditMode, true);
                detailPage.OnSave += ExpenseDetailPage_OnSave;
                Navigation.PushAsync(detailPage);
            }
        }

        void OnExpenseGridRemoved(object expenseDetails)
        {
            if (ViewModel.IsbuttonEnable)
            {
                RemoveClicked(expenseDetails);
            }
        }

        /// <summary>
        /// A nonzero Explinenumber marks a line already saved. Deleting the only saved line is
        /// refused. For example, with one saved line numbered 3 and one new line numbered 0, the
        /// saved line cannot be removed but the new one can.
        /// </summary>
        async void RemoveClicked(object expenseDetails)
        {
            ExpenseDetails expenseDetail = (ExpenseDetails)expenseDetails;

            if (ViewModel.Expense.ExpenseDetails.Where(P => P.Explinenumber != 0).ToList().Count == 1 && expenseDetail.Explinenumber != 0)
            {
                await DisplayAlert("Error", "At least one saved expense line must be entered before you can delete this expense report.\n \nYou cannot delete an expense line unless you have at least one saved line with an expense type specified.", "OK");
                return;
            }

            if (await DisplayAlert("Alert", "Are you sure you want to delete the selected expense(s) ? \n Any credit card, enhanced data, or expense items associated with this expense will be deleted as well.", "YES", "NO"))
            {
               // Only saved lines go through the view model's DeleteLine; unsaved lines are
               // dropped locally.
               if (expenseDetail.Explinenumber != 0)
                {
                    await ViewModel.DeleteLine(expenseDetail);
                    App.IsAllDelete = false;
                }

                // A non-empty App.ExpMessage after the delete blocks the local removal, so the
                // line stays on screen. The message is cleared either way.
                if (string.IsNullOrEmpty(App.ExpMessage))
                {
                    await AddOrRemoveExpenseAsync(expenseDetail, true);
                }
                App.ExpMessage = "";
            }

        }

        #endregion

        #region Add Expenses
        /// <summary>
        /// The header is validated before the selector opens. The alert is not awaited, and the
        /// selector appears only when validation passes and no operation is running.
        /// </summary>
        void Handle_AddExpenseClicked(object sender, EventArgs e)
        {
            var shouldProceed = ViewModel.ValidateExpense();

            if (!shouldProceed) _viewMessages.ShowAlert("Required Validation Failed", "Please fill all required fields", "Ok", "Cancel");

            if (!ViewModel.OperationInProgress && shouldProceed)
                ScanOptionSelector.IsVisible = true;
        }

        /// <summary>
        /// The option text chooses the path: "Enter Manually" skips the picker, and any other
        /// option is passed to PickFileAsync as the source.
        /// </summary>
        private async void OnScanOptionSelected(string option)
        {

            ScanOptionSelector.IsVisible = false;

            if (!ViewModel.OperationInProgress)
            {
                var expDetail = new ExpenseDetails();
                ExpenseDetailPage detailPage = null;

                if (option != "Enter Manually")
                {
                    App.isattach = false;
                    var pickedFile = await _filePicker.PickFileAsync(option);
                    // A cancelled pick, or one without Base64 data, clears the attachment flag and
                    // the stored file and returns without opening a detail page.
                    if (pickedFile?.Base64String != null)
                    {
                        fileresults = new FilePickedResult();
                        fileresults = pickedFile;
                        App.isattach = true;
                        // If the scan returns null, an empty line is still opened with the picked
                        // file attached.
                        var scannedExpenses = await ViewModel.Scan(pickedFile.Base64String);
                        if (scannedExpenses != null)
                        {
                            expDetail = scannedExpenses;
                            string dt = scannedExpenses.Date;
                            // With a hire date set, a scanned date is kept only if it falls
                            // between the hire date and the current UTC time, and is rewritten as
                            // dd/MM/yyyy; otherwise it is blanked. Without a hire date it is
                            // rewritten with no range check. Convert.ToDateTime reads both strings
                            // using the current culture.
                            if (!string.IsNullOrEmpty(dt) && !string.IsNullOrEmpty(hire))
                            {
                                DateTime dateTime = Convert.ToDateTime(dt);
                                if (dateTime >= (Convert.ToDateTime(EmpProfile.MyProfile.hiredDate)) && dateTime <= DateTime.UtcNow)
                                {
                                    var spldate = dateTime.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                    expDetail.Date = spldate;
                                }
                                else
                                {
                                    expDetail.Date = "";
                                }
                            }

                            else if (!string.IsNullOrEmpty(dt) && string.IsNullOrEmpty(hire))
                            {
                                DateTime dateTime = Convert.ToDateTime(dt);
                                var spldate = dateTime.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                expDetail.Date = spldate;
                            }
                            else if (string.IsNullOrEmpty(dt))
                            {
                                expDetail.Date = "";
                            }
                        }
                    }
                    else
                    {
                        App.isattach = false;
                        fileresults = new FilePickedResult();
                        return;
                    }
                }

                // Header defaults for location, project and approver are copied onto the new line,
                // replacing any values the scan set.
                if (ViewModel.Expense?.GeneralInfo != null)
                {
                    expDetail.ExpenseLocation = ViewModel.Expense.GeneralInfo.DefaultLocation;
                    expDetail.ExpenseProject = ViewModel.Expense.GeneralInfo.Project;
                    expDetail.ExpenseApproverID = ViewModel.Expense.GeneralInfo.ApproverID;
                }

                // New lines open with both flags false, unlike the true last argument used when
                // opening an existing line.
                detailPage = new ExpenseDetailPage(expDetail, ViewModel.Expense, fileresults, false, false);
                detailPage.OnSave += ExpenseDetailPage_OnSave;
                await Navigation.PushAsync(detailPage);
                // Reset after the push so the next new line does not reuse this file.
                fileresults = new FilePickedResult();

            }
        }

        private void OnScanCancelled() => ScanOptionSelector.IsVisible = false;
        /// <summary>
        /// The status is compared with " Inactive", leading space included. An inactive program
        /// clears the approver and empties the approver lookup list; otherwise the approver IDs for
        /// the project are loaded.
        /// </summary>
        async void Handle_ProjectSelected(string project)
        {
            if (App.Projectstatus == " Inactive")
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Program is inactive for the selected project . Please choose an active program to get the approver id ", "OK");

                ApproverID.Value = string.Empty;
                ViewModel.Lookups.ApproverIDs = new System.Collections.ObjectModel.ObservableCollection<string>();

            }
            else
            {
                await ViewModel.GetApproverIDs(project);

            }
        }
        #endregion
        /// <summary>
        /// The notice is chosen by currency code: INR gets the longer text with hard-copy receipt
        /// instructions, and every other code gets the short text.
        /// </summary>
        private string GetMessageBasedOnLocation()
        {
            if (User.CurrencyCode == "INR")
            {
                return "Please ensure that you scan and attach your expense receipts before submitting the expense report.\n \nPlease provide hard copy of receipts along with expense cover sheet in the drop box available at the center.If the drop box is not available at your location please send it to the following address by way of courier only and not through registered post/speed post etc.\n \nExpense reimbursement Team(Finance), Example Corp, Example Campus, 1 Sample Road, Sample City - 000000.\n \nSend all queries to expensedesk@company.example";
            }
            else
            {
                return "Please ensure that you scan and attach your expense receipts before submitting the expense report.\n \nExpense reimbursement Team(Finance), \nSend all queries to expensedesk@company.example";
            }
        }
        #region Actions Save/Submit

        /// <summary>
        /// Stops with an alert if the report has no lines, and skips everything if an operation is
        /// running. After validation, buttons are disabled and Save is awaited. If Save returns
        /// true, the page reports ExpMessage or success, unless ExpErrormsg is set, in which case
        /// it stays silent. It then copies the sheet ID, notifies listeners and pops. If Save
        /// returns false, buttons are re-enabled and the page stays.
        /// </summary>
        private async void SaveButton_Clicked(object send, System.EventArgs e)
        {
           
            CheckNetwork();

            if (ViewModel.Expense.ExpenseDetails.Count < 1)
            {
                EmptyExpenseDetails_Message.IsVisible = true;
                await DisplayAlert("Error", "At least one saved expense line must be entered before you can delete this expense report.\n \nYou cannot delete an expense line unless you have at least one saved line with an expense type specified.", "OK");
                return;
            }
            if (!ViewModel.OperationInProgress)
            {
                EmptyExpenseDetails_Message.IsVisible = false;

                var shouldProceed = ViewModel.ValidateExpense(true);

                if (!shouldProceed)
                {
                    await _viewMessages.ShowAlert("Required Validation Failed", "Please fill all required fields", "Ok", "Cancel");
                    App.ExpMessage = "";
                    return;
                }

                ViewModel.IsbuttonEnable = false;
                ViewModel.IsSaveclick = true;

                if (await ViewModel.Save())
                {
                    if (!string.IsNullOrEmpty(App.ExpErrormsg))
                    {
                        ViewModel.IsSaveclick = false;
                        ViewModel.IsbuttonEnable = true;
                    }

                    else
                    {
                        if (!string.IsNullOrEmpty(App.ExpMessage))
                        {
                            await DisplayAlert("Error", App.ExpMessage, "OK");

                            ViewModel.IsbuttonEnable = true;
                            App.ExpMessage = "";
                            App.ExpErrormsg = "";
                        }
                        else
                        {
                            await DisplayAlert("Alert", "Expense Saved Successfully", "OK");
                        }


                        ViewModel.IsSaveclick = false;
                    }

                    // SheetID is read here before it is cleared below, so listeners of
                    // "UpdateExpenseRecords" can find the saved report through App.Expenseid.
                    App.Expenseid = App.SheetID;
                    MessagingCenter.Send(this, "UpdateExpenseRecords");
                    await Navigation.PopAsync();
                }
                else
                {
                    await _viewMessages.ShowAlert("Save Failed", "Please try again later", "Ok", "Cancel");
                    ViewModel.IsSaveclick = false;
                    ViewModel.IsbuttonEnable = true;
                }

                App.SheetID = "";

            }
            // Cleared even when an operation was in progress and the save was skipped.
            App.ExpMessage = "";
        }

        /// <summary>
        /// The line count is checked synchronously, then the buttons are disabled and the rest runs
        /// on the main thread. Any line with a non-empty Attachments or H_Attachments list counts
        /// as attached. For example, if one of three lines has H_Attachments, submission proceeds
        /// without the missing-attachment question.
        /// </summary>
        void Handle_SubmitClicked(object sender, EventArgs e)
        {
            btnSubmit.IsEnabled = true;

            if (ViewModel.Expense.ExpenseDetails.Count < 1)
            {
                EmptyExpenseDetails_Message.IsVisible = true;
                DisplayAlert("Error", "At least one saved expense line must be entered before you can delete this expense report.\n \nYou cannot delete an expense line unless you have at least one saved line with an expense type specified.", "OK");
                return;
            }

            EmptyExpenseDetails_Message.IsVisible = false;
            ViewModel.IsbuttonEnable = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                CheckNetwork();
                
                if (!ViewModel.OperationInProgress)
                {
                    var shouldProceed = ViewModel.ValidateExpense(true);

                    if (!shouldProceed)
                    {
                        _viewMessages.ShowAlert("Required Validation Failed", "Please fill all required fields", "Ok", "Cancel");
                        ViewModel.IsbuttonEnable = true;
                        return;
                    }

                    bool atach = false;

                    foreach (var detail in ViewModel.Expense.ExpenseDetails)
                    {
                        if (detail.Attachments != null)
                        {
                            if (detail.Attachments.Count != 0)
                            {
                                atach = true;
                            }
                        }
                        if (detail.H_Attachments != null)
                        {
                            if (detail.H_Attachments.Count != 0)
                            {
                                atach = true;
                            }
                        }
                    }

                    if (!atach)
                    {
                        if (await DisplayAlert("Alert!", "Attachment Missing! Would you like to proceed?", "YES", "NO"))
                        {
                            SubmitPopup();
                        }
                        else
                        {
                            ViewModel.IsbuttonEnable = true;
                        }
                    }
                    else
                    {
                        SubmitPopup();
                    }
                }
            });

        }
        /// <summary>
        /// Shows the location notice, then fills and shows the confirmation overlay. Nothing is
        /// sent until BtnSubmit_Clicked; BtnCancel_Clicked backs out.
        /// </summary>
        private async void SubmitPopup()
        {
            await DisplayAlert("Alert!", GetMessageBasedOnLocation(), "OK");
            lblSubmissionContent.Text = Config.ExpenseSubmissionText;
            overlay.IsVisible = true;
        }
        /// <summary>
        /// Success requires Submit to return true and ExpErrormsg to be empty. On success the page
        /// raises OnSubmitted, hides the overlay, shows ExpMessage or a success alert, and sends
        /// "RatingPopUp" and "UpdateExpenseRecords". If Submit fails with no ExpErrormsg, a failure
        /// alert is shown; if ExpErrormsg is set, no alert appears here. Every branch pops the page
        /// and clears ExpErrormsg and SheetID.
        /// </summary>
        private async void SubmitExpense()
        {
            ViewModel.IsSaveclick = true;
            var shouldProceed = await ViewModel.Submit();
            if (string.IsNullOrEmpty(App.ExpErrormsg) && shouldProceed)
            {
                OnSubmitted?.Invoke(ViewModel.Expense);

                overlay.IsVisible = false;
                if (!string.IsNullOrEmpty(App.ExpMessage))
                {
                    await DisplayAlert("Error", App.ExpMessage, "OK");
                    App.ExpMessage = "";
                    App.ExpErrormsg = "";
                }
                else
                {
                    await DisplayAlert("Success", "Expense details submitted successfully. Please refresh after sometime to see the status", "OK");
                }
                ViewModel.IsSaveclick = false;
                // Copied before SheetID is cleared at the end of the method.
                App.Expenseid = App.SheetID;
                App.IsSubmitted = true;
                MessagingCenter.Send(this, "RatingPopUp");
                MessagingCenter.Send(this, "UpdateExpenseRecords");
            }
            else if (string.IsNullOrEmpty(App.ExpErrormsg))
            {
                if (string.IsNullOrEmpty(App.ExpMessage))
                {
                    await _viewMessages.ShowAlert("Submit Failed", "Please try again later", "Ok", "Cancel");
                }
                else
                {
                    await DisplayAlert("Error", App.ExpMessage, "OK");
                    App.ExpMessage = "";
                }
                ViewModel.IsSaveclick = false;
            }
            await Navigation.PopAsync();
            App.ExpErrormsg = "";
            App.SheetID = "";
        }
        /// <summary>
        /// The four animations start together, and Task.WhenAll waits for all of them. The overlay
        /// is then hidden and brought back to opacity 1 and scale 1 with 10 ms animations, so it
        /// looks normal when IsVisible is set again. On any exception, the error is logged and the
        /// overlay is hidden.
        /// </summary>
        public void HideSubmitPopCard()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    overlay.Scale = 0.80;
                    await Task.WhenAll(
                       overlay.FadeTo(1, 500, Easing.CubicInOut),
                       overlay.ScaleTo(1, 500, Easing.CubicInOut),
                       overlay.FadeTo(0, 500, Easing.CubicInOut),
                       overlay.ScaleTo(1.40, 500, Easing.CubicInOut)
                    );

                    overlay.IsVisible = false;

                    await Task.WhenAll(
                      overlay.FadeTo(0, 10, Easing.CubicInOut),
                      overlay.ScaleTo(0.80, 10, Easing.CubicInOut),
                      overlay.FadeTo(1, 10, Easing.CubicInOut),
                      overlay.ScaleTo(1, 10, Easing.CubicInOut)
                    );
                }
                catch (Exception ex)
                {
                    Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "FileExpensePage_animation", "");
                    overlay.IsVisible = false;
                    Console.WriteLine(ex.Message);
                }

            });

        }

        #endregion

        /// <summary>
        /// Required by IDestructible; the work is left to the view model.
        /// </summary>
        public void Destroy() => ViewModel.Destroy();
        /// <summary>
        /// Backs out of the confirmation without submitting and re-enables the page buttons.
        /// </summary>
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            HideSubmitPopCard();
            ViewModel.IsbuttonEnable = true;
        }
        /// <summary>
        /// The submit button is disabled before anything else so a second tap cannot start another
        /// submission. SubmitExpense is async void and is not awaited.
        /// </summary>
        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            btnSubmit.IsEnabled = false;
            HideSubmitPopCard();
            SubmitExpense();
        }
        /// <summary>
        /// An empty currency returns 0.0 without calling the service. An empty date or "0001-01-01"
        /// is replaced with today's date. Other dates are parsed and rewritten as yyyy-MM-dd for
        /// the service, so a day/month/year string becomes year-month-day. If every parse fails,
        /// datedt keeps the DateTime default and the service receives "0001-01-01".
        /// </summary>
        internal async Task<double> GetExchangeRate(string currency, string date1)
        {
            if (!string.IsNullOrEmpty(currency))
            {
                string date = string.Empty;
                if (string.IsNullOrEmpty(date1) || date1 == "0001-01-01")
                {
                    date = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    date = date1;
                    DateTime datedt;
                    // The dd/MM/yyyy form written by the scan path is tried first. Other forms
                    // follow the current culture.
                    if (!DateTime.TryParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out datedt) && !DateTime.TryParse(date, out datedt))
                    {

                        try
                        {
                            // Fallback that uses a format object whose separator is "/". When it
                            // matches, the same string is read again with the invariant culture.
                            System.Globalization.DateTimeFormatInfo dates = new System.Globalization.DateTimeFormatInfo();
                            dates.DateSeparator = "/";

                            if (DateTime.TryParseExact(date, "dd/MM/yyyy", dates, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out datedt))
                            {
                                datedt = DateTime.ParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        catch(Exception ex)
                        {
                            Config.WriteLogInfo(ex.Message, ex.StackTrace, "", "", "FileExpensePage_date", "");
                            Console.WriteLine(ex.Message);
                        }
                    }
                    date = datedt.ToString("yyyy-MM-dd");
                }
                // A new service instance is created for each call; its result is returned as is.
                ExchangeRateService exchangeRateService = new ExchangeRateService();
                return await exchangeRateService.GetExchangeRate(currency, date);
            }
            else
            {
                return 0.0;
            } 
        }
    }
}
