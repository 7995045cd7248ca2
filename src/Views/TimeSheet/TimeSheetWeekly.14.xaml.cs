using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {
        /// <summary>
        /// Code-behind only builds the compiled XAML; no binding context is set here.
        /// </summary>
        public TimeSheetWeekly()
        {
            // Must run first so named XAML elements exist before any use.
            InitializeComponent();

        }
    }
}
