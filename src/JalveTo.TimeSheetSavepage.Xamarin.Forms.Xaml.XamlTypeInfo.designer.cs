namespace JalveTo {
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TimeSheetSavepage : Xamarin.Forms.ContentPage {
    }
}
