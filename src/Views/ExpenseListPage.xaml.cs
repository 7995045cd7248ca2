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

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseListPage : ContentPage
    {
        private JalveTo.Models.ExpenseProfile _profile;
        private bool _isProfileSelected;
        private JalveTo.Messages.IViewMessages _viewMessageHelper;
        private bool _isBusy;
        private Cache.IProfileCache _profileCache;
        bool isLookupValidation = false;
        bool isbuttonClicked = false;
        bool isProfileEvent = false;
        System.Threading.CancellationTokenSource cancellation;
        private ExpenseTicket P_Expense = new ExpenseTicket();

        string like = "";
        string comments = "";
        private ExpenseListPageViewModel ViewModel => BindingContext as ExpenseListPageViewModel;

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
            App.Line = 1;
            App.IsSubmitted = false;
            UpdateExpenseUI();
            // Unsubscribing first stops a handler from being registered twice if this page is
            // built again for the same subscriber.
            MessagingCenter.Unsubscribe<FileExpensePage>(this, "RatingPopUp");
            MessagingCenter.Subscribe<FileExpensePage>(this, "RatingPopUp", (sender1) =>
            {
                // FileExpensePage sends this message, but the rating card only shows after a real
                // submission has set IsSubmitted.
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
            // Removing the handler before adding it keeps exactly one subscription, even when the
            // repository outlives this page.
            _lookupsRepo.OnLookupsUpdated -= _lookupsRepo_OnLookupsUpdated;
            _lookupsRepo.OnLookupsUpdated += _lookupsRepo_OnLookupsUpdated;
            try
            {

                // The busy state is only shown when all three lookup lists are empty. Once any of
                // them is filled, the page loads without waiting.
                if (_lookupsRepo.BusinessPurposes.Count <= 0
                       && _lookupsRepo.Locations.Count <= 0
                       && _lookupsRepo.Projects.Count <= 0)
                {
                    isLookupValidation = true;
                    ViewModel.OperationInProgress = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // This one-shot timer (it returns false) clears the busy indicator after
                        // 20 seconds if the lookups never arrive. When the page has gone away in
                        // the meantime, it stops without touching the view model. It also stops
                        // while no token source exists yet, because OnAppearing creates that
                        // source.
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

        private void _lookupsRepo_OnLookupsUpdated()
        {
            if (isLookupValidation)
            {
                isLookupValidation = false;
                ViewModel.OperationInProgress = false;
            }
        }

        private void UpdateExpenseUI()
        {
            // Expenses load only for the "Employee" profile type. An empty type loads nothing.
            var type = EmpProfile.MyProfile.type;
            if (!string.IsNullOrEmpty(type))
            {
                if (type == "Employee")
                    ViewModel.GetExpenses();
            }
        }

        public void SubscribeCacheEvents()
        {

            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
            _profileCache.OnProfileCacheUpdated += ProfileCache_OnCacheUpdated;
        }

        public void UnSubscribeCacheEvents()
        {
            _profileCache.OnProfileCacheUpdated -= ProfileCache_OnCacheUpdated;
        }

        private void ProfileCache_OnCacheUpdated()
        {
            // Setting this flag stops the 30-second fallback from also showing an outage alert.
            isProfileEvent = true;
            ViewModel.OperationInProgress = false;
            if (string.IsNullOrEmpty(EmpProfile.MyProfile.type) || string.IsNullOrWhiteSpace(EmpProfile.MyProfile.type))
            {
                DisplayAlert("Sorry", "Profile service is down. Please try again later!", "OK");
            }
            UpdateExpenseUI();
            ValidateEmployeeType();
            // The handler unsubscribes itself, so it runs once for each wait started in
            // OnAppearing.
            UnSubscribeCacheEvents();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            isbuttonClicked = false;
            ViewModel.SubmittedExpensesids = DependencyService.Get<IExpenseids>().GetExpenseid();
            var type = EmpProfile.MyProfile.type;
            // A new token source is made on every appearance, so a timer cancelled earlier cannot
            // hide a later one.
            cancellation = new System.Threading.CancellationTokenSource();
            // An empty profile type means the profile has not loaded yet. The page waits for the
            // cache event instead of showing the employee menu.
            if (string.IsNullOrEmpty(type) || string.IsNullOrWhiteSpace(type))
            {
                More.IsVisible = false;
                if (ViewModel.OperationInProgress == false)
                {
                    ViewModel.OperationInProgress = true;
                }
                SubscribeCacheEvents();
                // This one-shot 30-second fallback runs only when no profile update has arrived.
                // It clears the busy indicator and reports the outage. It is skipped after the
                // page disappears, because OnDisappearing cancels the token.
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

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (cancellation != null)
            {
                cancellation.Cancel();
            }
        }

        private void ValidateEmployeeType()
        {
            var type = EmpProfile.MyProfile.type;
            if (!string.IsNullOrEmpty(type))
            {

                if (type == "Employee")
                {
                    More.IsVisible = true;
                    JalveTo.App.SheetID = "";
                    // On wide screens (over 600 units) the profile selector is held to a fixed
                    // width of 400.
                    if (Width > 600)
                    {
                        ProileNameSelectorFrame.WidthRequest = 400;
                        ProfileSelector.WidthRequest = 400;


                    }
                }
                else
                {
                    // Non-employees get the no-profile view and never see the rating card or the
                    // menu.
                    RatingPopUp.IsVisible = false;
                    More.IsVisible = false;
                    NoProfileGrid.IsVisible = true;

                }


            }


        }
        private async void BtnOK_Clicked(object sender, EventArgs e)
        {
            // Both plain icons visible means neither choice was made. Both coloured icons visible
            // means both were chosen.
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
                BtnOK.IsEnabled = false;

                EtComments.IsEnabled = false;
                comments = EtComments.Text;
                BtnOK.IsEnabled = false;


                // The card closes and resets whether or not the rating call succeeds. Only on
                // success is the offer to save a template made.
                if (await ViewModel.ExpenseRating(like, comments) == true)
                {
                    RatingPopUp.IsVisible = false;
                    BtnOK.IsEnabled = true;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The short delay lets the rating card close before the template prompt
                        // appears.
                        await Task.Delay(100);
                        HideThanksCard();
                    });



                }

                RatingPopUp.IsVisible = false;
                BtnOK.IsEnabled = true;



                // This puts the card back to its unrated state, ready for the next submission.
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

        private async void HideThanksCard()
        {
           
                // A claim started from a template is not offered to be saved again as a template.
                if (!_isProfileSelected) //as not creating any profile when saving from profile 
                {
                    if (await _viewMessageHelper.ShowAlert("Template", "Do you want to save it as a template?", "Yes", "Cancel"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The template is built from the general info of the last ticket
                            // reported through OnSubmitted.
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

        private async void Handle_CreateClicked(object sender, EventArgs e)
        {
            // This guard drops repeated taps while the fade effect and the navigation are still
            // running.
            if (_isBusy)
            {
                return;
            }
            _isBusy = true;

            await TapEffects.ShowFadeEffect(sender as View);

            // When templates exist, the user chooses one first. Otherwise a blank claim opens
            // straight away.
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
        private void Grid_Tapped(object sender, EventArgs e)
        {

            // A second tap on an icon that is already liked leaves the choice as it is, so taps
            // never switch a rating off.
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
        private void Grid_Tapped2(object sender, EventArgs e)
        {

            // This works the same way as Grid_Tapped for the dislike icon.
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

        private async void Handle_ExpenseTapped(object sender, ItemTappedEventArgs e)
        {
            bool exptype = false;
            string exptypedetail = string.Empty;
            ExpenseHistory selectedExpense = e.Item as ExpenseHistory;
            bool isNotSubmitted = true;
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
            // A pending sheet whose id is in the locally stored submitted list has already been
            // sent from this device, so it is refused and the list is reloaded so it shows the
            // server's current status.
            if (selectedExpense.SheetStatus == "Pending" && isNotSubmitted == false)
            {
                await DisplayAlert("Alert!", "This record already submitted!", "OK");
                ViewModel.GetExpenses();
            }
            else
            {



                if (!ViewModel.OperationInProgress)
                {
                    if (selectedExpense.SheetStatus == "Pending")
                    {
                        ExpenseTicket selectedExpenseTicket = await ViewModel.GetExpenseTicket(selectedExpense.SheetID);
                        if (selectedExpenseTicket == null)
                        {
                            return;
                        }
                        if (selectedExpenseTicket != null)
                        {
                            selectedExpenseTicket.TrxAmount = selectedExpense.TxnAmount;
                        }
                        foreach (var t in selectedExpenseTicket.ExpenseDetails)
                        {
                            // Each of these expense types cannot be edited on the phone. When
                            // several are present, the last one matched is the one named in the
                            // alert.
                            if (t.ExpenseType.Contains("Mileage") || t.ExpenseType.Contains("Business Meals with Customers") || t.ExpenseType.Contains("Entertainment") || t.ExpenseType.Contains("Team Meals"))
                            {
                                exptype = true;
                                exptypedetail = t.ExpenseType;
                            }
                        }
                        // The sheet opens for editing only when no unsupported type was found.
                        if (exptype == false && string.IsNullOrEmpty(exptypedetail))
                        {
                            JalveTo.App.SheetID = selectedExpense.SheetID;
                            // The next edit of this sheet starts at the lowest existing line
                            // number, and new lines are numbered one past the highest. For lines
                            // 3, 4 and 7, LineMin is 3 and Line is 8. Min and Max throw on an
                            // empty detail list, so a pending ticket is expected to carry at least
                            // one line.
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
                        var detailsPage = new ExpenseHistoryDetailsPage(selectedExpense);
                        Navigation.PushAsync(detailsPage);
                    }

                    expenseList.SelectedItem = null;
                }
            }
        }

        private async Task NavigateToFileExpensePage(ExpenseTicket expense, bool isReadOnly)
        {
            var expensePage = new FileExpensePage(expense, isReadOnly);
            // The submitted ticket is captured here so HideThanksCard can offer to save it as a
            // template.
            expensePage.OnSubmitted += FileExpensePage_OnSubmitted;
            await Navigation.PushAsync(expensePage);
        }

        private async void FileExpensePage_OnSubmitted(ExpenseTicket expense)
        {
            P_Expense = expense;
        }



        private void OnProfileSelected(ExpenseProfile profile)
        {
            if(profile == null)
            {
                // A null profile means the user chose a blank claim.
                NavigateToFileExpensePage(null, false);
                _isProfileSelected = false;
            }
            else
            {
                var expense = new ExpenseTicket();
                expense.GeneralInfo = profile.GeneralExpenseInfo;
                NavigateToFileExpensePage(expense, false);
                // This flag records that the claim came from a template, and HideThanksCard uses
                // it to skip the save prompt.
                _isProfileSelected = true;
            }
            ProfileSelectionView.IsVisible = false;
        }

        private void OnProfileSelectionCancelled()
        {
            ProfileSelectionView.IsVisible = false;
        }

        private void OnProfileNameSelected(object sender, EventArgs e)
        {
            // An empty name leaves the dialog open, so nothing is saved.
            if (!string.IsNullOrEmpty(_nameEntry.Text))
            {
                ProfleNameSelector.FadeTo(0, 200);
                ProfleNameSelector.IsVisible = false;

                // The profile is null when the template offer was declined.
                if (_profile != null)
                {
                    _profile.Name = _nameEntry.Text;
                    ProfileSelector.SaveProfile(_profile);
                    _nameEntry.Text = "";
                }

            }
        }

        private void OnFilterIcon_Tapped(object sender, EventArgs args)
        {
            // This blocks a second filter page until OnAppearing resets the flag after returning.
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
            // The refresh is skipped while a reload triggered earlier is still running.
            if (!ViewModel.IsButtonClicked) //as when reload record was being change multiple times so onyl let the update to call, when is not already call.
            {
                ViewModel.GetExpenses();
            }
        }
        private void FilterExpensePage_OnFilterSelected(List<string> filters)
        {
            ViewModel.Filters = filters;
        }
    }
}
