namespace JalveTo {
    
    
    public partial class PlatSupportHistoryPage : global::Xamarin.Forms.ContentPage {
        /// <summary>
        /// InitializeComponent assigns each of these and registers them by name. Until it runs,
        /// they stay null.
        /// </summary>
        private global::Xamarin.Forms.Grid SwitchGrid, NoInternet, NotApplicable, ServiceError;
        private global::Xamarin.Forms.Label toggle_Label, Service;
        private global::Xamarin.Forms.Switch Toggle;
        private global::Xamarin.Forms.StackLayout Sthistory, NoData;
        private global::Xamarin.Forms.ListView CloseTickets, OpenTickets;
        private global::Xamarin.Forms.Image MoreNodata, More;
        private global::Xamarin.Forms.ActivityIndicator Loader;
    }
}
