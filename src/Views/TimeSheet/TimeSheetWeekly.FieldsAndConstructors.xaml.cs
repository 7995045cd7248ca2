using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {
        TimeSheetWeeklyVM viewModel;
        TimeSheetPageVM prvPageVM;
        bool Tuseday, Wday, THday, Fday, isStartPicker;
        DateTime prvWeekStartDate;
        TimeEntry commentstimeEntry;
        int selectedDay;

        /// <summary>
        /// Code-behind only builds the compiled XAML; no binding context is set here.
        /// </summary>
        public TimeSheetWeekly()
        {
            // Must run first so named XAML elements exist before any use.
            InitializeComponent();

        }

        /// <summary>
        /// The week of the summary page, opened from it: the rows are that page's entries.
        /// </summary>
        public TimeSheetWeekly(TimeSheetPageVM pageVM) : this()
        {
            prvPageVM = pageVM;
            prvWeekStartDate = pageVM.StartWeek;
            BindingContext = viewModel = new TimeSheetWeeklyVM(pageVM);
        }

        /// <summary>
        /// Opens the comment popup for the tapped row of the given day (Monday 0 to Sunday 6).
        /// </summary>
        void AddComments(FileImageSource source, EventArgs e, int day, TimeEntry model)
        {
            selectedDay = day;
            commentstimeEntry = model;
            ClearPopText();
            AddPopText(model?.comments);
            viewModel.IsEnableCommentPopup = true;
        }

        /// <summary>
        /// While the week is saved the moving image shows in place of the static one.
        /// </summary>
        void ExcuteAnimation()
        {
            imgstatic.IsVisible = false;
            imgmove.IsVisible = true;
        }

        /// <summary>
        /// The row's remove icon: after a confirmation the row leaves the list (a last row stays).
        /// </summary>
        async void AddMoreF_Tapped(object sender, EventArgs e)
        {
            var row = (e as TappedEventArgs)?.Parameter as TimeEntry;
            if (row == null || viewModel.TimeSheetFridaySubItems.Count <= 1)
                return;
            if (await DisplayAlert("Alert", "Are you sure you want to delete the project?", "Yes", "No"))
            {
                viewModel.TimeSheetFridaySubItems.Remove(row);
                NestedScrollEnable();
            }
        }

        void ViewModel_LoaderHidden()
        {
            gridLoader.IsVisible = false;
        }

        /// <summary>
        /// The loader follows the view model's busy flag from now on.
        /// </summary>
        void SubscribeLoaderEvents()
        {
            gridLoader.SetBinding(VisualElement.IsVisibleProperty, nameof(TimeSheetWeeklyVM.OperationInProgress));
        }
    }
}
