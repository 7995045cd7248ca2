using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// The new joinee's onboarding experience form: seven answers posted once; the view model
    /// shows a message instead when the form is not due or was already sent.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateOnboardingExprience : ContentPage
    {
        public CandidateOnboardingExperienceViewModel ViewModel => BindingContext as CandidateOnboardingExperienceViewModel;

        public CandidateOnboardingExprience()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new CandidateOnboardingExperienceViewModel();
        }

        async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("", "Are you sure, you want to submit this form ?", "YES", "NO"))
            {
                SubmitButton.IsEnabled = false;
                if (!await ViewModel.OnBoardFeedbackSubmit())
                {
                    SubmitButton.IsEnabled = true;
                    await DisplayAlert("", ViewModel.Message, "OK");
                }
            }
        }

        void OkButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
