namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PlatSupportHistoryPage : global::Xamarin.Forms.ContentPage {
    }
}
