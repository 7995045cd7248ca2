/*
 * Shows one image, loaded from the file path given to the constructor, in the page's XAML image
 * control.
 */
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowImagePage : ContentPage
    {
        public ShowImagePage(string path)
        {
            // Must come before the next line, because it creates ImgData from the XAML.
            InitializeComponent();

            ImgData.Source = ImageSource.FromFile(path);
        }
    }
}
