/*
 * Shows one cash expense header and decides whether it may be edited. Each constructor builds the
 * view model, either from a header with an admin flag or from a task-list row that may be flagged
 * as returned. Each time the page appears, OnAppearing loads the expense source, admin status and
 * return reason over Refit into page fields. The Edit and EditLabor handlers read those fields to
 * either show a blocking alert or push an edit page with a fresh copy of the header. Copy and
 * evidence buttons hand off to the view model or to the evidence page.
 */
using System;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using JalveTo.Helper;
using JalveTo.Helper.Interface;
using JalveTo.Models;
using JalveTo.Repos.Lake;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseReportDetailPage : ContentPage
    {
        /// <summary>
        /// Only OnAppearing assigns fabric_location, admin_status and RETURN_REASON, so they stay
        /// null until its lookups finish. A tap before then passes every status check and fails the
        /// location check, showing the WrongLocation alert.
        /// </summary>
        string _expHeadID, fabric_location, admin_status,RETURN_REASON;
        CashexpHdrDetailViewModel _ViewModel;
        /// <summary>
        /// Alert texts for the edit handlers: WrongLocation when the expense source is not
        /// EPPM_MOBILE, and the others for the matching admin status.
        /// </summary>
        private const string WrongLocation = "Tidak Bisa Edit! Tipe Pengajuan Ini bukan Dari Aplikasi Mobile!";
        private const string Submited = "Tidak Bisa Edit! Tipe Pengajuan Ini Sudah Di Submit!";
        private const string Approved = "Tidak Bisa Edit! Tipe Pengajuan Ini Sudah Di Approve!";
        private const string Returned = "Tidak Bisa Edit! Tipe Pengajuan Ini Sudah Di Return!";
        private const string Rejected = "Tidak Bisa Edit! Tipe Pengajuan Ini Sudah Di Reject!";
        /// <summary>
        /// Opens the page from an existing header. The isAdmin flag later lets a SUBMITTED report
        /// through the first edit check.
        /// </summary>
        public ExpenseReportDetailPage(CashexpHdr item, bool isAdmin)
        {
            InitializeComponent();
            // A single chained assignment makes the XAML bindings and the code-behind handlers
            // share the same view model instance. The final false is the same slot that the
            // returned-task constructor fills with isRetrun.
            BindingContext = _ViewModel = new CashexpHdrDetailViewModel(item, isAdmin, false);
            // The numeric header ID is kept as a string, matching the string TASK_ID kept by the
            // task-list constructors.
            _expHeadID = _ViewModel.CashexpHdr.EXPENSE_HEADER_ID.ToString();
        }

        /// <summary>
        /// Opens the page from a task-list row with the return flag fixed to false. The view model
        /// receives the row's description, assignee, ID and type separately.
        /// </summary>
        public ExpenseReportDetailPage(TaskListTable item)
        {
            InitializeComponent();
            BindingContext = _ViewModel = new CashexpHdrDetailViewModel(item.TASK_DESCRIPTION, item.ASSIGNEE, item.TASK_ID, item.TASK_TYPE, false);
            _expHeadID = item.TASK_ID;
            // Writes the incoming task fields to the console when the page is built.
            Console.WriteLine($"_expHeadId {_expHeadID}");
            Console.WriteLine($"TASK_DESCRIPTION {item.TASK_DESCRIPTION}");
            Console.WriteLine($"ASSIGNEE {item.ASSIGNEE}");
            Console.WriteLine($"TASK_TYPE {item.TASK_TYPE}");
            Console.WriteLine($"TASK_ID {item.TASK_ID}");
        }

        /// <summary>
        /// Same as the task-list constructor, except isRetrun is passed through to the view model.
        /// </summary>
        public ExpenseReportDetailPage(TaskListTable item, bool isRetrun)
        {
            InitializeComponent();
            BindingContext = _ViewModel = new CashexpHdrDetailViewModel(item.TASK_DESCRIPTION, item.ASSIGNEE, item.TASK_ID, item.TASK_TYPE, isRetrun);
            _expHeadID = item.TASK_ID;
            Console.WriteLine($"_expHeadId {_expHeadID}");
            Console.WriteLine($"TASK_DESCRIPTION {item.TASK_DESCRIPTION}");
            Console.WriteLine($"ASSIGNEE {item.ASSIGNEE}");
            Console.WriteLine($"TASK_TYPE {item.TASK_TYPE}");
            Console.WriteLine($"TASK_ID {item.TASK_ID}");
        }

        /// <summary>
        /// Builds a list cell template from code. The factory runs once per cell, so each item gets
        /// its own grid, check boxes and labels, bound by property name to that item.
        /// </summary>
        private static DataTemplate CreateExpenseItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Two auto-height rows sit on three star columns at 10:50:40. A 300-unit-wide cell
                // gets columns of 30, 150 and 120.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) }
                    }
                };
                // A dynamic resource reference, so the background follows any later change to the
                // PageHighlited resource.
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

                // This half-transparent box and the next one share the same cell across both rows.
                // This one is always visible, and the next one is shown only while the item's
                // IsEnabled is true, covering it.
                var disabledCheckBox = new CheckBoxContentView
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    IsVisible = true,
                    Opacity = 0.5
                };
                Grid.SetRow(disabledCheckBox, 0);
                Grid.SetColumn(disabledCheckBox, 0);
                Grid.SetRowSpan(disabledCheckBox, 2);
                // Two-way binding writes a user's tick back to the item's IsChecked.
                disabledCheckBox.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                disabledCheckBox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                grid.Children.Add(disabledCheckBox);

                var checkBox = new CheckBoxContentView
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                Grid.SetRow(checkBox, 0);
                Grid.SetColumn(checkBox, 0);
                Grid.SetRowSpan(checkBox, 2);
                checkBox.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                checkBox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                // Visibility is bound to IsEnabled too, so a disabled item shows only the dimmed
                // box underneath.
                checkBox.SetBinding(VisualElement.IsVisibleProperty, "IsEnabled");
                grid.Children.Add(checkBox);

                var projectLabel = new Label
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(projectLabel, 0);
                Grid.SetColumn(projectLabel, 1);
                projectLabel.SetBinding(Label.TextProperty, "PROJECT_ID");
                projectLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(projectLabel);

                var expenseTypeLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(expenseTypeLabel, 1);
                Grid.SetColumn(expenseTypeLabel, 1);
                expenseTypeLabel.SetBinding(Label.TextProperty, "EXPENSE_TYPE");
                expenseTypeLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(expenseTypeLabel);

                var dateLabel = new Label
                {
                    Margin = new Thickness(0, 5, 10, 0),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(dateLabel, 0);
                Grid.SetColumn(dateLabel, 2);
                dateLabel.SetBinding(Label.TextProperty, "TRANS_DT_label");
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                grid.Children.Add(dateLabel);

                // The amount is shown as currency code, two spaces, then amount, for example "USD
                // 250". Each span is bound separately, so either part updates on its own.
                var currencySpan = new Span();
                currencySpan.SetBinding(Span.TextProperty, "CURRENCY_CD");
                var amountSpan = new Span();
                amountSpan.SetBinding(Span.TextProperty, "MONETARY_AMOUNT");
                var formattedAmount = new FormattedString();
                formattedAmount.Spans.Add(currencySpan);
                formattedAmount.Spans.Add(new Span { Text = "  " });
                formattedAmount.Spans.Add(amountSpan);

                var amountLabel = new Label
                {
                    Margin = new Thickness(0, 0, 10, 5),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    FormattedText = formattedAmount
                };
                amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
                Grid.SetRow(amountLabel, 1);
                Grid.SetColumn(amountLabel, 2);
                grid.Children.Add(amountLabel);

                // A ViewCell wraps the grid so it can be used as a ListView item template.
                return new ViewCell { View = grid };
            });
        }

        private async void Copy_Clicked(object sender, EventArgs e)
        {
            // All copy logic lives in the view model.
            await _ViewModel.DoCopyExpenseAsync();
        }

        private async void Edit_Clicked(object sender, EventArgs e)
        {
            // Checks run top to bottom, and the first match wins. SUBMITTED blocks only
            // non-admins, so an admin with a SUBMITTED report falls through to the location check.
            // With status APPROVED and location EPPM_MOBILE, the Approved alert shows and no page
            // opens. The RETURNED alert appends the stored reason on new lines.
            if (admin_status == "SUBMITTED" && _ViewModel.IsAdmin==false)
                await DisplayAlert("Alert", Submited, "OK");
            else if (admin_status == "APPROVED")
                await DisplayAlert("Alert", Approved, "OK");
            else if (admin_status == "RETURNED")
                await DisplayAlert("Alert", $"{Returned} \nReason : \n{RETURN_REASON}", "OK");
            else if (admin_status == "REJECTED")
                await DisplayAlert("Alert", Rejected, "OK");
            else if (fabric_location != "EPPM_MOBILE")
                await DisplayAlert("Alert", WrongLocation, "OK");
            else
            {
                // Copies the fields the edit page needs into a new header and adds the current
                // user's employee number. DateTime.Parse throws if TRANS_DT_label is not a
                // parseable date string, and no handler here catches it.
                CashexpHdr dopcash = new CashexpHdr
                {
                    LOCATION_TYPE = fabric_location,
                    PROJECT_ID = _ViewModel.CashexpHdr.PROJECT_ID,
                    PROJECT_NUMBER = _ViewModel.CashexpHdr.PROJECT_NUMBER,
                    PROJECT_MANAGER = _ViewModel.CashexpHdr.PROJECT_MANAGER,
                    PO_NUMBER = _ViewModel.CashexpHdr.PO_NUMBER,
                    TRANS_DT_label = DateTime.Parse(_ViewModel.CashexpHdr.TRANS_DT_label),
                    EXPENSE_HEADER_ID = _ViewModel.CashexpHdr.EXPENSE_HEADER_ID,
                    RM_BORROWING_PRICE = _ViewModel.CashexpHdr.RM_BORROWING_PRICE,
                    RM_TRX_NUMBER = _ViewModel.CashexpHdr.RM_TRX_NUMBER,
                    CURRENCY_CD = _ViewModel.CashexpHdr.CURRENCY_CD,
                    JUSTIFICATION = _ViewModel.CashexpHdr.JUSTIFICATION,
                    EMPLOYEE_NUMBER = _ViewModel.UserData.EMPLOYEE_NUMBER
                };
                // The pushed page receives the copy, so edits there do not touch the view model's
                // header directly.
                await Navigation.PushAsync(new OperasionalEditOT1Page(dopcash, "SDLEMPL"));
            }
        }

        private async void EditLabor_Clicked(object sender, EventArgs e)
        {
            // Same gate and order as Edit_Clicked, including the admin exception for SUBMITTED.
            if (admin_status == "SUBMITTED" && _ViewModel.IsAdmin == false)
                await DisplayAlert("Alert", Submited, "OK");
            else if (admin_status == "APPROVED")
                await DisplayAlert("Alert", Approved, "OK");
            else if (admin_status == "RETURNED")
                await DisplayAlert("Alert", $"{Returned}\nReason : \n{RETURN_REASON}", "OK");
            else if (admin_status == "REJECTED")
                await DisplayAlert("Alert", Rejected, "OK");
            else if (fabric_location != "EPPM_MOBILE")
                await DisplayAlert("Alert", WrongLocation, "OK");
            else
            {
                // Unlike the Edit copy, this one also carries TASK_ID and BORROWING_ID. It stamps
                // the current user's full name as both creator and last updater.
                CashexpHdr dopcash = new CashexpHdr
                {
                    LOCATION_TYPE = fabric_location,
                    PROJECT_ID = _ViewModel.CashexpHdr.PROJECT_ID,
                    PROJECT_NUMBER = _ViewModel.CashexpHdr.PROJECT_NUMBER,
                    PROJECT_MANAGER = _ViewModel.CashexpHdr.PROJECT_MANAGER,
                    PO_NUMBER = _ViewModel.CashexpHdr.PO_NUMBER,
                    TASK_ID = _ViewModel.CashexpHdr.TASK_ID,
                    TRANS_DT_label = DateTime.Parse(_ViewModel.CashexpHdr.TRANS_DT_label),
                    EXPENSE_HEADER_ID = _ViewModel.CashexpHdr.EXPENSE_HEADER_ID,
                    BORROWING_ID = _ViewModel.CashexpHdr.BORROWING_ID,
                    RM_BORROWING_PRICE = _ViewModel.CashexpHdr.RM_BORROWING_PRICE,
                    RM_TRX_NUMBER = _ViewModel.CashexpHdr.RM_TRX_NUMBER,
                    CURRENCY_CD = _ViewModel.CashexpHdr.CURRENCY_CD,
                    JUSTIFICATION = _ViewModel.CashexpHdr.JUSTIFICATION,
                    EMPLOYEE_NUMBER = _ViewModel.UserData.EMPLOYEE_NUMBER,
                    CREATED_BY = _ViewModel.UserData.FULL_NAME,
                    LAST_UPDATED_BY = _ViewModel.UserData.FULL_NAME
                };
                await Navigation.PushAsync(new ExpenseReportAddItemLabor(dopcash));

            }

        }
        private async void FileEvidence_Clicked(object sender, EventArgs e)
        {
            // The evidence page is keyed by the transaction number and told whether the view model
            // is in create mode.
            await Navigation.PushAsync(new EvidencePage(_ViewModel.CashexpHdr.RM_TRX_NUMBER, _ViewModel.IsCreate));
        }




        protected override async void OnAppearing()
        {
            // IsBusy is raised only on appearances after the first, while IsInitLoad is still true
            // for the first.
            if (!_ViewModel.IsInitLoad)
                _ViewModel.IsBusy = true;

            // The three lookups are awaited and an empty result leaves the field null; a failed
            // request is reported and the page still clears IsInitLoad and refreshes the evidence.
            try
            {
            // The expense source comes from the first row returned for the header's PO number.
            fabric_location = (await RestService.For<ITorbeVex>(App.RefitSettings)
                .GetFabricLocationAsync(_ViewModel.CashexpHdr.PO_NUMBER))
                .FirstOrDefault()?.EXPENSE_SOURCE;

                // The status is looked up by the transaction number, not the header ID.
                admin_status = (await RestService.For<ITorbeVex>(App.RefitSettings)
                .GetSubmitStatusAsync(_ViewModel.CashexpHdr.RM_TRX_NUMBER))
                .FirstOrDefault()?.ADMIN_STATUS;
            
            // The reason is read from the first row of a second submit-status request for the same
            // transaction number.
            RETURN_REASON = (await RestService.For<ITorbeVex>(App.RefitSettings)
            .GetSubmitStatusAsync(_ViewModel.CashexpHdr.RM_TRX_NUMBER))
            .FirstOrDefault()?.RETURN_REASON;
            }
            catch (Exception ex)
            {
                // Reports the failure to App Center. Fields assigned before the failure keep their
                // new values, and later ones keep their previous values.
                Crashes.TrackError(ex);
            }

            // Runs whether or not the lookups failed, so later appearances take the IsBusy branch
            // above.
            _ViewModel.IsInitLoad = false;
            // Executes the evidence command with no parameter after the status lookups.
            // base.OnAppearing runs only after every await here.
            _ViewModel.GetFileEvidenceCommand.Execute(null);
            base.OnAppearing();
        }
    }
}
