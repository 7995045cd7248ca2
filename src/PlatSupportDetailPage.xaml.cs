using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// One platinum support ticket, opened from the open or closed list of PlatSupportHistoryPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlatSupportDetailPage : ContentPage
    {
        public PlatSupportDetailPage(CommonClassForOpenAndClosed ticket)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PlatSupportHistoryPageVM { PlatinumDetails = ticket };
        }
    }
}
