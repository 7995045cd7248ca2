/*
 * Builds a timesheet approval page in code and binds its controls to properties on ViewModel. The
 * constructor loads messages and the logged-in user, then ListRefresh fetches the reportee list
 * and, for each entry, its pending-approval records, gathering them into ViewModel.ReportTimeList.
 * Approve and Reject copy the selected rows into ViewModel.CheckAll_Reporteed, confirm with a
 * dialog and open the comment overlay, whose submit button hands off to
 * ViewModel.SetCommenRequest. DoneClicked reloads the records for every row and re-enables the
 * controls, while the MainDoneview flag switches between the list and the result panel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using JalveTo.Helper.Controls;
using JalveTo.Helper.DataHelperClasses;
using JalveTo.Models;
using JalveTo.ResourcesAndroid;
using JalveTo.Services.APIHelpers;
using JalveTo.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeManagerReportees : ContentPage
    {
        /// <summary>
        /// Makes every HTTP GET through GetStringData: one call for the reportee list, then one
        /// call per reportee.
        /// </summary>
        ServiceHelper ServiceClass;
        CommonMethods Cm;
        /// <summary>
        /// Its UserName is the last path segment of every request, and IsShellOverwritten decides
        /// whether OnAppearing sets up the navigation bar.
        /// </summary>
        User LoggedInuser;
        /// <summary>
        /// Dialog and toast texts are looked up here by Name, and each lookup takes element [0], so
        /// every name used must be present.
        /// </summary>
        List<GlobalMessageList> GlobalMessages;
        Analytics analytics;

        /// <summary>
        /// Kept as fields so the handlers can toggle visibility and enabled state directly,
        /// alongside the bindings.
        /// </summary>
        CustomNavigationBar NavBarControl;
        StackLayout StSelectAll;
        CheckBox Chkbox;
        ListView LvTime_History;
        Button BtnApprove;
        Button BtnReject;
        Grid DoneView;
        Button BtnDone;
        ActivityIndicator Spinner;
        ContentView CommentBox;
        EntryControl Et_Comments;
        Button btnSubmit;
        Button btnCancel;

        public TimeManagerReportees()
        {
            InitializeComponent();
            ServiceClass = new ServiceHelper();
            Cm = new CommonMethods();
            analytics = new Analytics();
            GlobalMessages = Cm.GetGlobalMessageList();
            LoggedInuser = LoggedInDB.GetLoggedInUser();
            // Runs after InitializeComponent so NavBarControl exists when ListRefresh sets
            // OlarmAppear. Because ListRefresh is async void, the constructor returns before any
            // data arrives.
            ListRefresh();
        }
        /// <summary>
        /// The root grid puts the navigation bar in row 0 and an AbsoluteLayout in row 1. That
        /// layout stacks the page grid and the CommentBox overlay, both with proportional bounds
        /// (0,0,1,1), so the overlay covers the whole page. The inner grid has an auto header row
        /// for select-all or the done panel, a star row where the list, placeholders and spinner
        /// overlap, and an auto row for the action buttons. cnvInvert negates MainDoneview, so the
        /// list, select-all and buttons hide whenever the done panel shows.
        /// </summary>
        private void InitializeComponent()
        {
            var cnvInvert = new NegateBooleanConverter();
            Resources = new ResourceDictionary { { "cnvInvert", cnvInvert } };
            Title = "TIMESHEET APPROVAL";
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Shell.SetNavBarIsVisible(this, false);

            NavBarControl = new CustomNavigationBar();
            NavBarControl.SetValue(CustomNavigationBar.TitleProperty, "TIMESHEET APPROVAL");
            Grid.SetRow(NavBarControl, 0);

            var selectAllLabel = new Label
            {
                Text = "Select All",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            selectAllLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            selectAllLabel.SetBinding(VisualElement.IsVisibleProperty, "SelectVisisble");

            Chkbox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Chkbox.SetBinding(VisualElement.IsVisibleProperty, "SelectVisisble");
            Chkbox.SetBinding(CheckBox.IsCheckedProperty, "Checkall", BindingMode.TwoWay);
            Chkbox.SetDynamicResource(CheckBox.ColorProperty, "ThemeBrandColor");

            StSelectAll = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 0, 10, 0) : new Thickness(0),
                Children = { selectAllLabel, Chkbox }
            };
            Grid.SetRow(StSelectAll, 0);
            StSelectAll.SetBinding(VisualElement.IsVisibleProperty, new Binding("MainDoneview", converter: cnvInvert));
            var selectAllTap = new TapGestureRecognizer();
            selectAllTap.Tapped += SelectAllTapped;
            StSelectAll.GestureRecognizers.Add(selectAllTap);

            LvTime_History = new ListView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new DataTemplate(LoadReporteeItemTemplate),
                Footer = new StackLayout { Orientation = StackOrientation.Horizontal }
            };
            Grid.SetRow(LvTime_History, 1);
            LvTime_History.SetBinding(ListView.ItemsSourceProperty, "ReporteeTimesList");
            LvTime_History.ItemTapped += ReporteeTappped;
            LvTime_History.SetBinding(ListView.RefreshCommandProperty, "RefreshList");
            LvTime_History.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            LvTime_History.SetBinding(VisualElement.IsVisibleProperty, new Binding("MainDoneview", converter: cnvInvert));
            LvTime_History.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");

            BtnApprove = new Button
            {
                Margin = new Thickness(10),
                Text = "APPROVE"
            };
            BtnApprove.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");
            BtnApprove.Clicked += ApproveClicked;
            Grid.SetRow(BtnApprove, 0);
            Grid.SetColumn(BtnApprove, 0);
            BtnApprove.SetBinding(VisualElement.IsEnabledProperty, new Binding("OperationInProgress", converter: cnvInvert));
            BtnApprove.SetBinding(VisualElement.IsVisibleProperty, "Isbuttonvisible");

            BtnReject = new Button
            {
                Margin = new Thickness(10),
                Text = "REJECT"
            };
            BtnReject.SetDynamicResource(VisualElement.StyleProperty, "RejectButtonStyle");
            BtnReject.Clicked += RejectClicked;
            Grid.SetRow(BtnReject, 0);
            Grid.SetColumn(BtnReject, 1);
            BtnReject.SetBinding(VisualElement.IsEnabledProperty, new Binding("OperationInProgress", converter: cnvInvert));
            BtnReject.SetBinding(VisualElement.IsVisibleProperty, "Isbuttonvisible");

            var actionGrid = new Grid
            {
                Margin = new Thickness(5, -5, 5, 0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                },
                Children = { BtnApprove, BtnReject }
            };
            Grid.SetRow(actionGrid, 2);
            actionGrid.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");
            actionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("MainDoneview", converter: cnvInvert));

            var mainResultLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            mainResultLabel.SetBinding(Label.TextProperty, "MainResult");
            mainResultLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");

            BtnDone = new Button
            {
                Text = "Done",
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(20)
            };
            BtnDone.Clicked += DoneClicked;
            BtnDone.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");

            DoneView = new Grid
            {
                Margin = new Thickness(10),
                Children = { new StackLayout { Children = { mainResultLabel, BtnDone } } }
            };
            Grid.SetRow(DoneView, 0);
            DoneView.SetBinding(VisualElement.IsVisibleProperty, "MainDoneview");
            DoneView.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");

            var noInternetLabel = new Label
            {
                Text = "No Internet Available",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");

            var noInternetGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { noInternetLabel }
            };
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noDataLabel = new Label
            {
                Text = "No Data Available",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            noDataLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");

            var noDataGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { noDataLabel }
            };
            Grid.SetRow(noDataGrid, 1);
            noDataGrid.SetBinding(VisualElement.IsVisibleProperty, "IsCountNull");

            Spinner = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 30)
            };
            Grid.SetRow(Spinner, 1);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress", BindingMode.TwoWay);
            Spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Children = { StSelectAll, LvTime_History, actionGrid, DoneView, noInternetGrid, noDataGrid, Spinner }
            };

            var pageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { contentGrid }
            };
            AbsoluteLayout.SetLayoutBounds(pageGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageGrid, AbsoluteLayoutFlags.All);

            var commentsTitleLabel = new Label
            {
                Text = "COMMENTS",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Center
            };
            commentsTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "Commentsmandatory");
            commentsTitleLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");
            commentsTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");

            var commentsOptionalLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "COMMENTS", FontAttributes = FontAttributes.Bold },
                        new Span { Text = " (Optional) " }
                    }
                }
            };
            commentsOptionalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Commentsmandatory", converter: cnvInvert));
            commentsOptionalLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");
            commentsOptionalLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");

            Et_Comments = new EntryControl
            {
                Keyboard = Keyboard.Text,
                Placeholder = "Enter your comments",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                MaxLength = 5000,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 10, 10, 0)
            };
            Et_Comments.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            Et_Comments.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            Et_Comments.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");

            btnSubmit = new Button
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10)
            };
            Grid.SetColumn(btnSubmit, 0);
            btnSubmit.Clicked += Comments_Tapped;
            btnSubmit.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");

            btnCancel = new Button
            {
                Margin = new Thickness(10),
                Text = "CANCEL",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(btnCancel, 1);
            btnCancel.SetDynamicResource(VisualElement.StyleProperty, "RejectButtonStyle");
            btnCancel.Clicked += CommentsClosed_Tapped;

            var commentButtonsGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                },
                Children = { btnSubmit, btnCancel }
            };

            var commentsScroll = new ScrollView
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { commentsTitleLabel, commentsOptionalLabel, Et_Comments, commentButtonsGrid }
                }
            };

            var commentsCard = new CurvedLayout
            {
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(5)
            };
            commentsCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            commentsCard.Children.Add(commentsScroll);

            CommentBox = new ContentView
            {
                Padding = new Thickness(10, 0),
                IsVisible = false,
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { commentsCard }
                }
            };
            CommentBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");
            AbsoluteLayout.SetLayoutBounds(CommentBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(CommentBox, AbsoluteLayoutFlags.All);

            var overlayLayout = new AbsoluteLayout
            {
                Children = { pageGrid, CommentBox }
            };
            Grid.SetRow(overlayLayout, 1);

            Content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                Children = { NavBarControl, overlayLayout }
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is reset before refreshing, so each deletion triggers exactly one reload.
            if(ViewModel.IsItemDeleted)
            {
                ViewModel.IsItemDeleted = false;
                ListRefresh();
            }
            if (!LoggedInuser.IsShellOverwritten)
            {
                // Back navigation from the custom bar is wired here only when the shell is not
                // overwritten.
                NavBarControl.NavigationTapped += NavigationTapped;
                if (Device.RuntimePlatform == Device.iOS)
                    this.BarBackgroundColor = Color.FromHex("#f5f4f5");
                else
                    this.BarBackgroundColor = Color.FromHex("#FFFFFFFF");
                NavigationPage.SetHasNavigationBar(this, false);
                this.Title = "TIMESHEET APPROVAL";
            }
        }
        public async void NavigationTapped(object sender, EventArgs e)
        {
            // MenuEnable chooses between this page's own navigation stack and the Shell's stack.
            if (NavBarControl.MenuEnable == true)
                await Navigation.PopAsync();
            else
                await Shell.Current.Navigation.PopAsync();
        }
        async void ListRefresh()
        {
            if (Cm.HasInternet())
            {
                // Saves the current data first so the no-internet popup callbacks can restore
                // OldTimeSheetResultList later.
                ViewModel.StoreoldData();
                NavBarControl.OlarmAppear = false;
                // The request path is the list endpoint, the user name, "/", FilterCondition and
                // then "/1".
                var res = await ServiceClass.GetStringData(EndPoints.TimeManagerReportTimeSheetList + LoggedInuser.UserName + "/" + ViewModel.FilterCondition + "/1");
                if(res!=null)
                {
                    List<ReporteeTimeListDetails> LstReportees = Json.Deserialize<List<ReporteeTimeListDetails>>(res);
                    if (LstReportees != null)
                    {
                        // Sorts by EmployeeId, highest first. Since the ListView binds
                        // ReporteeTimesList, this is also the display order.
                        LstReportees = LstReportees.OrderByDescending(o => o.EmployeeId).ToList();
                        ViewModel.ReporteeTimesList = LstReportees;
                        if (ViewModel.ReportTimeList != null)
                        {
                            ViewModel.ReportTimeList.Clear();
                        }
                        ViewModel.ReportTimeList = new List<TimeSheetReportResult>();
                        // Connectivity is checked again before the per-reportee calls; if it has
                        // dropped, the popup branch runs instead.
                        if (Cm.HasInternet())
                        {
                            foreach (var item in ViewModel.ReporteeTimesList)
                            {
                                // Makes one sequential request per reportee, with PeriodId used
                                // for both period segments. Responses that are null, "None", "",
                                // "null" or "[]" add nothing.
                                ViewModel.EnvTime = await ServiceClass.GetStringData(EndPoints.Get_TimeSheetPendingApprove + item.Id + "/" + item.PeriodId + "/" + item.PeriodId+ "/" + LoggedInuser.UserName);
                                if (ViewModel.EnvTime == null || ViewModel.EnvTime == "None" ||
                                    ViewModel.EnvTime == "" || ViewModel.EnvTime == "null" || ViewModel.EnvTime == "[]")
                                {
                                }
                                else
                                {
                                    // The response is a list of lists, and only the first inner
                                    // list is kept. For example, [[a,b],[c]] contributes a and b.
                                    ViewModel.TimeSheetReportResult = Json.Deserialize<List<List<TimeSheetReportResult>>>(ViewModel.EnvTime);
                                    ViewModel.TimeSheetReportResultList = ViewModel.TimeSheetReportResult[0];
                                    ViewModel.ReportTimeList.AddRange(ViewModel.TimeSheetReportResultList);
                                }
                            }
                            // Comments, maximum hours and holidays all come from the first
                            // gathered record only.
                            if (ViewModel.ReportTimeList != null && ViewModel.ReportTimeList.Count > 0)
                            {
                                ViewModel.Comments = ViewModel.ReportTimeList[0].Comments;
                                // MaxHours is parsed with the invariant culture and then formatted
                                // with two decimals in the current culture. Under an English
                                // culture, "7.5" becomes "7.50". Parsing throws if MaxHours is not
                                // a number.
                                ViewModel.MaxApproveHours = double.Parse(ViewModel.ReportTimeList[0].MaxHours, CultureInfo.InvariantCulture).ToString("N2");
                                ViewModel.Holidayuh = ViewModel.ReportTimeList[0].UhHolidays;
                            }
                            ViewModel.ReportCount = ViewModel.ReportTimeList.Count;
                            if (ViewModel.ReporteeTimesList != null)
                            {
                                CheckBatchDetails(ViewModel.ReporteeTimesList);
                            }
                            // Recomputes the select-all state from the refreshed rows, then clears
                            // the no-data placeholder and result text.
                            ViewModel.CheckChkbox(ViewModel.ReporteeTimesList);
                            ViewModel.IsCountNull = false;
                            ViewModel.MainResult = "";
                        }
                        else
                        {
                            // The popup is pushed on the main thread. Its callback restores the
                            // saved OldTimeSheetResultList only if connectivity has returned;
                            // otherwise it keeps the current list.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                ViewModel.IsLoading = true;
                                await Navigation.PushPopupAsync(new InternetPopup("Your Device has No Internet Connection", async () =>
                                {
                                    if (Cm.HasInternet())
                                    {
                                        ViewModel.ReportTimeList = ViewModel.OldTimeSheetResultList;
                                    }
                                    else
                                    {
                                        ViewModel.ReportTimeList = ViewModel.ReportTimeList;
                                    }
                                    ViewModel.ReportCount = ViewModel.ReportTimeList.Count;
                                    if (ViewModel.ReporteeTimesList != null)
                                    {
                                        CheckBatchDetails(ViewModel.ReporteeTimesList);
                                    }
                                }));
                            });
                        }
                    }
                    else
                    {
                        // Reached when the list response deserialized to null; the placeholder
                        // text is shown instead.
                        Cm.StopActivityIndicator();
                        ViewModel.IsCountNull = true;
                        ViewModel.MainResult = "No Data Available";
                    }
                    // Clears the pull-to-refresh indicator after either outcome of
                    // deserialization.
                    ViewModel.IsListRefreshing = false;
                    Cm.StopActivityIndicator();
                }
                else
                {
                    // Reached when the list request returned null.
                    ViewModel.IsListRefreshing = false;
                    Cm.StopActivityIndicator();
                    ViewModel.IsCountNull = true;
                    ViewModel.MainResult = "No Data Available";
                }
            }
            else
            {
                // Offline from the start: the spinner is stopped and the same restore popup is
                // offered.
                Cm.StopActivityIndicator();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushPopupAsync(new InternetPopup("Your Device has No Internet Connection", async () =>
                    {
                        if (Cm.HasInternet())
                        {
                            ViewModel.ReportTimeList = ViewModel.OldTimeSheetResultList;
                        }
                        else
                        {
                            ViewModel.ReportTimeList = ViewModel.ReportTimeList;
                        }
                        ViewModel.ReportCount = ViewModel.ReportTimeList.Count;
                        if (ViewModel.ReporteeTimesList != null)
                        {
                            CheckBatchDetails(ViewModel.ReporteeTimesList);
                        }
                    }));
                });
            }
        }
        void CheckBatchDetails(List<ReporteeTimeListDetails> ReporteeTimesList)
        {
            if (ReporteeTimesList != null)
            {
                // IsListTotalHeight is true only when no row has a Batchid. For an empty list, Any
                // returns false, so the result is true.
                ViewModel.IsListTotalHeight = !ReporteeTimesList.Any(o => o.Batchid != null);
            }
        }
        async void ReporteeTappped(object sender, ItemTappedEventArgs e)
        {
            // Hides select-all and recalculates the checkbox state from the rows' current
            // selection.
            ViewModel.SelectVisisble = false;
            ViewModel.CheckChkbox(ViewModel.ReporteeTimesList);
        }
        #region SelectAll Gesture
        async void SelectAllTapped(object sender, EventArgs e)
        {
            ViewModel.SelectVisisble = false;
            ViewModel.CheckChkbox(ViewModel.ReporteeTimesList);
        }
        #endregion
        /// <summary>
        /// Resets CheckAll_Reporteed and the hold and reject flags before collecting the rows with
        /// Is_Selected true. With no selection, only the APPROVE_NO_SELECT toast appears.
        /// </summary>
        async void ApproveClicked(object sender, EventArgs e)
        {
            ViewModel.CheckAll_Reporteed = new List<ReporteeTimeListDetails>();
            ViewModel.IsSelectedHold = false;
            ViewModel.IsSelectedReject = false;
            List<ReporteeTimeListDetails> Approve = ViewModel.ReporteeTimesList.Where(o => o.Is_Selected == true).ToList();
            if (Approve != null && Approve.Count > 0)
            {
                ViewModel.CheckAll_Reporteed.AddRange(Approve);
                var result = await DisplayAlert("", GlobalMessages.Where(o => o.Name == "APPROVE_MESSAGE")
                    .Select(t => t.Message).ToList()[0], "OK", "Cancel");
                if (result)
                {
                    // TitleValue records the chosen action. The actual submission waits for the
                    // comment overlay's submit button.
                    ViewModel.TitleValue = "Approved";
                    CommentBox.IsVisible = true;
                    DoneView.IsVisible = false;
                }
            }
            else
            {
                ToastMessage.ShowNativeToastAsync(GlobalMessages.Where(o => o.Name == "APPROVE_NO_SELECT")
                        .Select(t => t.Message).ToList()[0]);
            }
        }
        /// <summary>
        /// Works the same way as ApproveClicked, but uses the REJECT_ messages and sets TitleValue
        /// to "Rejected".
        /// </summary>
        async void RejectClicked(object sender, EventArgs e)
        {
            ViewModel.CheckAll_Reporteed = new List<ReporteeTimeListDetails>();
            ViewModel.IsSelectedHold = false;
            ViewModel.IsSelectedReject = false;
            List<ReporteeTimeListDetails> Reject = ViewModel.ReporteeTimesList.Where(o => o.Is_Selected == true).ToList();
            if (Reject != null && Reject.Count > 0)
            {
                ViewModel.CheckAll_Reporteed.AddRange(Reject);
                var result = await DisplayAlert("", GlobalMessages.Where(o => o.Name == "REJECT_MESSAGE")
                   .Select(t => t.Message).ToList()[0], "OK", "Cancel");
                if (result)
                {
                    ViewModel.TitleValue = "Rejected";
                    CommentBox.IsVisible = true;
                    DoneView.IsVisible = false;
                }
            }
            else
            {
                ToastMessage.ShowNativeToastAsync(GlobalMessages.Where(o => o.Name == "REJECT_NO_SELECT")
                        .Select(t => t.Message).ToList()[0]);
            }
        }
        async void DoneClicked(object sender, EventArgs e)
        {
            CommentBox.IsVisible = false;
            ViewModel.MainResult = "";
            ViewModel.CheckAll_Reporteed = new List<ReporteeTimeListDetails>();
            ViewModel.ReportTimeList = new List<TimeSheetReportResult>();
            // Unselected rows are added first, then selected rows, so every row is reloaded. For
            // example, A selected and B unselected is requested as B, then A.
            List<ReporteeTimeListDetails> Reporteed0 = ViewModel.ReporteeTimesList.Where(o => o.Is_Selected == false).ToList();
            if (Reporteed0 != null)
            {
                ViewModel.CheckAll_Reporteed.AddRange(Reporteed0);
            }
            List<ReporteeTimeListDetails> Reporteed1 = ViewModel.ReporteeTimesList.Where(o => o.Is_Selected == true).ToList();
            if (Reporteed1!=null)
            {
                ViewModel.CheckAll_Reporteed.AddRange(Reporteed1);
            }
            foreach (var item in ViewModel.CheckAll_Reporteed)
            {
                ViewModel.EnvTime = await ServiceClass.GetStringData(EndPoints.Get_TimeSheetPendingApprove + item.Id
                    + "/" + item.PeriodId + "/" + item.PeriodId + "/" + LoggedInuser.UserName);
                if (ViewModel.EnvTime == null || ViewModel.EnvTime == "None" ||
                    ViewModel.EnvTime == "" || ViewModel.EnvTime == "null" || ViewModel.EnvTime == "[]")
                {
                    // An empty response clears the last parsed result, so stale data is not reused
                    // for this row.
                    ViewModel.TimeSheetReportResult = null;
                    ViewModel.TimeSheetReportResultList = null;
                }
                else
                {
                    ViewModel.TimeSheetReportResult = Json.Deserialize<List<List<TimeSheetReportResult>>>(ViewModel.EnvTime);
                    // As in ListRefresh, only the first inner list is appended, and only when it
                    // is not null.
                    ViewModel.TimeSheetReportResultList = ViewModel.TimeSheetReportResult[0];
                    if(ViewModel.TimeSheetReportResultList!=null)
                    {
                        ViewModel.ReportTimeList.AddRange(ViewModel.TimeSheetReportResultList);
                    }
                }
            }
            // Sets visibility and enabled state directly on the controls, alongside the bindings.
            Spinner.IsVisible = false;
            StSelectAll.IsEnabled = true;
            BtnApprove.IsEnabled = true;
            BtnReject.IsEnabled = true;
            this.Title = "TIMESHEET APPROVAL";
            if (ViewModel.ReporteeTimesList != null)
            {
                ViewModel.CheckChkbox(ViewModel.ReporteeTimesList);
            }
            if (ViewModel.ReportTimeList != null && ViewModel.ReportTimeList.Count > 0)
            {
                // Holidays again come from the first gathered record only.
                ViewModel.Holidayuh = ViewModel.ReportTimeList[0].UhHolidays;
            }
            CheckBatchDetails(ViewModel.ReporteeTimesList);
            if (ViewModel.ReportTimeList != null)
            {
                // ReportCount is the number of records gathered above. The selection is then
                // cleared for the next action.
                ViewModel.ReportCount = ViewModel.ReportTimeList.Count;
                ViewModel.CheckAll_Reporteed = new List<ReporteeTimeListDetails>();
            }
            else
            {
                ViewModel.ReportCount = 0;
                ViewModel.MainResult = "No Data Available";
            }
        }
        void Comments_Tapped(object sender, EventArgs e)
        {
            // Submission is delegated to the ViewModel, leaving CheckAll_Reporteed and TitleValue
            // as ApproveClicked or RejectClicked set them.
            ViewModel.SetCommenRequest();
        }
        void CommentsClosed_Tapped(object sender, EventArgs e)
        {
            CommentBox.IsVisible = false;
            // Discards the pending selection list, while each row's Is_Selected flag stays as it
            // was.
            ViewModel.CheckAll_Reporteed = new List<ReporteeTimeListDetails>();
        }
    }
}
