/*
 * Shows a single image, given as a base64 string, on a page bound to a new partners view model,
 * and pops the page off the navigation stack when back is tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerCoreImageView : ContentPage
    {
        public ViewModels.PartnersViewModel ViewModel => BindingContext as ViewModels.PartnersViewModel;
        public PartnerCoreImageView(string image)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new ViewModels.PartnersViewModel();
            if(image!=null)
            {
                // Invalid base64 throws a FormatException here; a null string skips decoding and
                // leaves Img1 without a source.
                var imgtobs64 = Convert.FromBase64String(image);

                // The factory opens a fresh MemoryStream over the same decoded bytes each time the
                // image asks for a stream.
                Img1.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imgtobs64));
            }
        }

        private async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
