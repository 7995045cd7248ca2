using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;

namespace JalveTo
{
    /// <summary>
    /// One section of the profile list (GENERAL, CONTACT DETAILS or PROFESSIONAL), read from the
    /// profile service each time the page appears.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileDetailPage : ContentPage
    {
        public MyProfileViewModel ViewModel => BindingContext as MyProfileViewModel;

        public MyProfileDetailPage(string listitem)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            NavbarControl.Title = listitem;
            GeneralView.IsVisible = listitem == "GENERAL";
            ContactView.IsVisible = listitem == "CONTACT DETAILS";
            ProfessionalView.IsVisible = listitem == "PROFESSIONAL";
            BindingContext = new MyProfileViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send<MyProfileDetailPage, bool>(this, "MyProfileDetailPage", true);

            // Update stores the fetched profile in the shared MyProfile and User fields; a new view
            // model copies them into what the page binds.
            if (await ViewModel.Update())
            {
                ViewModel.cancellation.Cancel();
                ViewModel.UnSubscribeCacheEvents();
                BindingContext = new MyProfileViewModel();
            }
        }

        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
