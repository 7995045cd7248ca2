/*
 * Shows one partner's details. The constructor wraps the given partner in a new PartnersViewModel,
 * calls refresh2, and subscribes to the "Partners" message from ServicePartnerDetail. When that
 * message arrives, BindDataToUI copies the view model's SPdetails into the labels and images,
 * wires up tap handlers, and then unsubscribes. Tapping a phone or email label opens a tel: or
 * mailto: URI. Tapping an image pushes a viewer page that receives the raw base64 string.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerDetailPage : ContentPage
    {
        private Task obj;

        /// <summary>
        /// Returns null if BindingContext is ever replaced by an object that is not a
        /// PartnersViewModel, so callers would then fail on member access.
        /// </summary>
        public PartnersViewModel ViewModel
        {
            get => BindingContext as PartnersViewModel;
        }

        public PartnerDetailPage(SPResult partner)
        {

            InitializeComponent();
            // Pages pushed from this one show no text beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new PartnersViewModel
            {
                PartnerDetails = partner,                
                PageTitle = "Details"
            };
            // Overrides the "Details" title set just above, and needs partner to be non-null.
            ViewModel.PageTitle = partner.PartnerName;
            ViewModel.refresh2();
            // The page itself is the subscriber, so the Unsubscribe at the end of BindDataToUI can
            // remove exactly this registration.
            MessagingCenter.Subscribe<ServicePartnerDetail>(this, "Partners", (sender) =>
            {

                BindDataToUI();

            });
        }
        public async void BindDataToUI()
        {
            // The flag stays false while fields are copied and handlers attached, and is set back
            // to true at the end.
            ViewModel.IsDataEnable = false;
            // A null field leaves that label's existing text unchanged; the same rule holds for
            // each field below.
            if (ViewModel.SPdetails.Contact != null)
            {
                UContact.Text = ViewModel.SPdetails.Contact.ToString();
            }
            if (ViewModel.SPdetails.Phone != null)
            {
                UPhone.Text = ViewModel.SPdetails.Phone.ToString();
            }
            if (ViewModel.SPdetails.Email != null)
            {
                UEmail.Text = ViewModel.SPdetails.Email.ToString();
            }
            if (ViewModel.SPdetails.PartnerContact2 != null)
            {
                PContact.Text = ViewModel.SPdetails.PartnerContact2.ToString();
            }
            if (ViewModel.SPdetails.PartnerPhone2 != null)
            {
                PPhone.Text = ViewModel.SPdetails.PartnerPhone2.ToString();
            }
            if (ViewModel.SPdetails.PartnerEmail2 != null)
            {
                PEmail.Text = ViewModel.SPdetails.PartnerEmail2.ToString();
            }
            if (ViewModel.SPdetails.CoreOfferingImg != null)
            {
                
                // The base64 text is decoded once, and the stream factory builds a fresh
                // MemoryStream over those same bytes each time the image source is read. Text that
                // is not valid base64 throws a FormatException here.
                var imgtobs64 = Convert.FromBase64String(ViewModel.SPdetails.CoreOfferingImg);
                Img1.Source = ImageSource.FromStream(() => new MemoryStream(imgtobs64));
            }
            if (ViewModel.SPdetails.CorporateProfileImg != null)
            {
                
                var img1tobs64 = Convert.FromBase64String(ViewModel.SPdetails.CorporateProfileImg);
                Img2.Source = ImageSource.FromStream(() => new MemoryStream(img1tobs64));
            }

            // Recognizers are only added when this method runs. Because the subscription is
            // dropped at the end, a single message attaches one recognizer per control.
            var UPhone_GR = new TapGestureRecognizer();
            UPhone_GR.Tapped += (s, e) =>
            {
                OnLabelClicked();
            };
            UPhone.GestureRecognizers.Add(UPhone_GR);

            var UEmail_GR = new TapGestureRecognizer();
            UEmail_GR.Tapped += (s, e) =>
            {
                OnMailClicked();
            };
            UEmail.GestureRecognizers.Add(UEmail_GR);

            var PPhone_GR = new TapGestureRecognizer();
            PPhone_GR.Tapped += (s, e) =>
            {
                OnLabelClicked1();
            };
            PPhone.GestureRecognizers.Add(PPhone_GR);

            var PEmail_GR = new TapGestureRecognizer();
            PEmail_GR.Tapped += (s, e) =>
            {
                OnMailClicked1();
            };
            PEmail.GestureRecognizers.Add(PEmail_GR);

            var Img1_GR = new TapGestureRecognizer();
            Img1_GR.Tapped += (s, e) => {
                // The image string is read from the view model when the tap happens, not when the
                // handler is attached.
                Tgr2_Tapped(s, ViewModel.SPdetails.CoreOfferingImg);
            };
            Img1.GestureRecognizers.Add(Img1_GR);

            var Img2_GR = new TapGestureRecognizer();
            Img2_GR.Tapped += (s, e) => {
                Tgr3_Tapped(s, ViewModel.SPdetails.CorporateProfileImg);
            };
            Img2.GestureRecognizers.Add(Img2_GR);

            ViewModel.IsDataEnable = true;
            // After this, further "Partners" messages no longer rebind the page.
            MessagingCenter.Unsubscribe<ServicePartnerDetail>(this, "Partners");
        }
        /// <summary>
        /// The tapped view is disabled while the push is awaited, so a quick second tap cannot push
        /// a second viewer. It is re-enabled afterwards, or straight away when the image is empty.
        /// </summary>
        private async void Tgr2_Tapped(object sender, string image)
        {
            ((View)sender).IsEnabled = false;

            if (!string.IsNullOrEmpty(image))
            {

                await Navigation.PushAsync(new PartnerCoreImageView(image));
            }
            ((View)sender).IsEnabled = true;
        }

        /// <summary>
        /// Same flow as Tgr2_Tapped, but it opens the corporate-profile viewer.
        /// </summary>
        private async void Tgr3_Tapped(object sender, string image)
        {
            ((View)sender).IsEnabled = false;

            if (!string.IsNullOrEmpty(image))
            {

                await Navigation.PushAsync(new PartnerCorpImageView(image));
            }
            ((View)sender).IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void OnMailClicked()
        {
            if (!string.IsNullOrEmpty(UEmail.Text))
            {
                Device.OpenUri(new Uri("mailto:" + UEmail.Text));
            }

        }
        void OnLabelClicked()
        {
            // Same rule for the phone label: "123" becomes "tel:123".
            if (!string.IsNullOrEmpty(UPhone.Text))
            {
                Device.OpenUri(new Uri("tel:" + UPhone.Text));
            }
        }

        void OnMailClicked1()
        {
            if (!string.IsNullOrEmpty(PEmail.Text))
            {
                Device.OpenUri(new Uri("mailto:" + PEmail.Text));
            }

        }
        void OnLabelClicked1()
        {
            if (!string.IsNullOrEmpty(PPhone.Text))
            {
                Device.OpenUri(new Uri("tel:" + PPhone.Text));
            }
        }

        /// <summary>
        /// Pops this page from the navigation stack, and the parameter is not read.
        /// </summary>
        async void BackTapped(Page obj)
        {
            await Navigation.PopAsync();
        }
    }
}
