/*
 * Shows one day's swipe record through a SwipeDetailReportVM binding context. Each constructor
 * loads the XAML, blanks the back-button title and creates a fresh view model. The two that take a
 * record then store it on the view model and run CommonUpdate to set time-zone labels and hide
 * empty absconding fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;
using JalveTo.Resources;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeDailyDetailPage : ContentPage
    {        
        public SwipeDailyDetailPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SwipeDetailReportVM();
        }

        public SwipeDailyDetailPage(SwipeDataRecord recDaily)
        {
            InitializeComponent();            
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SwipeDetailReportVM();            
            // Must follow the BindingContext assignment, because ViewModel reads the view model
            // back from it.
            ViewModel.SwipeOneEntry = recDaily;
            CommonUpdate(recDaily);
        }

        public SwipeDailyDetailPage(SwipeDataRecord recDaily,string empID, string empName)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Passes the employee ID and name into the view model instead of using its
            // parameterless constructor.
            BindingContext = new SwipeDetailReportVM(empID, empName);
            ViewModel.SwipeOneEntry = recDaily;
            CommonUpdate(recDaily);
        }

        /// <summary>
        /// A null record leaves the view model untouched.
        /// </summary>
        private void CommonUpdate(SwipeDataRecord recDaily)
        {
            if (recDaily != null)
            {
                ViewModel.FirstSwipeIn = "First Swipe IN (" + recDaily.timeZone + " )";
                ViewModel.LastSwipeOut = "Last Swipe Out (" + recDaily.timeZone + " )";
                // An empty string or "0" counts as no value. Each flag here is only ever set to
                // false, never back to true.
                if (string.IsNullOrEmpty(recDaily.abscondingStartDate) || recDaily.abscondingStartDate == "0")
                {
                    ViewModel.AbsStartDateVisible = false;
                }

                if (string.IsNullOrEmpty(recDaily.abscondingWorkingDaysCount) || recDaily.abscondingWorkingDaysCount == "0")
                {
                    ViewModel.AbsWorkingDaysVisible = false;
                }

                if (string.IsNullOrEmpty(recDaily.abscondingCalendarDaysCount) || recDaily.abscondingCalendarDaysCount == "0")
                {
                    ViewModel.AbsCalendarDaysVisible = false;
                }
            }
        }

        /// <summary>
        /// Null if the binding context is not a SwipeDetailReportVM.
        /// </summary>
        public SwipeDetailReportVM ViewModel { get { return BindingContext as SwipeDetailReportVM; } }
    }
}
