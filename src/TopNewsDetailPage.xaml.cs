using JalveTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// A top news item of the apps list's carousel, opened by a tap on its picture.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopNewsDetailPage : ContentPage
    {
        public TopNewsDetailPage(results news)
        {
            InitializeComponent();
            BindingContext = news;
        }
    }
}
