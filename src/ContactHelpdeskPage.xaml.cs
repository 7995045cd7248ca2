/*
 * Code-behind for a helpdesk contact page that binds a ContactHelpdeskViewModel and turns taps on
 * labels into platform URIs opened with Device.OpenUri: mailto for the SendMail label's text, tel
 * for a tap parameter, and an ms-sfb chat link for a chat id. StringConverter, in the same
 * namespace, gives true for any value whose string form is non-empty, for use in bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Auth;
using JalveTo.Models;
using Xamarin.Essentials;
using System.Net.Http;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using System.Net.Http.Headers;
using JalveTo.Strings;

namespace JalveTo
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ContactHelpdeskPage : ContentPage
    {
        ContactHelpdeskViewModel _viewmodel;
        public ContactHelpdeskPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Assigning the field and BindingContext in one step keeps the same view model
            // instance reachable from code and from bindings.
            BindingContext = _viewmodel = new ContactHelpdeskViewModel();
            TapGestureRecognizer gesture = new TapGestureRecognizer();
            // A gesture added in code makes a tap on SendMail take the same path as the
            // OnSendMailTapped handler.
            gesture.Tapped += (s, e) => {
                OnMailClicked();
            };
            SendMail.GestureRecognizers.Add(gesture);

        }

        void OnSendMailTapped(object s, EventArgs e)
        {
            OnMailClicked();
        }

        private void OnMailClicked()
        {
            // The label's displayed text becomes the recipient, so changing that text changes
            // where the mail goes.
            Device.OpenUri(new Uri($"mailto:{SendMail.Text}"));
        }

        void OnCallMobile(object sender, EventArgs e)
        {
            // The cast only succeeds when the event comes from a tap gesture; other event args
            // throw InvalidCastException.
            var textLabel = ((TappedEventArgs)e).Parameter;
            // A null or empty parameter opens nothing.
            if (textLabel != null && textLabel.ToString() != "")
            {
                Device.OpenUri(new Uri($"tel:{textLabel}"));
            }
        }

        void OnCallPSTN(object sender, EventArgs e)
        {
            var textLabel = ((TappedEventArgs)e).Parameter;
            {
                Device.OpenUri(new Uri($"tel:{textLabel}"));
            }
        }

        void OnCallVoip(object sender, EventArgs e)
        {
            var textLabel = ((TappedEventArgs)e).Parameter;
            {
                Device.OpenUri(new Uri($"tel:{textLabel}"));
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

        }
        /// <summary>
        /// The view is disabled while the selection is cleared, so the tapped item does not stay
        /// highlighted.
        /// </summary>
        private async void ContactList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            Spinner1.IsVisible = true;
            ContactList.SelectedItem = null;
            Spinner1.IsVisible = false;
            (sender as View).IsEnabled = true;
        }
        void OnChatClicked(object sender, EventArgs e)
        {
            var textLabel = ((TappedEventArgs)e).Parameter;
            if (textLabel != null && textLabel.ToString() != "")
            {
                // This runs on the UI thread, so the alert in the catch block can be shown from
                // there.
                Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            Device.OpenUri(new Uri("ms-sfb://chat?id=" + textLabel.ToString()));
                        }
                        catch (Exception ex)
                        {

                            // If opening the chat link throws, the message is logged before the
                            // user is told.
                            Config.WriteLogInfo("OnChatClicked", ex.Message, "", "", "ContactHelpDeskPage", "");
                            await Application.Current.MainPage.DisplayAlert("", "Required to install skype", "Ok");

                        }
                    });

            }
        }
    }

    public class StringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value and a value whose string form is empty both give false; "abc" gives
            // true and "" gives false.
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any input converts back to true.
            return true;
        }
    }
}
