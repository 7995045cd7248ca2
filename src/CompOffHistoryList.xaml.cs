/*
 * Shows a list of comp-off history entries, backed by a CompOffViewModel that the page creates as
 * its own binding context. The constructor loads the view model and connects two tap targets to
 * the registration page, each through its own SingleClickHandle. Tapping a list row opens a detail
 * page for that entry. Every time the page appears, the view model is loaded again and IsCountNull
 * is set from whether Historydata is empty.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using static JalveTo.App;
using Plugin.Media;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompOffHistoryList : ContentPage
    {

        public CompOffHistoryList()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            
            // The ViewModel property reads BindingContext, so the context must be set before
            // InitialiseViewModel is called below.
            this.BindingContext = new CompOffViewModel();
            GC.Collect();
            SetLabels();
            // This load is not awaited, and OnAppearing loads the data again and awaits it.
            ViewModel.InitialiseViewModel();

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // Each tap target gets its own handler instance, so each one keeps its own click
            // guard.
            tapGesture.Tapped += (new SingleClickHandle(Registration_Tapped)).Click;
            More.GestureRecognizers.Add(tapGesture);
            Lvhistory.ItemTapped += Lvhistory_ItemTapped;
            TapGestureRecognizer tapGesture1 = new TapGestureRecognizer();
            tapGesture1.Tapped += (new SingleClickHandle(Registration_Tapped)).Click;
            More1.GestureRecognizers.Add(tapGesture1);

        }

        /// <summary>
        /// The first Click runs the wrapped action and sets hasClicked, and further clicks are
        /// ignored until a delayed Reset clears the flag about 800 ms later.
        /// </summary>
        public class SingleClickHandle
        {
            bool hasClicked = false;

            Action<object, EventArgs> _setClick;

            public SingleClickHandle(Action<object, EventArgs> setClick)
            {
                _setClick = setClick;
            }

            public void Click(object s, EventArgs e)
            {
                if (!hasClicked)
                {
                    _setClick.Invoke(s, e);
                    hasClicked = true;
                }

                // Reset is scheduled on every click, including ignored ones, so the earliest
                // pending timer is the one that clears the flag.
                Reset();
            }

            private async void Reset()
            {
                await Task.Delay(800);
                await Task.Run(() => hasClicked = false);
            }
        }

        /// <summary>
        /// The list is disabled until the detail page push completes, which blocks a second
        /// navigation from a quick double tap.
        /// </summary>
        private async void Lvhistory_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as View).IsEnabled = false;
            var data = Lvhistory.SelectedItem as Compoffhistory;
            // The selection is cleared after it is read, so the same row can be tapped again
            // later.
            Lvhistory.SelectedItem = null;
            await Navigation.PushAsync(new CompoffHistoryDetails(data));
            (sender as View).IsEnabled = true;
        }
        public CompOffViewModel ViewModel => BindingContext as CompOffViewModel;

        // on apply click event
        async void Registration_Tapped(object sender, EventArgs e)
        {
            App.IsNetOn = true;

            var networkConnection = DependencyService.Get<IDeviceState>();

            var isConnected = networkConnection.isNetworkReachable(false);
            // When there is no network the page stays put, and the alert appears only if
            // App.IsAlertToBeShown is set.
            if (!isConnected)
            {
                if (App.IsAlertToBeShown)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please Check Your Internet Connection", "Cancel");

                    return;
                }
                return;
            }






            await Navigation.PushAsync(new CompOffRegister());


        }

        private void SetLabels()
        {







        }

        private void InitToolbar()
        {
            // On iOS no menu toolbar item is added.
            if (Device.RuntimePlatform == Device.iOS)
            {
                return;
            }


            ToolbarItems.Add(new ToolbarItem
            {

                Icon = "menu_icon.png",
                Command = new Command(() =>
                {
                    ToolbarMenu_Clicked();
                }),
                Name = "Toolbar_Menu"
            });

        }

        private void ToolbarMenu_Clicked()
        {



        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.InitialiseViewModel();
            // An empty list, with a Count of 0, sets IsCountNull to true.
            if (ViewModel.Historydata.Count < 1)
            {
                ViewModel.IsCountNull = true;
            }
            else
            {
                ViewModel.IsCountNull = false;
            }
        }

    }
}
