/*
 * Lets the user request a salary certificate. The constructor builds the view with a new view
 * model, and the generate button awaits the view model's fetch before swapping the generate panel
 * for the done panel. The done button pops the page off the navigation stack.
 */
using System;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalaryCertificatePage : ContentPage
    {
        public SalaryCertificatePage()
        {
            InitializeComponent();
            // An empty title leaves the back button of pages pushed from here without text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SalaryCertificateViewModel();
            SetLabels();
        }

        public SalaryCertificateViewModel ViewModel => BindingContext as SalaryCertificateViewModel;

        void SetLabels()
        {
            generateButton.Text = "GENERATE";
            doneButton.Text = "DONE";

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Only tablets get the wider button; phones keep the layout's width.
                generateButton.WidthRequest = 300;
            }
        }

        async void GenerateButton_Clicked(object sender, EventArgs e)
        {
            GenerateSalaryCertificate(sender, e);
        }

        async void GenerateSalaryCertificate(object sender, EventArgs e)
        {
            await ViewModel.GetSalaryCertificate();
            // These lines run only after the await finishes, so if the fetch throws, the generate
            // panel stays shown.
            GenerateView.IsVisible = false;
            DoneView.IsVisible = true;
        }

        void DoneButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
