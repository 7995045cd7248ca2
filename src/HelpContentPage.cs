/*
 * Runs a help carousel whose current position decides which of four indicator views (a to d) is
 * highlighted and whether the Skip or Start control is shown. The carousel's PropertyChanged
 * handler reapplies that state, and GetTrueValues brings the indicators back after the last slide
 * hides them. Both exit handlers do the same steps: set App.IsNetOn, swap the app's MainPage to
 * LoginPage, store "false" under "IsFirstTimeLogin" in secure storage and show the status bar.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpContentPage : ContentPage {

        /// <summary>
        /// Uses an as-cast, so this returns null if BindingContext is later set to a different
        /// type.
        /// </summary>
        public JalveTo.ViewModels.HelpImageViewModel ViewModel { get => BindingContext as JalveTo.ViewModels.HelpImageViewModel; }

        public HelpContentPage()
        {
            InitializeComponent();
            BindingContext = new JalveTo.ViewModels.HelpImageViewModel();            

            // Fires on any property change of cv, not only Position, so each branch sets every
            // affected view rather than relying on the previous state; a Position outside 0 to 3
            // leaves the views as they were.
            cv.PropertyChanged += (sender, e) =>
            {
                if (cv.Position == 0)
                {
                    Start.IsVisible = false;
                    Skip.IsVisible = true;
                    // Needed because position 3 hides all four indicators: after swiping back from
                    // 3 to 2 they would stay hidden without this call.
                    GetTrueValues();
                    a.BackgroundColor = Color.FromHex("#ff5e00");
                    b.BackgroundColor = Color.FromHex("#DDDDDD");
                    c.BackgroundColor = Color.FromHex("#DDDDDD");
                    d.BackgroundColor = Color.FromHex("#DDDDDD");
                }
                else if (cv.Position == 1)
                {
                    Start.IsVisible = false;
                    Skip.IsVisible = true;
                    GetTrueValues();
                    a.BackgroundColor = Color.FromHex("#DDDDDD");
                    b.BackgroundColor = Color.FromHex("#ff5e00");
                    c.BackgroundColor = Color.FromHex("#DDDDDD");
                    d.BackgroundColor = Color.FromHex("#DDDDDD");
                }
                else if (cv.Position == 2)
                {
                    Start.IsVisible = false;
                    Skip.IsVisible = true;
                    GetTrueValues();
                    a.BackgroundColor = Color.FromHex("#DDDDDD");
                    b.BackgroundColor = Color.FromHex("#DDDDDD");
                    c.BackgroundColor = Color.FromHex("#ff5e00");
                    d.BackgroundColor = Color.FromHex("#DDDDDD");
                }
                else if (cv.Position == 3)
                {
                    // On the final slide, Start replaces Skip and the indicators are hidden.
                    Start.IsVisible = true;
                    Start.BackgroundColor = Color.FromHex("#ff5e00");
                    Skip.IsVisible = false;
                    a.IsVisible = false;
                    b.IsVisible = false;
                    c.IsVisible = false;
                    d.IsVisible = false;
                }
            };
        }

        private void GetTrueValues()
        {
            a.IsVisible = true;
            b.IsVisible = true;
            c.IsVisible = true;
            d.IsVisible = true;
        }

        private async void skip_Clicked(object sender, EventArgs e)
        {
            App.IsNetOn = true;

            // Only acts when the sender is a Label; any other sender skips both IsEnabled changes.
            if (sender is Label button) button.IsEnabled = false;
            Application.Current.MainPage = new LoginPage();
            Plugin.SecureStorage.CrossSecureStorage.Current.SetValue("IsFirstTimeLogin", "false");
            if (sender is Label buttons) buttons.IsEnabled = true;
            DependencyService.Get<Services.IStatusBar>().ShowStatusBar();
        }         

        private async void Get_Started_Clicked(object sender, EventArgs e)
        {
            App.IsNetOn = true;

            // Same sequence as skip_Clicked, except it matches a Button sender instead of a Label.
            if (sender is Button button) button.IsEnabled = false;
            Application.Current.MainPage = new LoginPage();
            Plugin.SecureStorage.CrossSecureStorage.Current.SetValue("IsFirstTimeLogin", "false");
            if (sender is Button buttons) buttons.IsEnabled = true;
            DependencyService.Get<Services.IStatusBar>().ShowStatusBar();
        }
    }
}
