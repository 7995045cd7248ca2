/*
 * Shows one pending order header with a carousel of its lines and the distributions of the current
 * line, and lets the user approve or reject it with a comment. The constructor wraps the header in
 * an SOFinApprovalViewModel, and a handler on the line carousel keeps the view model's current
 * line and distribution count in step with the carousel position. The arrow handlers move the two
 * carousels one step at a time, bounded by linecount and distcount. Approving or rejecting sets
 * Action and Comments on the view model, awaits SetFinSOApproval, then swaps the detail views for
 * the done view. LineTemplate builds each line card in code and reaches the page's view model
 * through its root field.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace JalveTo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SOFinDetailPage : ContentPage
    {
        private SOFinDetailPage root;
        private Image Background;
        private Label name_label, SubmittedDt, Claim_label, PID, Customer_Name, fullfill_status, HrngMgr, HrngReason;
        private CurvedLayout SOFinView, SOFinView1, SOLineView2, SOFinView2, DoneHt;
        private Grid GridClicked, DoneView;
        private CarouselView lineview, distview;
        private PlaceholderEditor CommentBox;
        private Button Action_Reject, Action_Approve;
        private ActivityIndicator Spinner;

        private sealed partial class DistributionItemTemplate
        {
            internal SOFinDetailPage root;
        }

        /// <summary>
        /// One order line: its number out of the count, the line arrows, job code, status and
        /// update date; tapping the details or "ViewMore..." opens the line.
        /// </summary>
        private sealed class LineTemplate
        {
            internal SOFinDetailPage root;

            /// <summary>
            /// Builds a four-column grid: row 0 holds LineItem across columns 0 to 2 and "LineNbr /
            /// total" in column 3; row 1 holds the left arrow, captions, values and right arrow;
            /// row 2 holds "ViewMore..." across all four columns. Bindings with no source read the
            /// line item, while the total and arrows read the page, so root must be set before this
            /// runs because its handlers and binding context are used here.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid { RowSpacing = 10 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.Children.Add(Text("LineItem", "FontSize_Options_black"), 0, 3, 0, 1);
                var count = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand };
                count.Children.Add(Text("LineNbr", "FontSize_Options_Normal_gray"));
                count.Children.Add(new Label { Text = "/" });
                // The label's context is the page, so the path goes through the page's
                // BindingContext to the view model's LineNumCount.
                var total = Text("BindingContext.LineNumCount", "FontSize_Options_Normal_gray");
                total.BindingContext = root;
                count.Children.Add(total);
                grid.Children.Add(count, 3, 0);
                grid.Children.Add(Arrow("BindingContext.LeftArrow", root.OnTappedLineLeft), 0, 1);
                var captions = new StackLayout();
                var values = new StackLayout();
                captions.Children.Add(new Label { Text = "Job Code" });
                captions.Children.Add(new Label { Text = "SO Status" });
                captions.Children.Add(new Label { Text = "Updated Date" });
                values.Children.Add(Text("JobCode", "FontSize_Options_black_Normal"));
                values.Children.Add(Text("SO_Status", "FontSize_Options_black_Normal"));
                values.Children.Add(Text("LastUpdatedDate", "FontSize_Options_black_Normal"));
                grid.Children.Add(captions, 1, 1);
                grid.Children.Add(values, 2, 1);
                grid.Children.Add(Arrow("BindingContext.RightArrow", root.OnTappedLineRight), 3, 1);
                var viewMore = new Label { Text = "ViewMore...", HorizontalOptions = LayoutOptions.End };
                viewMore.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_Highlighted");
                var tap = new TapGestureRecognizer();
                tap.Tapped += root.ClickedMore;
                viewMore.GestureRecognizers.Add(tap);
                grid.Children.Add(viewMore, 0, 4, 2, 3);
                return grid;
            }

            /// <summary>
            /// Binds the label's text to a path on its inherited context and applies a style as a
            /// dynamic resource, so a style replaced at runtime restyles the label.
            /// </summary>
            Label Text(string path, string style)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(VisualElement.StyleProperty, style);
                return label;
            }

            /// <summary>
            /// The image's context is the page, so paths such as "BindingContext.LeftArrow" reach
            /// the view model; the source string goes through the app's "Base64ToImage" converter,
            /// and visibility follows IsLineNum.
            /// </summary>
            View Arrow(string imagePath, System.EventHandler tapped)
            {
                var image = new Image { HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center, BindingContext = root };
                image.SetBinding(Image.SourceProperty, new Binding(imagePath, converter: (IValueConverter)Application.Current.Resources["Base64ToImage"]));
                image.SetBinding(VisualElement.IsVisibleProperty, "BindingContext.IsLineNum");
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                image.GestureRecognizers.Add(tap);
                return image;
            }
        }

        /// <summary>
        /// distcount bounds the distribution arrows and is refreshed whenever the current line
        /// changes; linecount is set once in the constructor.
        /// </summary>
        int distcount;
        int currentPosition, distPosition;
        int linecount, linePosition;
        /// <summary>
        /// Set while ClickedMore is pushing a page, so repeated taps during navigation are ignored.
        /// </summary>
        private bool _userTapped;

        
        /// <summary>
        /// Null whenever BindingContext holds anything other than an SOFinApprovalViewModel.
        /// </summary>
        public JalveTo.ViewModels.SOFinApprovalViewModel ViewModel => BindingContext as JalveTo.ViewModels.SOFinApprovalViewModel;
        
        /// <summary>
        /// Reads the line count before InitializeComponent, so a null header or line list fails
        /// here before any view exists.
        /// </summary>
        public SOFinDetailPage(JalveTo.Models.SOFin.SO_HDR result)
        {
            
            linecount = result.SO_LINE_DETAILS.Count;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            
            BindingContext = new JalveTo.ViewModels.SOFinApprovalViewModel() { SOFinPending = result };
            // Runs on every property change of the line carousel, not only Position; for example,
            // moving to position 2 makes line index 2 the current line and sets distcount to that
            // line's distribution count.
            this.lineview.PropertyChanged += delegate
            {
                currentPosition = this.lineview.Position;
                ViewModel.SOFinLine = ViewModel.SOFinPending.SO_LINE_DETAILS[currentPosition];

                distcount = ViewModel.SOFinPending.SO_LINE_DETAILS[currentPosition].SO_DISTRIB_DETAILS.Count;
                ViewModel.DistNumCount = distcount.ToString();
                ViewModel.DistImageShowHide();
            };
            // Called after the view model is bound, so the line arrow state is computed for the
            // header just assigned.
            ViewModel.LineImageShowHide();
            ViewModel.LineNumCount = result.SO_LINE_DETAILS.Count.ToString();
            name_label.Text = result.C_FLName;

        }
        /// <summary>
        /// Resets the distribution carousel to its first item, then syncs the current line and
        /// distribution count from the line carousel's position.
        /// </summary>
        private void DistDetails()
        {
            distview.Position = 0;
            currentPosition = this.lineview.Position;
            JalveTo.Models.SOFin.SO_LINE_DETAILS SoLineList = ViewModel.SOFinPending.SO_LINE_DETAILS[currentPosition];
            ViewModel.SOFinLine = SoLineList;
            distcount = SoLineList.SO_DISTRIB_DETAILS.Count;
            ViewModel.DistNumCount = distcount.ToString();
            ViewModel.DistImageShowHide();
        }
        /// <summary>
        /// Moves back one line, for example from 3 to 2; at position 0 it reassigns 0, so the
        /// carousel stays put.
        /// </summary>
        private void OnTappedLineLeft(object sender, EventArgs e)
        {
            linePosition = this.lineview.Position;
            if (linePosition > 0)
                this.lineview.Position = (linePosition - 1);
            if(linePosition == 0)
                this.lineview.Position = linePosition;
        }
        /// <summary>
        /// Moves forward one line: with linecount 5, position 3 goes to 4, and at 4 it stays.
        /// </summary>
        private void OnTappedLineRight(object sender, EventArgs e)
        {
            linePosition = this.lineview.Position;
            if (linePosition < (linecount - 1))
                this.lineview.Position = (linePosition + 1);
            if (linePosition == (linecount - 1))
                this.lineview.Position = linePosition;
        }
        /// <summary>
        /// Same stepping as the line arrows, applied to the distribution carousel.
        /// </summary>
        private void OnTappedDistLeft(object sender, EventArgs e)
        {
            distPosition = this.distview.Position;
            if (distPosition > 0)
                this.distview.Position = (distPosition - 1);
            if (distPosition == 0)
                this.distview.Position = distPosition;
        }
        /// <summary>
        /// Upper bound is distcount - 1, so with 3 distributions position 2 is the last one
        /// reached.
        /// </summary>
        private void OnTappedDistRight(object sender, EventArgs e)
        {
            distPosition= this.distview.Position;
            if (distPosition < (distcount - 1))
                this.distview.Position = (distPosition + 1);
            if (distPosition == (distcount - 1))
                this.distview.Position = distPosition;
        }

        /// <summary>
        /// Approval asks for confirmation only; the comment box text is passed as it stands, empty
        /// or not.
        /// </summary>
        async void Action_Approve_Clicked(object sender, EventArgs e)
        {
                bool result = await DisplayAlert("Alert", "Are you sure you want to approve this request ?", "OK", "Cancel");

                if (result == true)
                {
                    ViewModel.Action = "A";
                    ViewModel.Comments = CommentBox.Text;
                    await SetFinApprovl();
                    
                }
        }

        async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            string cmt = CommentBox.Text;
            // A blank box, or one still showing the literal "Your Comments", counts as no comment,
            // so rejection cannot go through without one.
            if (string.IsNullOrWhiteSpace(cmt) || cmt == "Your Comments")
            {
                await DisplayAlert("Alert", "Please enter comments", "OK");
            }
            else
            {
                bool result = await DisplayAlert("Alert", "Are you sure you want to reject this request ?", "OK", "Cancel");

                if (result == true)
                {
                    ViewModel.Action = "R";
                    ViewModel.Comments = CommentBox.Text;
                    await SetFinApprovl();

                }
            }
        }
        /// <summary>
        /// The view swap waits for the view model call; if that call throws, the detail views stay
        /// visible and the exception reaches the calling handler.
        /// </summary>
        async Task SetFinApprovl()
        {
            await ViewModel.SetFinSOApproval();
            SOFinView.IsVisible = false;
            SOFinView1.IsVisible = false;
            SOFinView2.IsVisible = false;
            SOLineView2.IsVisible = false;
            DoneView.IsVisible = true;
        }
        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            PlaceholderEditor editor = sender as PlaceholderEditor;
            // On iOS an empty editor is first filled with its placeholder, and the next check then
            // clears it, so the box is empty whenever it gains focus.
            if (string.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }
            if (editor.Text == editor.Placeholder)
            {
                editor.Text = "";
                editor.TextColor = editor.TextColor;
                
            }
        }

        void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // On iOS an empty editor gets its placeholder text and color back on leaving focus,
            // which is why rejection treats placeholder text as no comment.
            PlaceholderEditor editor = sender as PlaceholderEditor;
            if (string.IsNullOrEmpty(editor.Text) && Device.RuntimePlatform == Device.iOS)
            {
                editor.Text = editor.Placeholder;
                editor.TextColor = editor.PlaceholderColor;
            }
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            // Returns to the page that opened this one.
            Navigation.PopAsync();
        }

        async void ClickedMore(object sender, EventArgs e)
        {
            // Ignores taps while a push started by an earlier tap is still under way.
            if (_userTapped) return;
            _userTapped = true;
            currentPosition = this.lineview.Position;
            var ProductSelected = ViewModel.SOFinPending;
            var LineSelected = ViewModel.SOFinPending.SO_LINE_DETAILS[currentPosition];
            
            // Hands the line, its index and the whole header to the line detail page.
            await Navigation.PushAsync(new SOFinLineDetailPage(LineSelected, currentPosition, ProductSelected));
            // Keeps the flag set for half a second after the push, so taps during the page
            // transition do nothing.
            await Task.Delay(500);
            _userTapped = false;
        }
    }
}
