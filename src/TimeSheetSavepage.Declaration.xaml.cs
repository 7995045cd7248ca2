namespace JalveTo {
    public partial class TimeSheetSavepage : Xamarin.Forms.ContentPage {
    }
}
