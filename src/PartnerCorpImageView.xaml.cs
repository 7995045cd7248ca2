/*
 * Shows one image handed in as base64 text on a page bound to a new PartnersViewModel, and pops
 * the page off the navigation stack when back is tapped.
 */
using System;
using System.IO;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerCorpImageView : ContentPage
    {
        public PartnersViewModel ViewModel => BindingContext as PartnersViewModel;
        public PartnerCorpImageView(string image)
        {
            
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PartnersViewModel();
            if(image != null)
            {
                // A null image leaves Img2 unset; text that is not valid base64 throws
                // FormatException here.
                byte[] imgtobs64 = Convert.FromBase64String(image);
                // The factory builds a fresh MemoryStream over the same bytes on each call, so the
                // source can be read again.
                Img2.Source = ImageSource.FromStream(() => new MemoryStream(imgtobs64));
            }
        }



        private async void BackTapped(Page obj)
        {

           await Navigation.PopAsync();
         
        }
      
    }
}
