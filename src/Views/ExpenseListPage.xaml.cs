/*
 * Shows the signed-in user's expense sheets as a grouped list and routes taps to editing,
 * read-only details, creating a new sheet, filtering and refreshing, with an
 * ExpenseListPageViewModel as binding context. The constructor builds the UI in code, subscribes
 * to "RatingPopUp" and "UpdateExpenseRecords" messages from FileExpensePage, and shows the busy
 * indicator while all lookup lists are empty. OnAppearing waits for the profile cache when
 * EmpProfile.MyProfile.type is blank, otherwise it validates the type; only the type "Employee"
 * loads expenses and shows the create button. After a submission, the rating popup leads to an
 * optional "save as template" prompt and a name dialog that saves an ExpenseProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using JalveTo.Models;
using JalveTo.Models.APIRequestResponse.Response;
using JalveTo.Repository;
using JalveTo.Resources;
using JalveTo.Services;
using JalveTo.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SecureStorage;
using JalveTo;
using JalveTo.Helper;
using JalveTo.Helper.Controls;
using JalveTo.Views.Controls;
using JalveTo.Views.ViewUtilities;
using JalveTo.Views.ViewUtilities.Converter;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseListPage : ContentPage
    {
        /// <summary>
        /// Template being named: built in HideThanksCard from P_Expense.GeneralInfo, saved in
        /// OnProfileNameSelected, and set to null when the user declines the prompt.
        /// </summary>
        private JalveTo.Models.ExpenseProfile _profile;
        /// <summary>
        /// True when the current expense was started from a saved profile; HideThanksCard then
        /// skips the template prompt.
        /// </summary>
        private bool _isProfileSelected;
        private JalveTo.Messages.IViewMessages _viewMessageHelper;
        /// <summary>
        /// Stops Handle_CreateClicked from running again while its tap effect and navigation are
        /// still awaited.
        /// </summary>
        private bool _isBusy;
        private Cache.IProfileCache _profileCache;
        /// <summary>
        /// True while the constructor waits for lookups; either the lookups event or the 20-second
        /// timer clears it, and only the first of them turns the busy indicator off.
        /// </summary>
        bool isLookupValidation = false;
        /// <summary>
        /// Lets only one filter page open per visit; OnAppearing resets it when the user comes
        /// back.
        /// </summary>
        bool isbuttonClicked = false;
        /// <summary>
        /// Set by the profile cache handler so the 30-second timer from OnAppearing does not show
        /// the back-end alert.
        /// </summary>
        bool isProfileEvent = false;
        /// <summary>
        /// A new source is created on each OnAppearing and cancelled on OnDisappearing, so timers
        /// started while the page was visible stop without acting once it has left.
        /// </summary>
        System.Threading.CancellationTokenSource cancellation;
        /// <summary>
        /// Ticket last reported by FileExpensePage.OnSubmitted; its GeneralInfo seeds a new
        /// template.
        /// </summary>
        private ExpenseTicket P_Expense = new ExpenseTicket();

        /// <summary>
        /// Values passed to ViewModel.ExpenseRating; like is "YES" or "NO".
        /// </summary>
        string like = "";
        string comments = "";
        /// <summary>
        /// Null until the constructor assigns BindingContext, so any code that uses ViewModel must
        /// run after that assignment.
        /// </summary>
        private ExpenseListPageViewModel ViewModel => BindingContext as ExpenseListPageViewModel;

        /// <summary>
        /// Built in code by InitializeComponent and null before it runs; the constructor therefore
        /// calls it before wiring BtnOK.Clicked.
        /// </summary>
        private CustomNavigationBar NavbarControl;
        private Grid ToolbarList;
        private ListView expenseList;
        private Grid NoProfileGrid;
        private Image More;
        private ExpenseProfileSelector ProfileSelector;
        private Grid ProfileSelectionView;
        private EntryControl _nameEntry;
        private ShadowFrame ProileNameSelectorFrame;
        private ScrollView ProfleNameSelector;
        private Image Imgliked;
        private Image Imgliked_Colored;
        private Image ImgDislike;
        private Image ImgDislike_Colored;
        private EntryControl EtComments;
        private Button BtnOK;
        private ContentView RatingPopUp;

        public ExpenseListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new ExpenseListPageViewModel();
            LookupsRepo _lookupsRepo = JalveTo.Repository.LookupsRepo.GetLookupRepo();
            _profileCache = DependencyService.Get<JalveTo.Cache.IProfileCache>();
            Title = Constants.ExpensePageTitle;
            _viewMessageHelper = new JalveTo.Messages.ViewMessages();
            BtnOK.Clicked += BtnOK_Clicked;
            // Resets shared App state: Line starts numbering a new expense at 1, and IsSubmitted
            // gates the rating popup until a submission sets it again.
            App.Line = 1;
            App.IsSubmitted = false;
            UpdateExpenseUI();
            // Unsubscribing before subscribing keeps at most one handler per message for this page
            // instance.
            MessagingCenter.Unsubscribe<FileExpensePage>(this, "RatingPopUp");
            MessagingCenter.Subscribe<FileExpensePage>(this, "RatingPopUp", (sender1) =>
            {
                // The message alone does not show the popup; App.IsSubmitted must already be true.
                if (App.IsSubmitted == true)
                {
                    RatingPopUp.IsVisible = true;
                }
            });
            MessagingCenter.Unsubscribe<FileExpensePage>(this, "UpdateExpenseRecords");
            MessagingCenter.Subscribe<FileExpensePage>(this, "UpdateExpenseRecords", (sender1) =>
            {
                UpdateExpenseUI();
            });
            _lookupsRepo.OnLookupsUpdated -= _lookupsRepo_OnLookupsUpdated;
            _lookupsRepo.OnLookupsUpdated += _lookupsRepo_OnLookupsUpdated;
            try
            {

                // The page waits only when all three lookup lists are empty; if any one has
                // entries, no busy indicator is shown.
                if (_lookupsRepo.BusinessPurposes.Count <= 0
                       && _lookupsRepo.Locations.Count <= 0
                       && _lookupsRepo.Projects.Count <= 0)
                {
                    isLookupValidation = true;
                    ViewModel.OperationInProgress = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Fallback for lookups that never arrive: after 20 seconds the indicator
                        // is turned off. It acts only if OnAppearing has created cancellation and
                        // the page has not left since then.
                        Device.StartTimer(TimeSpan.FromSeconds(20), () =>
                        {
                            if (cancellation != null)
                            {
                                if (cancellation.IsCancellationRequested == true)
                                {
                                    return false;
                                }
                                else
                                {
                                    if (isLookupValidation)
                                    {
                                        isLookupValidation = false;
                                        ViewModel.OperationInProgress = false;
                                    }
                                }
                            }

                            // Returning false in every branch makes the timer fire once.
                            return false;
                        });
                    });
                }
            }
            catch (Exception exe)
            {
                Models.Config.WriteLogInfo("Get Expense List", exe.Message, "", "", "ExpenseListPage", "");
                Console.WriteLine(exe.Message);
            }
        }

        /// <summary>
        /// Raised by LookupsRepo; it clears the busy state only if the constructor is still
        /// waiting, so a later update has no effect.
        /// </summary>
        private void _lookupsRepo_OnLookupsUpdated()
        {
            if (isLookupValidation)
            {
                isLookupValidation = false;
                ViewModel.OperationInProgress = false;
            }
        }

        /// <summary>
        /// Loads expenses only when the type is exactly "Employee" (case-sensitive); a blank or any
        /// other type does nothing. It is called from the constructor, the refresh message and the
        /// profile cache handler.
        /// </summary>
        private void UpdateExpenseUI()
        {
            var type = EmpProfile.MyProfile.type;
            if (!string.IsNullOrEmpty(type))
            {
                if (type == "Employee")
                    ViewModel.GetExpenses();
            }
        }

        /// <summary>
        /// Remove-then-add keeps a single handler even when OnAppearing calls this on every visit.
        /// </summary>
        public void SubscribeCacheEvents()
        {

            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
            _profileCache.OnProfileCacheUpdated += ProfileCache_OnCacheUpdated;
        }

        public void UnSubscribeCacheEvents()
        {
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
        }

        /// <summary>
        /// Runs once per subscription because it unsubscribes itself. isProfileEvent is set first
        /// so the pending 30-second timer stays quiet. DisplayAlert is not awaited, so the
        /// following lines run at once; with a blank type they change nothing.
        /// </summary>
        private void ProfileCache_OnCacheUpdated()
        {
            isProfileEvent = true;
            ViewModel.OperationInProgress = false;
            if (string.IsNullOrEmpty(EmpProfile.MyProfile.type) || string.IsNullOrWhiteSpace(EmpProfile.MyProfile.type))
            {
                DisplayAlert("Sorry", "Profile service is down. Please try again later!", "OK");
            }
            UpdateExpenseUI();
            ValidateEmployeeType();
            UnSubscribeCacheEvents();
        }

        /// <summary>
        /// The type comes from EmpProfile.MyProfile, which may still be blank if the profile cache
        /// has not loaded yet.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            isbuttonClicked = false;
            // Reloaded on every visit; Handle_ExpenseTapped compares these IDs with each tapped
            // sheet.
            ViewModel.SubmittedExpensesids = DependencyService.Get<IExpenseids>().GetExpenseid();
            var type = EmpProfile.MyProfile.type;
            cancellation = new System.Threading.CancellationTokenSource();
            if (string.IsNullOrEmpty(type) || string.IsNullOrWhiteSpace(type))
            {
                // The create button stays hidden until the profile type is known.
                More.IsVisible = false;
                if (ViewModel.OperationInProgress == false)
                {
                    ViewModel.OperationInProgress = true;
                }
                isProfileEvent = false;
                SubscribeCacheEvents();
                // If no profile update arrives within 30 seconds and the page is still shown, the
                // spinner stops and an alert is shown.
                Device.StartTimer(TimeSpan.FromSeconds(30), () =>
                {
                    if (!isProfileEvent && cancellation != null)
                    {
                        if (cancellation.IsCancellationRequested == true)
                        {
                            return false;
                        }
                        else
                        {
                            ViewModel.OperationInProgress = false;
                            DisplayAlert("Sorry", "Back-end service is not available. Please try again later!", "OK");
                        }
                    }

                    return false;
                });
            }
            else
            {
                ValidateEmployeeType();
            }
        }

        /// <summary>
        /// Cancelling here makes any timer still pending from this visit return without touching
        /// the UI.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (cancellation != null)
            {
                cancellation.Cancel();
            }
        }

        /// <summary>
        /// For "Employee" it shows the create button and clears the App.SheetID that
        /// Handle_ExpenseTapped sets when opening a pending sheet. Any other non-blank type hides
        /// the rating popup and the create button and shows the message that mobile creation is not
        /// allowed.
        /// </summary>
        private void ValidateEmployeeType()
        {
            var type = EmpProfile.MyProfile.type;
            if (!string.IsNullOrEmpty(type))
            {

                if (type == "Employee")
                {
                    More.IsVisible = true;
                    JalveTo.App.SheetID = "";
                    // Width is -1 until the page has been laid out, so the 400-wide dialogs apply
                    // only once a real width above 600 is known.
                    if (Width > 600)
                    {
                        ProileNameSelectorFrame.WidthRequest = 400;
                        ProfileSelector.WidthRequest = 400;


                    }
                }
                else
                {
                    RatingPopUp.IsVisible = false;
                    More.IsVisible = false;
                    NoProfileGrid.IsVisible = true;

                }


            }


        }
        /// <summary>
        /// The four images encode the choice. For example, after tapping like, Imgliked is hidden
        /// and Imgliked_Colored and ImgDislike are visible, so neither alert matches and the rating
        /// is sent. Both plain images visible means no choice was made.
        /// </summary>
        private async void BtnOK_Clicked(object sender, EventArgs e)
        {
            if (Imgliked.IsVisible && ImgDislike.IsVisible)
            {
                await DisplayAlert("Alert!", "Please give rating", "OK");
            }
            else if (Imgliked_Colored.IsVisible && ImgDislike_Colored.IsVisible)
            {
                await DisplayAlert("Alert!", "Please choose only one", "OK");
            }
            else
            {
                if (ViewModel.IsLiked == true)
                {
                    like = "YES";
                }
                else
                {
                    like = "NO";
                }
                // Controls stay disabled while the rating request is awaited, so it cannot be sent
                // twice.
                BtnOK.IsEnabled = false;

                EtComments.IsEnabled = false;
                comments = EtComments.Text;
                BtnOK.IsEnabled = false;


                // Only a successful rating leads to the template prompt. The popup is hidden and
                // the form is reset either way.
                if (await ViewModel.ExpenseRating(like, comments) == true)
                {
                    RatingPopUp.IsVisible = false;
                    BtnOK.IsEnabled = true;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The prompt starts 100 ms after the popup is hidden.
                        await Task.Delay(100);
                        HideThanksCard();
                    });



                }

                RatingPopUp.IsVisible = false;
                BtnOK.IsEnabled = true;



                // Returns the popup to its unrated state. Clearing App.IsSubmitted stops later
                // "RatingPopUp" messages from reopening it until the next submission.
                EtComments.Text = string.Empty;
                Imgliked.IsVisible = true;
                ImgDislike.IsVisible = true;
                Imgliked_Colored.IsVisible = false;
                ImgDislike_Colored.IsVisible = false;

                App.IsSubmitted = false;
                BtnOK.IsEnabled = true;

                EtComments.IsEnabled = true;


            }
        }

        /// <summary>
        /// Offers to save the submitted ticket's general info as a template. It is skipped when the
        /// expense came from a profile. Saying yes fades in the name dialog, and
        /// OnProfileNameSelected finishes the save.
        /// </summary>
        private async void HideThanksCard()
        {
           
                if (!_isProfileSelected) //as not creating any profile when saving from profile 
                {
                    if (await _viewMessageHelper.ShowAlert("Template", "Do you want to save it as a template?", "Yes", "Cancel"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _profile = new ExpenseProfile
                            {
                                GeneralExpenseInfo = P_Expense.GeneralInfo
                            };
                            ProfleNameSelector.IsVisible = true;
                            ProfleNameSelector.FadeTo(1, 300);
                        });

                    }
                    else
                    {
                        _profile = null;

                    }
                }

            
        }

        /// <summary>
        /// If ProfileSelector.ShouldShow is true, the profile picker overlay opens. Otherwise a
        /// blank FileExpensePage opens and _isProfileSelected is cleared, so the template prompt
        /// will follow a submission.
        /// </summary>
        private async void Handle_CreateClicked(object sender, EventArgs e)
        {
            if (_isBusy)
            {
                return;
            }
            _isBusy = true;

            await ViewEffects.ShowTapEffect(sender as View);

            if (ProfileSelector.ShouldShow)
            {
                ProfileSelectionView.IsVisible = true;
                ProfileSelector.Initialize();
            }
            else
            {
                await NavigateToFileExpensePage(null, false);
                ProfileSelectionView.IsVisible = false;
                _isProfileSelected = false;
            }

            _isBusy = false;
        }
        /// <summary>
        /// Like tap: selects like and deselects dislike. Tapping an already selected like keeps it
        /// selected, so a choice can only be switched, not removed.
        /// </summary>
        private void Grid_Tapped(object sender, EventArgs e)
        {

            if (Imgliked.IsVisible == true)
            {
                Imgliked_Colored.IsVisible = true;
                Imgliked.IsVisible = false;

                ImgDislike_Colored.IsVisible = false;
                ImgDislike.IsVisible = true;
                ViewModel.IsLiked = true;

            }
            else if (Imgliked_Colored.IsVisible == true)
            {
                Imgliked_Colored.IsVisible = true;
                Imgliked.IsVisible = false;

                ImgDislike_Colored.IsVisible = false;
                ImgDislike.IsVisible = true;

            }


        }
        /// <summary>
        /// Mirror of Grid_Tapped for dislike; it sets IsLiked to false when switching to dislike.
        /// </summary>
        private void Grid_Tapped2(object sender, EventArgs e)
        {

            if (ImgDislike.IsVisible == true)
            {
                ImgDislike_Colored.IsVisible = true;
                ImgDislike.IsVisible = false;

                Imgliked_Colored.IsVisible = false;
                Imgliked.IsVisible = true;
                ViewModel.IsLiked = false;

            }
            else if (ImgDislike_Colored.IsVisible == true)
            {
                ImgDislike_Colored.IsVisible = true;
                ImgDislike.IsVisible = false;

                Imgliked_Colored.IsVisible = false;
                Imgliked.IsVisible = true;

            }


        }

        /// <summary>
        /// Pending sheets open for editing and other statuses open the details page. A sheet that
        /// is pending and already listed in SubmittedExpensesids is refused and the list is
        /// reloaded.
        /// </summary>
        private async void Handle_ExpenseTapped(object sender, ItemTappedEventArgs e)
        {
            bool exptype = false;
            string exptypedetail = string.Empty;
            ExpenseHistory selectedExpense = e.Item as ExpenseHistory;
            bool isNotSubmitted = true;
            // Any matching ID marks the sheet as already submitted; the loop keeps scanning after
            // a match.
            if (ViewModel.SubmittedExpensesids.Count > 0)
            {

                foreach (var t in ViewModel.SubmittedExpensesids)
                {
                    if (t.ExpenseId == selectedExpense.SheetID)
                    {
                        isNotSubmitted = false;
                    }
                }

            }
            if (selectedExpense.SheetStatus == "Pending" && isNotSubmitted == false)
            {
                await DisplayAlert("Alert!", "This record already submitted!", "OK");
                ViewModel.GetExpenses();
            }
            else
            {



                // Taps are ignored while the view model reports an operation in progress.
                if (!ViewModel.OperationInProgress)
                {
                    if (selectedExpense.SheetStatus == "Pending")
                    {
                        // Loads the full ticket; a null result returns without navigating.
                        ExpenseTicket selectedExpenseTicket = await ViewModel.GetExpenseTicket(selectedExpense.SheetID);
                        if (selectedExpenseTicket == null)
                        {
                            return;
                        }
                        if (selectedExpenseTicket != null)
                        {
                            // The list row's TxnAmount is copied into the ticket's TrxAmount
                            // before editing.
                            selectedExpenseTicket.TrxAmount = selectedExpense.TxnAmount;
                        }
                        // A substring match on any detail line blocks editing on mobile, and
                        // exptypedetail keeps the last match for the message. For example, lines
                        // "Airfare" and "Team Meals" give the alert naming "Team Meals".
                        foreach (var t in selectedExpenseTicket.ExpenseDetails)
                        {
                            if (t.ExpenseType.Contains("Mileage") || t.ExpenseType.Contains("Business Meals with Customers") || t.ExpenseType.Contains("Entertainment") || t.ExpenseType.Contains("Team Meals"))
                            {
                                exptype = true;
                                exptypedetail = t.ExpenseType;
                            }
                        }
                        if (exptype == false && string.IsNullOrEmpty(exptypedetail))
                        {
                            JalveTo.App.SheetID = selectedExpense.SheetID;
                            // Requires at least one detail line, because Min and Max throw on an
                            // empty sequence. For line numbers 1, 2 and 5, LineMin is 1 and Line
                            // is 6, so new lines continue after the highest one.
                            JalveTo.App.LineMin = selectedExpenseTicket.ExpenseDetails.Min(x => x.Explinenumber);
                            JalveTo.App.Line = selectedExpenseTicket.ExpenseDetails.Max(x => x.Explinenumber) + 1;
                            await NavigateToFileExpensePage(selectedExpenseTicket, false);
                        }
                        else
                        {
                            await DisplayAlert("Alert!", "The expense type  " + exptypedetail + "  is not supported in mobile version. Please try in web.", "OK");
                        }
                    }
                    else
                    {
                        // Push is not awaited, so the selection below is cleared at once.
                        var detailsPage = new ExpenseHistoryDetailsPage(selectedExpense);
                        Navigation.PushAsync(detailsPage);
                    }

                    // Clears the row highlight so the list shows no selection after the tap.
                    expenseList.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// A null ticket opens an empty form. Subscribing to OnSubmitted lets P_Expense receive the
        /// submitted ticket for the template prompt.
        /// </summary>
        private async Task NavigateToFileExpensePage(ExpenseTicket expense, bool isReadOnly)
        {
            var expensePage = new FileExpensePage(expense, isReadOnly);
            expensePage.OnSubmitted += FileExpensePage_OnSubmitted;
            await Navigation.PushAsync(expensePage);
        }

        private async void FileExpensePage_OnSubmitted(ExpenseTicket expense)
        {
            P_Expense = expense;
        }



        /// <summary>
        /// A null profile means a blank expense. Otherwise a new ticket takes the profile's
        /// GeneralExpenseInfo and _isProfileSelected is set so no template prompt follows.
        /// Navigation is not awaited, so the overlay hides immediately.
        /// </summary>
        private void OnProfileSelected(ExpenseProfile profile)
        {
            if(profile == null)
            {
                NavigateToFileExpensePage(null, false);
                _isProfileSelected = false;
            }
            else
            {
                var expense = new ExpenseTicket();
                expense.GeneralInfo = profile.GeneralExpenseInfo;
                NavigateToFileExpensePage(expense, false);
                _isProfileSelected = true;
            }
            ProfileSelectionView.IsVisible = false;
        }

        private void OnProfileSelectionCancelled()
        {
            ProfileSelectionView.IsVisible = false;
        }

        /// <summary>
        /// An empty name keeps the dialog open. A non-empty name closes it, and the template is
        /// saved only if HideThanksCard created _profile.
        /// </summary>
        private void OnProfileNameSelected(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_nameEntry.Text))
            {
                ProfleNameSelector.FadeTo(0, 200);
                ProfleNameSelector.IsVisible = false;

                if (_profile != null)
                {
                    _profile.Name = _nameEntry.Text;
                    ProfileSelector.SaveProfile(_profile);
                    _nameEntry.Text = "";
                }

            }
        }

        /// <summary>
        /// Filters chosen on the new page come back through FilterExpensePage_OnFilterSelected.
        /// </summary>
        private void OnFilterIcon_Tapped(object sender, EventArgs args)
        {
            if (!isbuttonClicked)
            {
                isbuttonClicked = true;
                var filterPage = new FilterExpensePage(ViewModel.Filters);
                filterPage.OnFilterSelected += FilterExpensePage_OnFilterSelected;
                Navigation.PushAsync(filterPage);
            }
        }
        private void OnRefreshClicked(object sender, EventArgs args)
        {
            if (!ViewModel.IsButtonClicked) //as when reload record was being change multiple times so onyl let the update to call, when is not already call.
            {
                ViewModel.GetExpenses();
            }
        }
        /// <summary>
        /// Replaces the list held by the view model with the filters chosen on FilterExpensePage.
        /// </summary>
        private void FilterExpensePage_OnFilterSelected(List<string> filters)
        {
            ViewModel.Filters = filters;
        }

        /// <summary>
        /// Builds the whole visual tree in code. The root AbsoluteLayout holds the main layout and
        /// the full-size rating popup on top of it. Inside mainGrid, later children cover earlier
        /// ones: content, then the profile picker, then the template name dialog. Bindings read
        /// SubmittedExpenses, PageStatusMessage, IsHistoryAvailable, OperationInProgress and
        /// Comments from the view model, and the list is grouped with header and cell templates
        /// built below.
        /// </summary>
        private void InitializeComponent()
        {
            var listItemFontLabelStyle = new Xamarin.Forms.Style(typeof(Label));
            listItemFontLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Fonts.FontSize_Options });
            listItemFontLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Fonts.DefaultFontFamily });
            Resources = new ResourceDictionary
            {
                { "ListItemFontLabelStyle", listItemFontLabelStyle },
                { "currencyConv", new DoubleToCurrencyConverter() }
            };

            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            // Navigation bar and toolbar
            NavbarControl = new CustomNavigationBar();
            Grid.SetRow(NavbarControl, 0);
            NavbarControl.SetValue(CustomNavigationBar.TitleProperty, "Expenses");

            var refreshButton = new ImageButton
            {
                Margin = new Thickness(10, 10, 10, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            refreshButton.SetDynamicResource(ImageButton.SourceProperty, "refreshIcon");
            refreshButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            refreshButton.Clicked += OnRefreshClicked;
            Grid.SetColumn(refreshButton, 0);

            var filterTapArea = new BoxView
            {
                Color = Color.Transparent,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(filterTapArea, 1);
            var filterTapAreaTap = new TapGestureRecognizer();
            filterTapAreaTap.Tapped += OnFilterIcon_Tapped;
            filterTapArea.GestureRecognizers.Add(filterTapAreaTap);

            var filterButton = new ImageButton
            {
                Margin = new Thickness(10, 10, 20, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            filterButton.SetDynamicResource(ImageButton.SourceProperty, "filterIcon");
            filterButton.SetDynamicResource(VisualElement.StyleProperty, "ImageButtonStyle");
            filterButton.Clicked += OnFilterIcon_Tapped;
            Grid.SetColumn(filterButton, 1);

            ToolbarList = new Grid
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = 50 }
                }
            };
            Grid.SetRow(ToolbarList, 0);
            ToolbarList.Children.Add(refreshButton);
            ToolbarList.Children.Add(filterTapArea);
            ToolbarList.Children.Add(filterButton);

            // Expense list
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, "PageStatusMessage");
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");

            var statusGrid = new Grid { Padding = new Thickness(0, 30, 0, 10) };
            statusGrid.SetBinding(VisualElement.IsVisibleProperty, "IsHistoryAvailable");
            statusGrid.Children.Add(statusLabel);

            var footer = new StackLayout();
            footer.Children.Add(statusGrid);
            footer.Children.Add(new BoxView { HeightRequest = 0 });

            expenseList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsGroupingEnabled = true
            };
            expenseList.SetDynamicResource(VisualElement.StyleProperty, "ListViewBackgroundColor");
            expenseList.SetBinding(ListView.ItemsSourceProperty, "SubmittedExpenses");
            expenseList.ItemTapped += Handle_ExpenseTapped;
            expenseList.GroupHeaderTemplate = CreateGroupHeaderTemplate();
            expenseList.ItemTemplate = new DataTemplate(CreateExpenseCell);
            expenseList.Footer = footer;

            var listContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(listContainer, 1);
            listContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
            listContainer.Children.Add(expenseList);

            // Message shown when the profile does not allow mobile expenses
            var noProfileLabel = new Label
            {
                Text = "Your profile does not permit mobile expense creation. Please utilize the web version to proceed",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            noProfileLabel.SetDynamicResource(VisualElement.StyleProperty, "NoDataLabel");

            var noProfileLayout = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };
            AbsoluteLayout.SetLayoutFlags(noProfileLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(noProfileLayout, new Rectangle(0, 0, 1, 1));
            noProfileLayout.Children.Add(noProfileLabel);

            NoProfileGrid = new Grid { IsVisible = false };
            Grid.SetRow(NoProfileGrid, 1);
            NoProfileGrid.Children.Add(noProfileLayout);

            var pageGrid = new Grid
            {
                RowSpacing = 7,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            pageGrid.Children.Add(NavbarControl);
            pageGrid.Children.Add(ToolbarList);
            pageGrid.Children.Add(listContainer);
            pageGrid.Children.Add(NoProfileGrid);

            var busyIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");

            More = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 50,
                Margin = MarginsAndPaddings.AddIconPadding
            };
            More.SetDynamicResource(Image.SourceProperty, "moreIcon");
            var createTap = new TapGestureRecognizer();
            createTap.Tapped += Handle_CreateClicked;
            More.GestureRecognizers.Add(createTap);

            var contentGrid = new Grid();
            contentGrid.Children.Add(pageGrid);
            contentGrid.Children.Add(busyIndicator);
            contentGrid.Children.Add(More);

            // Expense profile selection
            var profileSelectionBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            profileSelectionBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            ProfileSelector = new ExpenseProfileSelector { VerticalOptions = LayoutOptions.Center };
            ProfileSelector.ProfileSelected += OnProfileSelected;
            ProfileSelector.ProfileSelectionCancelled += OnProfileSelectionCancelled;

            ProfileSelectionView = new Grid { IsVisible = false };
            ProfileSelectionView.Children.Add(profileSelectionBackground);
            ProfileSelectionView.Children.Add(ProfileSelector);

            // Template name dialog
            var nameSelectorBackground = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            nameSelectorBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            var nameTitleLabel = new Label
            {
                Text = "Name your template",
                Margin = new Thickness(0, 0, 0, 20)
            };
            nameTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");

            _nameEntry = new EntryControl
            {
                Placeholder = "Name can not be empty",
                FontSize = 14,
                HeightRequest = 35
            };
            _nameEntry.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            _nameEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            _nameEntry.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");

            var doneLabel = new Label
            {
                Text = "Done",
                Margin = MarginsAndPaddings.ActionButtonMargins,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14
            };
            doneLabel.SetDynamicResource(Label.TextColorProperty, "LabelBrandColor");
            var doneTap = new TapGestureRecognizer();
            doneTap.Tapped += OnProfileNameSelected;
            doneLabel.GestureRecognizers.Add(doneTap);

            var nameLayout = new StackLayout { Spacing = 5 };
            nameLayout.Children.Add(nameTitleLabel);
            nameLayout.Children.Add(_nameEntry);
            nameLayout.Children.Add(doneLabel);

            ProileNameSelectorFrame = new ShadowFrame
            {
                HasShadow = false,
                CornerRadius = 5f,
                IsClippedToBounds = true,
                Padding = new Thickness(30, 30, 30, 10),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(25, -20, 25, 0),
                Content = nameLayout
            };
            ProileNameSelectorFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

            var nameSelectorGrid = new Grid();
            nameSelectorGrid.Children.Add(nameSelectorBackground);
            nameSelectorGrid.Children.Add(ProileNameSelectorFrame);

            ProfleNameSelector = new ScrollView
            {
                IsVisible = false,
                Opacity = 0,
                Content = nameSelectorGrid
            };

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.SetDynamicResource(VisualElement.StyleProperty, "GridBackgroundColor_Primary");
            mainGrid.Children.Add(contentGrid);
            mainGrid.Children.Add(ProfileSelectionView);
            mainGrid.Children.Add(ProfleNameSelector);

            var mainLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(mainGrid);

            // Rating popup
            var ratingTitleLabel = new Label
            {
                Text = "Please rate your experience!",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5)
            };
            Grid.SetRow(ratingTitleLabel, 0);
            Grid.SetColumn(ratingTitleLabel, 0);
            Grid.SetColumnSpan(ratingTitleLabel, 2);
            ratingTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            ratingTitleLabel.SetDynamicResource(Label.TextColorProperty, "ThemeBrandColor");

            var likeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(likeGrid, 1);
            Grid.SetColumn(likeGrid, 0);
            var likeTap = new TapGestureRecognizer();
            likeTap.Tapped += Grid_Tapped;
            likeGrid.GestureRecognizers.Add(likeTap);

            Imgliked = new Image { IsVisible = true };
            Imgliked.SetDynamicResource(Image.SourceProperty, "likedIcon");
            likeGrid.Children.Add(Imgliked);

            Imgliked_Colored = new Image { IsVisible = false };
            Imgliked_Colored.SetDynamicResource(Image.SourceProperty, "likedColorIcon");
            likeGrid.Children.Add(Imgliked_Colored);

            var dislikeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(dislikeGrid, 1);
            Grid.SetColumn(dislikeGrid, 1);
            var dislikeTap = new TapGestureRecognizer();
            dislikeTap.Tapped += Grid_Tapped2;
            dislikeGrid.GestureRecognizers.Add(dislikeTap);

            ImgDislike = new Image { IsVisible = true };
            ImgDislike.SetDynamicResource(Image.SourceProperty, "dislikeIcon");
            dislikeGrid.Children.Add(ImgDislike);

            ImgDislike_Colored = new Image { IsVisible = false };
            ImgDislike_Colored.SetDynamicResource(Image.SourceProperty, "dislikeColorIcon");
            dislikeGrid.Children.Add(ImgDislike_Colored);

            EtComments = new EntryControl
            {
                Placeholder = "Your Comments",
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(20, 10, 20, 0)
            };
            Grid.SetRow(EtComments, 2);
            Grid.SetColumn(EtComments, 0);
            Grid.SetColumnSpan(EtComments, 2);
            EtComments.SetDynamicResource(Entry.PlaceholderColorProperty, "LabelSnowWhite");
            EtComments.SetBinding(Entry.TextProperty, "Comments");
            EtComments.SetDynamicResource(VisualElement.StyleProperty, "Entry_Normal");
            EtComments.SetDynamicResource(EntryControl.LineColorProperty, "EntryLineColor");

            BtnOK = new Button
            {
                Text = "OK",
                Margin = new Thickness(5),
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(BtnOK, 3);
            Grid.SetColumn(BtnOK, 0);
            Grid.SetColumnSpan(BtnOK, 2);
            BtnOK.SetDynamicResource(VisualElement.StyleProperty, "OKButtonStyle");

            var ratingBusyIndicator = new OverlayActivityIndicator
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(ratingBusyIndicator, 2);
            Grid.SetColumn(ratingBusyIndicator, 0);
            Grid.SetColumnSpan(ratingBusyIndicator, 2);
            ratingBusyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ThemeBrandColor");
            ratingBusyIndicator.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            ratingBusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");

            var ratingGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                }
            };
            ratingGrid.Children.Add(ratingTitleLabel);
            ratingGrid.Children.Add(likeGrid);
            ratingGrid.Children.Add(dislikeGrid);
            ratingGrid.Children.Add(EtComments);
            ratingGrid.Children.Add(BtnOK);
            ratingGrid.Children.Add(ratingBusyIndicator);

            var ratingLayout = new CurvedLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            ratingLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
            ratingLayout.SetValue(CurvedLayout.CurvedCornerRadiusProperty, 5d);
            ratingLayout.Children.Add(ratingGrid);

            RatingPopUp = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(10, 20, 10, 0),
                Content = ratingLayout
            };
            AbsoluteLayout.SetLayoutBounds(RatingPopUp, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(RatingPopUp, AbsoluteLayoutFlags.All);
            RatingPopUp.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor_Black");

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(RatingPopUp);

            Content = rootLayout;
        }

        /// <summary>
        /// Only calls HideThanksCard. Its catch sees only exceptions raised before HideThanksCard
        /// first awaits; later ones surface from that async void method itself.
        /// </summary>
        private async void HideThanksCardAndDeleteExpenseReport()
        {
            try
            {
                HideThanksCard();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Each group header shows the group's Name property in a horizontal row.
        /// </summary>
        private static DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "HeadingLabel_Grouping");
                nameLabel.Margin = new Thickness(10, 0, 0, 0);
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
                nameLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                headerLayout.Children.Add(nameLabel);

                return new ViewCell
                {
                    View = headerLayout
                };
            });
        }

        /// <summary>
        /// Each card uses three rows and columns sized 0.5, 60 and 39.5 stars, so the left color
        /// strip takes 0.5% of the width. Sheet ID and amount share row 0, left- and right-aligned.
        /// Status and submission date share row 1, and the sheet name fills row 2.
        /// </summary>
        private static ViewCell CreateExpenseCell()
        {
            var frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 5, 10, 5),
                CornerRadius = 5,
                IsClippedToBounds = true
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageSecondaryColor");

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(39.5, GridUnitType.Star) }
                }
            };

            var lineBox = new BoxView();
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            Grid.SetColumn(lineBox, 0);
            Grid.SetRow(lineBox, 0);
            Grid.SetRowSpan(lineBox, 3);
            grid.Children.Add(lineBox);

            var highlightBox = new BoxView();
            highlightBox.SetDynamicResource(BoxView.ColorProperty, "PageHighlited");
            Grid.SetColumn(highlightBox, 2);
            Grid.SetRow(highlightBox, 0);
            Grid.SetRowSpan(highlightBox, 3);
            grid.Children.Add(highlightBox);

            var sheetIdLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 10, 0, 0)
            };
            Grid.SetRow(sheetIdLabel, 0);
            Grid.SetColumn(sheetIdLabel, 1);
            Grid.SetColumnSpan(sheetIdLabel, 2);
            sheetIdLabel.SetBinding(Label.TextProperty, "SheetID");
            sheetIdLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(sheetIdLabel);

            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetRow(statusLabel, 1);
            Grid.SetColumn(statusLabel, 1);
            statusLabel.SetBinding(Label.TextProperty, "SheetStatus");
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(statusLabel);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0, 10, 10)
            };
            Grid.SetRow(nameLabel, 2);
            Grid.SetColumn(nameLabel, 1);
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, "SheetName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(nameLabel);

            var submissionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(submissionLabel, 1);
            Grid.SetColumn(submissionLabel, 2);
            submissionLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            submissionLabel.SetBinding(Label.TextProperty, "SubmissionDt");
            grid.Children.Add(submissionLabel);

            var amountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 10, 10, 0)
            };
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 1);
            Grid.SetColumnSpan(amountLabel, 2);
            amountLabel.SetBinding(Label.TextProperty, "Amount");
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_Normal");
            grid.Children.Add(amountLabel);

            frame.Content = grid;

            return new ViewCell { View = frame };
        }
    }
}
