/*
 * Lists category groups from its view model and opens a PlatSupportRaiseRequest page for the
 * tapped group. Each time the page appears it checks network reachability and, when online,
 * reloads the view model and binds the list; otherwise it reveals an error view.
 */
namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PlatSupportSelectCategory : global::Xamarin.Forms.ContentPage {
        
        public PlatSupportSelectCategory() {
            this.InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new JalveTo.ViewModels.PlatSupportSelectCategoryVM();
            System.GC.Collect();
        }
        
        /// <summary>
        /// The tapped view stays disabled until the push completes, so repeated taps cannot stack
        /// several request pages.
        /// </summary>
        private async void DescriptionListItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e) {
            (sender as Xamarin.Forms.View).IsEnabled = false;
            // Read before the selection is cleared on the next line, which sets it to null.
            JalveTo.Models.CategoryGroupInfo itemTapped = CategoryList.SelectedItem as JalveTo.Models.CategoryGroupInfo;
            CategoryList.SelectedItem = null;
            await Navigation.PushAsync(new PlatSupportRaiseRequest(itemTapped));
            (sender as Xamarin.Forms.View).IsEnabled = true;
        }
        
        public JalveTo.ViewModels.PlatSupportSelectCategoryVM ViewModel {
            get {
                // Yields null if the BindingContext holds some other type.
                return this.BindingContext as JalveTo.ViewModels.PlatSupportSelectCategoryVM;
            }
        }
        
        protected override async void OnAppearing() {
            base.OnAppearing();
            var online = Xamarin.Forms.DependencyService.Get<JalveTo.Services.IDeviceState>().isNetworkReachable(false);
            if (online == true) {
                // This runs on every appearance, including the return from the request page.
                await this.ViewModel.InitialiseViewModel();
                // A null result after initialisation counts as a service failure, so
                // App.errorMessage is shown instead of the list.
                if (this.ViewModel.CategoryGroupInfo != null) {
                    this.CategoryList.ItemsSource = this.ViewModel.CategoryGroupInfo;
                }
                else {
                    ServiceError.IsVisible = true;
                    Service.Text = App.errorMessage;
                }
            }
            else {
                NoInternet.IsVisible = true;
                await DisplayAlert("Platinum Support", "Please check you internet connection", "OK");
            }
        }
	}
}
