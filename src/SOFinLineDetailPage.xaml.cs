/*
 * Shows one line of a service order on a Xamarin.Forms page whose view tree is built in code. The
 * constructor gives the page a view model that holds the order and the line, and it fills the
 * header labels straight from the order. The line fields and the competency carousel bind to that
 * view model. The arrow handlers move the carousel and write the 1-based counter back to the view
 * model, which each carousel item shows as "n/total".
 */
using Xamarin.Forms;

namespace JalveTo
{
    public partial class SOFinLineDetailPage : ContentPage
    {
        private SOFinLineDetailPage root;
        private Image Background;
        private Frame labelname;
        private Label name_label;
        private Label Submittor;
        private Label SubmittorId;
        private Label Line_labelHeading;
        private CurvedLayout SOLineView;
        private Label Line_label;
        private Label SOStatus;
        private Label EduQuali;
        private Label JobCode;
        private Grid JOBDESC;
        private StackLayout ViewMore;
        private Label View_More1;
        private CurvedLayout SOLineView1;
        private CarouselView competencyview;
        private ActivityIndicator Spinner;

        /// <summary>
        /// Null when BindingContext is not a SOFinApprovalViewModel; the arrow handlers rely on the
        /// one the constructor sets.
        /// </summary>
        public ViewModels.SOFinApprovalViewModel ViewModel => BindingContext as ViewModels.SOFinApprovalViewModel;

        /// <summary>
        /// One line of a finance service order (opened from SOFinDetailPage): its status,
        /// qualification, job code and description, and its competency matrix.
        /// </summary>
        public SOFinLineDetailPage(Models.SOFin.SO_LINE_DETAILS line, int position, Models.SOFin.SO_HDR order)
        {
            // Must run first, because it creates the labels that the lines below assign.
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Bindings such as SOFinLine.*, NoInternet and OperationInProgress resolve against
            // this view model once it is set.
            BindingContext = new ViewModels.SOFinApprovalViewModel { SOFinPending = order, SOFinLine = line };
            name_label.Text = order.C_FLName;
            Submittor.Text = order.SubmittedBy;
            SubmittorId.Text = order.SubOprid;
            Line_labelHeading.Text = order.SOID;
            Line_label.Text = line.LineItem;
            var viewMoreTap = new TapGestureRecognizer();
            // The tap handler captures the constructor's line and pushes a page with its JobDescr.
            viewMoreTap.Tapped += async (s, e) => await Navigation.PushAsync(new SOFinJobDescriptionPage(line.JobDescr));
            View_More1.GestureRecognizers.Add(viewMoreTap);
        }

        /// <summary>
        /// The arrows step the matrix one competency; the counter follows the carousel.
        /// </summary>
        private void OnTappedLeft(object sender, System.EventArgs e)
        {
            // Keeps the position at 0 or above, but the counter is still rewritten; at position 0
            // a left tap leaves it there and sets "1".
            if (competencyview.Position > 0)
                competencyview.Position--;
            ViewModel.ComptencyNum = (competencyview.Position + 1).ToString();
        }

        private void OnTappedRight(object sender, System.EventArgs e)
        {
            // Stops at Count - 1; with 3 competencies the position ends at 2 and the counter reads
            // "3". With none, the bound is -1 and the position never moves.
            if (competencyview.Position < ViewModel.SOFinLine.CompetencyDetails.Count - 1)
                competencyview.Position++;
            ViewModel.ComptencyNum = (competencyview.Position + 1).ToString();
        }

        /// <summary>
        /// One competency of the line: its counter, the arrows and the four details.
        /// </summary>
        private sealed class CompetencyItemTemplate
        {
            /// <summary>
            /// Holds the element chain from the template up to the page; only root is read here.
            /// </summary>
            internal object[] parentValues;
            internal SOFinLineDetailPage root;

            /// <summary>
            /// Runs for each carousel item. Columns are arrow, caption, value, and arrow/counter:
            /// the title fills row 0 across columns 0-1, the counter sits at column 3, the arrows
            /// sit on row 2, and the details fill rows 1-4.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid { RowSpacing = 10 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.Children.Add(new Label { Text = "Competency Matrix" }, 0, 2, 0, 1);
                // Bound to the page, so the paths read the page's view model rather than the
                // competency item; for example "2/5".
                var counter = new Label { HorizontalOptions = LayoutOptions.End, BindingContext = root };
                counter.SetBinding(Label.TextProperty, new MultiBinding
                {
                    Bindings = { new Binding("BindingContext.ComptencyNum"), new Binding("BindingContext.CompetencyCount") },
                    StringFormat = "{0}/{1}"
                });
                grid.Children.Add(counter, 3, 0);
                grid.Children.Add(Arrow("BindingContext.LeftArrow", root.OnTappedLeft), 0, 2);
                grid.Children.Add(Arrow("BindingContext.RightArrow", root.OnTappedRight), 3, 2);
                // Each pair is a caption and a property path. The value labels have no explicit
                // BindingContext, so they bind to the competency item itself.
                string[,] rows = { { "Competency", "Competency" }, { "Proficiency", "Proficiency" }, { "Importance", "ImportanceValue" }, { "Experience", "ReqExperience" } };
                for (int row = 0; row < 4; row++)
                {
                    grid.Children.Add(new Label { Text = rows[row, 0] }, 1, row + 1);
                    var value = new Label { HorizontalTextAlignment = TextAlignment.End };
                    value.SetBinding(Label.TextProperty, rows[row, 1]);
                    grid.Children.Add(value, 2, row + 1);
                }
                return grid;
            }

