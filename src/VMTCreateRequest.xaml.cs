/*
 * Collects a visitor email and passes it on to the request details page. Focusing the email field
 * opens a SearchVisitorEmail page instead of letting the user type. The "visitormail" message from
 * that page fills the field. Submitting checks the text against an email pattern, then either
 * pushes VMTReqCreateDetails with it or shows an alert.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalveTo.Helper.Controls;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTCreateRequest : ContentPage
    {
        string emname;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription is registered each time the page appears, and a null message leaves
            // the field as it was.
            MessagingCenter.Subscribe<SearchVisitorEmail, string>(this, "visitormail", (sender, arg) => {
                emname = arg;
                if (emname != null)
                {
                    VisitorEmailEntry.Text = emname;
                }
            });
        }
        public VMTCreateRequest()
        {       
            InitializeComponent();

            BindingContext= new VMTCreateRequestVM();

            NavigationPage.SetBackButtonTitle(this, "");

            VisitorEmailEntry.Focused += VisitorEmailEntry_Focused;
        }
        public VMTCreateRequest(string VisitorMail)
        {
            InitializeComponent();

            BindingContext = new VMTCreateRequestVM();

          VisitorEmailEntry.Focused += VisitorEmailEntry_Focused;

            VisitorEmailEntry.Text = VisitorMail;
        }
        private void VisitorEmailEntry_Focused(object sender, FocusEventArgs e)
        {
            Navigation.PushAsync(new SearchVisitorEmail());
            // Unfocusing right away stops the keyboard from editing the field, so its text comes
            // only from the search page or the constructor.
            VisitorEmailEntry.Unfocus();
        }

        public VMTCreateRequestVM ViewModel
        {
            get { return (BindingContext as VMTCreateRequestVM); }
        }
        /// <summary>
        /// Set while a submit is being handled, so repeated taps are ignored until it is cleared.
        /// </summary>
        private bool _userTapped;
        private async void VMTrequestClicked(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            _userTapped = true;


            var visitorEmail = VisitorEmailEntry.Text; 
              

            if (CheckEmail(visitorEmail))
            {
                Navigation.PushAsync(new VMTReqCreateDetails(visitorEmail));
                // Keeping the guard set for 500 ms while the push runs stops a quick second tap
                // from pushing a second details page.
                await Task.Delay(500);

                _userTapped = false;

            }
            else
            {
                await DisplayAlert("Error", "Please enter a valid email address ", "OK");
                _userTapped = false;
            }



        }
       public bool CheckEmail(string value)
        {
            return value != null && Regex.Match(value,
               @"^([\w\.\-]+)@([\w\-]+)((\.[\w\-]+)*\.\w{2,})$").Success;
        }
    }
}
