/*
 * Edits the start and end dates of a SearchArticlesQuery with two date pickers and shows each
 * chosen date and weekday in labels. On Apply, it writes the dates back into the same query
 * object, raises Applied and navigates back. CreateAdvancedPage sets the query before Load reads
 * it, so the bare constructor alone leaves the page unusable. The _busy flag mutes the pickers'
 * DateSelected handlers while Load assigns dates, and those handlers keep the start no later than
 * the end.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.NewsAtNoon;
using JalveTo.Services;

namespace JalveTo.Views.NewsAtNoon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchArticlesAdvancedPage : ContentPage
    {
        public SearchArticlesAdvancedPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load dereferences _searchQuery, so it must be assigned in the initializer before Load
        /// runs; otherwise Load throws NullReferenceException.
        /// </summary>
        public static SearchArticlesAdvancedPage CreateAdvancedPage(SearchArticlesQuery searchQuery)
        {   
            var page = new SearchArticlesAdvancedPage
            {
                _searchQuery = searchQuery
            };
            page.Load();
            return page;
        }
        
        public void Load()
        {
            if (_busy)
            {
                return;
            }
            try
            {
                // Assigning Date raises DateSelected, and the handlers would otherwise compare
                // against a not-yet-updated picker. If the end picker still holds a date earlier
                // than the incoming start, the start would be clamped back to it.
                _busy = true;
                startDatePicker.Date = _searchQuery.StartDateTime;
                endDatePicker.Date = _searchQuery.EndDateTime;

                // Both pickers allow one extra day beyond the query's MinDateTime and MaxDateTime
                // on each side.
                startDatePicker.MinimumDate = _searchQuery.MinDateTime.Subtract(TimeSpan.FromDays(1));
                startDatePicker.MaximumDate = _searchQuery.MaxDateTime.Add(TimeSpan.FromDays(1));
                endDatePicker.MinimumDate = _searchQuery.MinDateTime.Subtract(TimeSpan.FromDays(1));
                endDatePicker.MaximumDate = _searchQuery.MaxDateTime.Add(TimeSpan.FromDays(1));

                UpdateDayLabel();
            }
            finally
            {
                _busy = false;
            }
        }

        private void StartDatePicker_OnTapped(object sender, EventArgs e)
        {
            startDatePicker?.Focus();
        }
        
        private void EndDatePicker_OnTapped(object sender, EventArgs e)
        {
            endDatePicker?.Focus();
        }
        
        private void StartDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (_busy) return;
            // Reassigning Date raises DateSelected again with equal dates, which then takes the
            // else branch and refreshes the labels; the toast task is not awaited.
            if (startDatePicker.Date > endDatePicker.Date)
            {
                startDatePicker.Date = endDatePicker.Date;
                DependencyService.Get<IToastService>().ShowToastAsync("Start Date can not be greater than End Date", false);
            }
            else
            {
                UpdateDayLabel();           
            }
        }

        private void EndDatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            if (_busy) return;
            if (startDatePicker.Date > endDatePicker.Date)
            {
                endDatePicker.Date = startDatePicker.Date;
                DependencyService.Get<IToastService>().ShowToastAsync("End Date can not be older than Start Date", false);
            }
            else
            {
                UpdateDayLabel();            
            }
        }

        private void UpdateDayLabel()
        {
            startDayLabel.Text = startDatePicker.Date.DayOfWeek.ToString();
            endDayLabel.Text   = endDatePicker.Date.DayOfWeek.ToString();
            
            // "d" is the current culture's short date pattern.
            startDateLabel.Text = startDatePicker.Date.ToString("d");
            endDateLabel.Text   = endDatePicker.Date.ToString("d");
        }
        
        private async void ApplyButton_OnClicked(object sender, EventArgs e)
        {
            // A separate flag from _busy ignores repeated Apply taps while navigation is awaited.
            if (_isBusy) return;
            try
            {
                _isBusy = true;
                // The query is changed in place, so any holder of this same object sees the new
                // range.
                _searchQuery.IsCustomRange = true;
                _searchQuery.StartDateTime = startDatePicker.Date;
                _searchQuery.EndDateTime   = endDatePicker.Date;
                OnApplied(_searchQuery);
                await App.GoBack(Navigation);                
            }
            catch (Exception)
            {
                // Failures from Applied handlers or navigation are swallowed and the page stays
                // open.
                return;
            }
            finally
            {
                _isBusy = false;
            }
        }
        
        private SearchArticlesQuery _searchQuery;
        public event Action<SearchArticlesQuery> Applied;

        private bool _busy = false;
        private bool _isBusy = false;
        
        protected virtual void OnApplied(SearchArticlesQuery obj)
        {
            Applied?.Invoke(obj);
        }

        /// <summary>
        /// Leaves the query unchanged and raises no Applied event.
        /// </summary>
        private async void BackButton_OnTapped(object sender, EventArgs e)
        {
            await App.GoBack(Navigation);
        }
    }
}
