/*
 * Builds the employee card for the approval details page as a one-row, three-column grid: a
 * tappable left arrow, a centred stack of photo, name, employee ID and phone, and a tappable right
 * arrow. The constructor makes the view model the page's binding context, and the card's bindings
 * ("Emp_photo", "name", "employeeid", "phone") resolve against whatever context the grid inherits
 * once a caller places it in the page. Arrow taps go to OnTappedLeft and OnTappedRight.
 */
using Newtonsoft.Json;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    public partial class RMApprovalDetailsPage : ContentPage
    {        
        /// <summary>
        /// Holds the same instance that the constructor assigns to BindingContext.
        /// </summary>
        RMApprovalReportViewModel rMApprovalListViewModel;
         
        public RMApprovalDetailsPage(RMApprovalReportViewModel viewModel)
        {            
            InitializeComponent();
            // The chained assignment stores the view model and sets it as the binding context in
            // one step, after InitializeComponent has built the XAML elements.
            BindingContext = rMApprovalListViewModel= viewModel;
        }

        /// <summary>
        /// Returns a new grid on each call without attaching it to the page.
        /// </summary>
        View CreateEmployeeView()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // The two Auto columns size to the arrows, and the Star column between them takes the
            // remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var leftArrow = new Image
            {
                Source = "leftarrow.jpg",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Image has no click event, so a tap recognizer is attached to each arrow.
            var leftTap = new TapGestureRecognizer();
            leftTap.Tapped += OnTappedLeft;
            leftArrow.GestureRecognizers.Add(leftTap);
            var leftStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            leftStack.Children.Add(leftArrow);
            grid.Children.Add(leftStack, 0, 0);

            object photoConverter = null;
            // The page's resources are searched first, then the application's. If neither has the
            // key, photoConverter is left null.
            if (Resources == null || !Resources.TryGetValue("Base64ToImage", out photoConverter))
            {
                if (Application.Current != null)
                    Application.Current.Resources.TryGetValue("Base64ToImage", out photoConverter);
            }

            var photo = new CircularImage
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 50,
                WidthRequest = 60
            };
            // If the lookup found nothing, or found something that is not an IValueConverter, the
            // cast yields null and the raw "Emp_photo" value is bound to Source unconverted.
            photo.SetBinding(Image.SourceProperty, new Binding("Emp_photo", converter: photoConverter as IValueConverter));
            photo.SetBinding(CircularImage.ImgSourceProperty, "Emp_photo");

            var nameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            nameLabel.SetBinding(Label.TextProperty, "name");
            // A dynamic resource means the label restyles if the keyed style is replaced at
            // runtime.
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");

            var employeeIdLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            employeeIdLabel.SetBinding(Label.TextProperty, "employeeid");
            employeeIdLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");

            var phoneLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            phoneLabel.SetBinding(Label.TextProperty, "phone");
            phoneLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Normal");

            var detailsStack = new StackLayout();
            detailsStack.Children.Add(photo);
            detailsStack.Children.Add(nameLabel);
            detailsStack.Children.Add(employeeIdLabel);
            detailsStack.Children.Add(phoneLabel);
            // The arguments after the view are column then row, so (1, 0) places the details in
            // the middle column.
            grid.Children.Add(detailsStack, 1, 0);

            var rightArrow = new Image
            {
                Source = "rightarrow.jpg",
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            var rightTap = new TapGestureRecognizer();
            rightTap.Tapped += OnTappedRight;
            rightArrow.GestureRecognizers.Add(rightTap);
            var rightStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            rightStack.Children.Add(rightArrow);
            grid.Children.Add(rightStack, 2, 0);

            return grid;
        }

    }
}
