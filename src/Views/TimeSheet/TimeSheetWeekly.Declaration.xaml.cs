namespace JalveTo.Views.TimeSheet
{
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    public partial class TimeSheetWeekly : global::Xamarin.Forms.ContentPage
    {
    }
}
