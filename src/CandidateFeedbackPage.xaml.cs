/*
 * Builds a feedback page that adds a star rating control to its layout and then binds a new
 * feedback view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateFeedbackPage : ContentPage
    {
        /// <summary>
        /// Null until the constructor sets the binding context, or if that context is another type.
        /// </summary>
        public CandidateFeedbackViewModel ViewModel => BindingContext as CandidateFeedbackViewModel;
        string rating = "0";
        public CandidateFeedbackPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Seeded from the rating field's initial "0".
            StarRating star1 = new StarRating(rating, true, false);

            StarView.Children.Add(star1);
            BindingContext = new CandidateFeedbackViewModel();
        }
    }
}
