/*
 * A reusable navigation-bar view that copies its bindable Title into the LblTitle label whenever
 * that property changes. On iOS, two particular titles get a smaller font. Each button handler
 * awaits App.GoBack with this view's Navigation and raises BackNavigation with the returned page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationBar : ContentView
    {
        public event Action<Page> BackNavigation;
        /// <summary>
        /// The default is an empty string, so LblTitle keeps its XAML text until a non-empty title
        /// is set.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
        BindableProperty.Create("Title",
            typeof(string),
            typeof(Label),
            string.Empty,
            BindingMode.OneWay,
            null,
            null, null, null, null);

        public string Title
        {
            set { SetValue(TitleProperty, value); }
            get { return (string)GetValue(TitleProperty); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
               try
            {

                switch (propertyName)
                {
                    case "Title":
                        // Null or empty titles are skipped, leaving the previous label text in
                        // place.
                        if (!string.IsNullOrEmpty(Title))
                        {
                            LblTitle.Text = Title;

                            if(Device.RuntimePlatform == Device.iOS)
                            {
                                // The font is only ever reduced here and never restored, so a
                                // later different title keeps the smaller size.
                                if (Title == "Previous Project Details" || Title == "Current Project Details")
                                    LblTitle.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                            }
                        }
                        break;

                }

                base.OnPropertyChanged(propertyName);
            }

            catch (Exception)
            {

            }
        }
        public CustomNavigationBar()
        {
            InitializeComponent();
            
        }

        async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // A null result raises no event, so subscribers only hear about a page that GoBack
            // actually returned.
            var page = await  App.GoBack(Navigation);
            if (page != null)
                OnBackNavigation(page);
        }
        async void Refresh_Clicked(object sender, EventArgs e)
        {
            // The refresh and filter handlers take the same back-navigation path as the image
            // button.
            var page = await App.GoBack(Navigation);
            if (page != null)
                OnBackNavigation(page);
        }

        async void Filter_Clicked(object sender, EventArgs e)
        {
            var page = await App.GoBack(Navigation);
            if (page != null)
                OnBackNavigation(page);
        }

        /// <summary>
        /// Virtual so that a subclass can act on the page before or instead of the event
        /// subscribers.
        /// </summary>
        protected virtual void OnBackNavigation(Page page)
        {
            BackNavigation?.Invoke(page);
        }
    }
}
