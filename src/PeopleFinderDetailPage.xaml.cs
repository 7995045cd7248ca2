/*
 * Shows one person's details on a page bound to a view model, and makes two labels tappable so
 * their text opens as tel: and mailto: links. The constructor wraps the passed Details in the view
 * model, and OnAppearing asks it to refresh.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.PF;
using JalveTo.ViewModels;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleFinderDetailPage : ContentPage
    {
        /// <summary>
        /// The as cast yields null if BindingContext is not this view model type.
        /// </summary>
        public PeopleFinderDetailPageViewModel PeopleFinderDetailPageViewModelObject => BindingContext as PeopleFinderDetailPageViewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so it repeats when the user comes back to the page.
            PeopleFinderDetailPageViewModelObject.refresh();
        }


        public PeopleFinderDetailPage(Details Details)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                BindingContext = new PeopleFinderDetailPageViewModel()
                {
                    PeopleFinderDetailView = Details
                };
                // Labels have no click event, so a tap recognizer supplies one.
                var callTap = new TapGestureRecognizer();
                callTap.Tapped += (s, e) => {
                    // handle the tap
                    OnLabelClicked();
                };
                CallRequestor.GestureRecognizers.Add(callTap);
                var mailTap = new TapGestureRecognizer();
                mailTap.Tapped += (s, e) => {
                    // handle the tap
                    OnMailClicked();
                };
                SendMail.GestureRecognizers.Add(mailTap);

            }
            catch (Exception e)
            {

            }
        }

        void OnMailClicked()
        {
            Device.OpenUri(new Uri("mailto:" + SendMail.Text));
        }
        void OnLabelClicked()
        {
            Device.OpenUri(new Uri("tel:" + CallRequestor.Text));
        }

    }
}
