/*
 * A tabbed page that adds one ContentListingPage tab for each menu title the NewsBytesViewModel
 * supplies, then loads news data asynchronously on the main thread. When the data comes back
 * non-null, the page stores it in App._searchValue and adds a search toolbar button that opens
 * NewsbytesSearchPage with that collection. A handler on the view model's static myEvent clears
 * OperationInProgress, and it is detached when the page disappears.
 */
#pragma warning disable 1591

namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NewsbytesPage : global::Xamarin.Forms.TabbedPage {
        private global::JalveTo.ViewModels.NewsBytesViewModel _viewmodel;
        private global::System.Collections.Generic.IEnumerable<JalveTo.Models.NewsBytesData> data;
        private global::System.Collections.ObjectModel.ObservableCollection<JalveTo.Models.NewsBytesData> value;

        public NewsbytesPage() {
            InitializeComponent();
            global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            BarBackgroundColor = (global::Xamarin.Forms.Color)GetThemeColor("NavigationBarColor");
            BindingContext = _viewmodel = new global::JalveTo.ViewModels.NewsBytesViewModel();
            // Removing the handler before adding it keeps it from being attached twice.
            global::JalveTo.ViewModels.NewsBytesViewModel.myEvent -= _viewmodel_myEvent;
            global::JalveTo.ViewModels.NewsBytesViewModel.myEvent += _viewmodel_myEvent;
            // Any exception while building tabs is swallowed, so the tabs added before it remain
            // and GetNews still runs.
            try {
                foreach (string title in _viewmodel.GetAllMenuTitles()) {
                    global::Xamarin.Forms.Page page = null;
                    page = new ContentListingPage(title);
                    page.Title = title;
                    Children.Add(page);
                }
            } catch (global::System.Exception) {
            }
            GetNews();
        }

        private object GetThemeColor(string key) {
            object color;
            // When the key is absent, color stays null, and the unboxing cast in the constructor
            // then throws, so the resource must exist.
            global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out color);
            return color;
        }

        private void _viewmodel_myEvent(global::System.Collections.ObjectModel.ObservableCollection<JalveTo.Models.NewsBytesData> newsData) {
            _viewmodel.OperationInProgress = false;
        }

        private void GetNews() {
            global::Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                value = await _viewmodel.GetNewsBytesData(false);
                App._searchValue = value;
                if (value != null) {
                    // The data taken here is used only for this null check; the search page
                    // receives the full value collection.
                    data = global::System.Linq.Enumerable.Take(value, 5000);
                    if (data != null) {
                        InitToolbar();
                    } else {
                        _viewmodel.OperationInProgress = false;
                    }
                }
            });
        }

        private void InitToolbar() {
            ToolbarItems.Add(new global::Xamarin.Forms.ToolbarItem {
                Icon = "search.png",
                Command = new global::Xamarin.Forms.Command(() => {
                    Search_Clicked();
                }),
                Name = "Searchbar"
            });
        }

        private void Search_Clicked() {
            Navigation.PushAsync(new global::JalveTo.Views.NewsbytesSearchPage(value));
        }

        protected override void OnAppearing() {
            base.OnAppearing();
        }

        protected override void OnDisappearing() {
            // Because myEvent is static, it keeps a reference to this page until the handler is
            // removed here.
            global::JalveTo.ViewModels.NewsBytesViewModel.myEvent -= _viewmodel_myEvent;
            base.OnDisappearing();
            global::System.GC.Collect();
        }
    }
}