            View Arrow(string imagePath, System.EventHandler tapped)
            {
                // The page is the BindingContext, so the arrow image and IsCompetencyNum come from
                // the page's view model.
                var image = new Image { HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center, BindingContext = root };
                image.SetBinding(Image.SourceProperty, imagePath);
                image.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsCompetencyNum");
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                image.GestureRecognizers.Add(tap);
                return image;
            }
        }

        /// <summary>
        /// Builds the layout, then registers each named element in the page's name scope and sets
        /// its StyleId where none is set.
        /// </summary>
        private void InitializeComponent()
        {
            root = this;
            Title = "FINANCE SO APPROVAL";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = JalveTo.Style.BackgroundColor_Light;

            // Page grid: header row and content row
            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform == Device.iOS
                    ? new GridLength(.4, GridUnitType.Star)
                    : new GridLength(.5, GridUnitType.Star)
            });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);

            Background = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                Opacity = 1d
            };
            Background.SetBinding(Image.SourceProperty, "Background");
            headerGrid.Children.Add(Background);

            var headerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -20, 0, 0),
                Padding = new Thickness(10, 10, 10, 0)
            };

            var initialsStack = new StackLayout { HorizontalOptions = LayoutOptions.Center };

            labelname = new Frame
            {
                CornerRadius = 30f,
                HeightRequest = 60d,
                WidthRequest = 60d,
                BackgroundColor = Color.FromRgb(246, 176, 42),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            Grid.SetColumn(labelname, 0);

            name_label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(name_label, 0);
            name_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            labelname.Content = name_label;
            initialsStack.Children.Add(labelname);
            headerStack.Children.Add(initialsStack);

            Submittor = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Submittor.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options");
            headerStack.Children.Add(Submittor);

            SubmittorId = new Label { HorizontalTextAlignment = TextAlignment.Center };
            SubmittorId.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerStack.Children.Add(SubmittorId);

            Line_labelHeading = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Line_labelHeading.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_norm");
            headerStack.Children.Add(Line_labelHeading);

            headerGrid.Children.Add(headerStack);
            pageGrid.Children.Add(headerGrid);

            // Content
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            var scrollView = new ScrollView { IsClippedToBounds = true };
            var contentStack = new StackLayout();

            SOLineView = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var lineGrid = new Grid { RowSpacing = 10d };
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            lineGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            lineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Line_label = new Label();
            Grid.SetRow(Line_label, 0);
            Grid.SetColumnSpan(Line_label, 2);
            Line_label.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            lineGrid.Children.Add(Line_label);

            SOStatus = new Label { Text = "SO Status" };
            Grid.SetRow(SOStatus, 1);
            Grid.SetColumn(SOStatus, 0);
            SOStatus.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Normal");
            lineGrid.Children.Add(SOStatus);

            var statusStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(statusStack, 1);
            Grid.SetColumn(statusStack, 1);
            var statusValue = new Label();
            statusValue.SetBinding(Label.TextProperty, "SOFinLine.SO_Status");
            statusValue.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            statusStack.Children.Add(statusValue);
            lineGrid.Children.Add(statusStack);

            EduQuali = new Label { Text = "Educational Qualification" };
            Grid.SetRow(EduQuali, 2);
            Grid.SetColumn(EduQuali, 0);
            EduQuali.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Normal");
            lineGrid.Children.Add(EduQuali);

            var qualificationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(qualificationStack, 2);
            Grid.SetColumn(qualificationStack, 1);
            var qualificationValue = new Label { HorizontalTextAlignment = TextAlignment.End };
            qualificationValue.SetBinding(Label.TextProperty, "SOFinLine.EduQualification");
            qualificationValue.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            qualificationStack.Children.Add(qualificationValue);
            lineGrid.Children.Add(qualificationStack);

            JobCode = new Label { Text = "Job Code" };
            Grid.SetRow(JobCode, 3);
            Grid.SetColumn(JobCode, 0);
            JobCode.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Normal");
            lineGrid.Children.Add(JobCode);

            var jobCodeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(jobCodeStack, 3);
            Grid.SetColumn(jobCodeStack, 1);
            var jobCodeValue = new Label { HorizontalTextAlignment = TextAlignment.End };
            jobCodeValue.SetBinding(Label.TextProperty, "SOFinLine.JobCodeDescr");
            jobCodeValue.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            jobCodeStack.Children.Add(jobCodeValue);
            lineGrid.Children.Add(jobCodeStack);

            var jobDescriptionStack = new StackLayout();
            Grid.SetRow(jobDescriptionStack, 4);
            Grid.SetColumn(jobDescriptionStack, 0);
            Grid.SetColumnSpan(jobDescriptionStack, 2);

            JOBDESC = new Grid { BackgroundColor = JalveTo.Style.BackgroundColor_LightGreen };
            JOBDESC.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            JOBDESC.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            JOBDESC.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            JOBDESC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            JOBDESC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var jobDescriptionTitle = new Label { Text = "Job Description" };
            Grid.SetRow(jobDescriptionTitle, 0);
            Grid.SetColumnSpan(jobDescriptionTitle, 2);
            jobDescriptionTitle.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black");
            jobDescriptionTitle.HorizontalOptions = LayoutOptions.Start;
            JOBDESC.Children.Add(jobDescriptionTitle);

            var jobDescriptionValue = new Label();
            Grid.SetRow(jobDescriptionValue, 1);
            Grid.SetColumnSpan(jobDescriptionValue, 2);
            jobDescriptionValue.SetBinding(Label.TextProperty, "SOFinLine.JobDescription");
            jobDescriptionValue.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
            jobDescriptionValue.HorizontalOptions = LayoutOptions.Start;
            JOBDESC.Children.Add(jobDescriptionValue);

            ViewMore = new StackLayout();
            Grid.SetRow(ViewMore, 2);
            Grid.SetColumnSpan(ViewMore, 2);
            View_More1 = new Label
            {
                Text = "View More",
                HorizontalTextAlignment = TextAlignment.End
            };
            View_More1.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
            ViewMore.Children.Add(View_More1);
            JOBDESC.Children.Add(ViewMore);

            jobDescriptionStack.Children.Add(JOBDESC);
            lineGrid.Children.Add(jobDescriptionStack);

            SOLineView.Children.Add(lineGrid);
            contentStack.Children.Add(SOLineView);

            SOLineView1 = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var competencyGrid = new Grid { RowSpacing = 10d };
            competencyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            competencyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            competencyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var carouselGrid = new Grid { HeightRequest = 210d };
            Grid.SetRow(carouselGrid, 0);
            Grid.SetColumnSpan(carouselGrid, 2);

            competencyview = new CarouselView();
            competencyview.SetBinding(ItemsView.ItemsSourceProperty, "SOFinLine.CompetencyDetails");
            var competencyTemplate = new DataTemplate();
            var templateLoader = new CompetencyItemTemplate
            {
                parentValues = new object[]
                {
                    competencyTemplate, competencyview, carouselGrid, competencyGrid, SOLineView1,
                    contentStack, scrollView, contentGrid, pageGrid, this
                },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)competencyTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            competencyview.ItemTemplate = competencyTemplate;
            carouselGrid.Children.Add(competencyview);

            competencyGrid.Children.Add(carouselGrid);
            SOLineView1.Children.Add(competencyGrid);
            contentStack.Children.Add(SOLineView1);

            scrollView.Content = contentStack;
            contentGrid.Children.Add(scrollView);
            pageGrid.Children.Add(contentGrid);

            // Offline notice
            var noInternetGrid = new Grid();
            Grid.SetRow(noInternetGrid, 1);
            noInternetGrid.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");

            var noInternetLayout = new CurvedLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            var noInternetLabel = new Label { Text = "No Internet Available" };
            noInternetLabel.SetBinding(VisualElement.IsVisibleProperty, "NoInternet");
            noInternetLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_gray_1");
            noInternetLabel.VerticalOptions = LayoutOptions.Center;
            noInternetLabel.HorizontalTextAlignment = TextAlignment.Center;
            noInternetLabel.Margin = new Thickness(0, 30, 0, 10);
            noInternetLayout.Children.Add(noInternetLabel);
            noInternetGrid.Children.Add(noInternetLayout);
            pageGrid.Children.Add(noInternetGrid);

            // Busy indicator
            Spinner = new ActivityIndicator();
            Grid.SetRowSpan(Spinner, 2);
            Spinner.SetBinding(ActivityIndicator.IsRunningProperty, "OperationInProgress");
            Spinner.SetBinding(VisualElement.IsVisibleProperty, "OperationInProgress");
            Spinner.Color = JalveTo.Style.BrandColor;
            Spinner.HorizontalOptions = LayoutOptions.Center;
            Spinner.VerticalOptions = LayoutOptions.Center;
            pageGrid.Children.Add(Spinner);

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            void RegisterName(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }
            RegisterName("root", this);
            RegisterName("Background", Background);
            RegisterName("labelname", labelname);
            RegisterName("name_label", name_label);
            RegisterName("Submittor", Submittor);
            RegisterName("SubmittorId", SubmittorId);
            RegisterName("Line_labelHeading", Line_labelHeading);
            RegisterName("SOLineView", SOLineView);
            RegisterName("Line_label", Line_label);
            RegisterName("SOStatus", SOStatus);
            RegisterName("EduQuali", EduQuali);
            RegisterName("JobCode", JobCode);
            RegisterName("JOBDESC", JOBDESC);
            RegisterName("ViewMore", ViewMore);
            RegisterName("View_More1", View_More1);
            RegisterName("SOLineView1", SOLineView1);
            RegisterName("competencyview", competencyview);
            RegisterName("Spinner", Spinner);

            Content = pageGrid;
        }
    }
}
