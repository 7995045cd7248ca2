/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.Leapover
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPolicy : ContentPage
    {
        public TravelPolicy()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
