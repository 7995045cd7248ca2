/*
 * Shows one pending SO_HDR for approval. It lets the user step through its competency entries in a
 * carousel, open the job description, and approve or reject with a comment. The page's view model
 * holds the item, the counter text and the arrow flags and images. The carousel template builds
 * each item's grid in code: detail labels bind to the competency entry, while the counter and
 * arrows bind back to the page's view model. Once the view model call finishes, SOView is hidden
 * and DoneView is shown, and Done pops the page.
 */
namespace JalveTo
{
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using System.Threading.Tasks;
    using JalveTo.Models;
    using JalveTo.ViewModels;
    /// <summary>
    /// Page to show details of a SO approval
    /// </summary>
    public partial class SOApprovalDetailPage
    {
        /// <summary>
        /// This is null if BindingContext is ever replaced with something other than a
        /// SOApprovalViewModel; the constructor sets it once.
        /// </summary>
        public SOApprovalViewModel ViewModel => BindingContext as SOApprovalViewModel;

        public SOApprovalDetailPage(SO_HDR item)
        {
            InitializeComponent();
            // The empty title applies to the back button on pages pushed over this one, such as
            // the job description page.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new SOApprovalViewModel { SOPending = item };
            // The template factory runs once per carousel item. Passing the page as root lets
            // arrow taps reach this page's handlers and lets counter bindings reach its view
            // model, and parentValues is searched for static resources before the application.
            competencyview.ItemTemplate = new DataTemplate(new CompetencyTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate);
        }

        /// <summary>
        /// The arrows step the competency matrix; the counter follows the carousel.
        /// </summary>
        private void OnTappedLeft(object sender, EventArgs e)
        {
            // Position stops at 0, but the counter is rewritten anyway; tapping left at position 0
            // leaves Position 0 and ComptencyNum "1".
            if (competencyview.Position > 0)
                competencyview.Position--;
            ViewModel.ComptencyNum = (competencyview.Position + 1).ToString();
        }

        private void OnTappedRight(object sender, EventArgs e)
        {
            // The upper bound is Count - 1. With 3 competencies at Position 2, tapping right keeps
            // Position 2 and the counter reads "3".
            if (competencyview.Position < ViewModel.SOPending.CompetencyDetails.Count - 1)
                competencyview.Position++;
            ViewModel.ComptencyNum = (competencyview.Position + 1).ToString();
        }

        private async void ViewMore_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SORMGJobDescPage(ViewModel.SOPending.JobDescr));
        }

        private async void Action_Approve_Clicked(object sender, EventArgs e)
        {
            // The two-button DisplayAlert returns true only when "OK" is chosen; Cancel leaves the
            // view model untouched.
            if (await DisplayAlert("Alert", "Are you sure you want to approve this request ?", "OK", "Cancel"))
            {
                ViewModel.Action = "A";
                // An approval has no comment check, so Comments may be null or empty here.
                ViewModel.Comments = CommentBox.Text;
                await SetApproval();
            }
        }

        /// <summary>
        /// A rejection needs a comment.
        /// </summary>
        private async void Action_Reject_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty, and in that case no confirmation is asked and
            // nothing is sent.
            if (string.IsNullOrWhiteSpace(CommentBox.Text))
                await DisplayAlert("Alert", "Please enter comments", "OK");
            else if (await DisplayAlert("Alert", "Are you sure you want to reject this request ?", "OK", "Cancel"))
            {
                ViewModel.Action = "R";
                ViewModel.Comments = CommentBox.Text;
                await SetApproval();
            }
        }

        /// <summary>
        /// Views are swapped only after SetSOApproval completes; if that call throws, SOView stays
        /// visible and DoneView stays hidden.
        /// </summary>
        async Task SetApproval()
        {
            await ViewModel.SetSOApproval();
            SOView.IsVisible = false;
            DoneView.IsVisible = true;
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

         private sealed partial class CompetencyTemplate
         {
             /// <summary>
             /// Elements searched in order by FindStaticResource before it falls back to
             /// application resources.
             /// </summary>
             internal object[] parentValues;
             /// <summary>
             /// The page whose tap handlers are wired to the enabled arrows, and which becomes the
             /// BindingContext of the counter and arrow views.
             /// </summary>
             internal SOApprovalDetailPage root;
         }

         private sealed partial class CompetencyTemplate
         {
             /// <summary>
             /// Builds a new grid on each call. Detail value labels keep the item's inherited
             /// binding context, while BindToRoot moves the counter and arrow views onto the page.
             /// The grid gets its own name scope so the Competency caption can be registered by
             /// name.
             /// </summary>
             internal object LoadDataTemplate ()
             {
                 var grid = new Grid { RowSpacing = 10 };
                 var nameScope = new NameScope();
                 NameScope.SetNameScope(grid, nameScope);

                 // Five rows of 35 units: row 0 holds the title and counter, rows 1 to 4 hold
                 // details. The columns are left arrow (Auto), captions (Star), values (Star) and
                 // counter or right arrow (Auto).
                 for (int row = 0; row < 5; row++)
                 {
                     grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
                 }
                 grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                 grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                 grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                 grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                 var title = CreateLabel("Competency Matrix", "FontSize_Options_black");
                 Grid.SetRow(title, 0);
                 Grid.SetColumnSpan(title, 2);
                 grid.Children.Add(title);

                 var counter = new StackLayout
                 {
                     Orientation = StackOrientation.Horizontal,
                     HorizontalOptions = LayoutOptions.EndAndExpand
                 };
                 Grid.SetRow(counter, 0);
                 Grid.SetColumn(counter, 3);
                 var current = CreateLabel(null, "FontSize_Options_Normal_gray");
                 // The "BindingContext." prefix works because BindToRoot makes the page the
                 // label's context, so the counter shows, for example, "2 / 5" from ComptencyNum
                 // and CompetencyCount.
                 BindToRoot(current, Label.TextProperty, "BindingContext.ComptencyNum");
                 counter.Children.Add(current);
                 counter.Children.Add(CreateLabel("/", "FontSize_Options_Normal_gray"));
                 var total = CreateLabel(null, "FontSize_Options_Normal_gray");
                 BindToRoot(total, Label.TextProperty, "BindingContext.CompetencyCount");
                 counter.Children.Add(total);
                 grid.Children.Add(counter);

                 // Each side has an enabled and a disabled arrow in the same cell. Only the
                 // enabled one gets a tap handler, and IsCompetencyNum and IsNotCompetencyNum
                 // decide which one is visible.
                 grid.Children.Add(CreateArrow("BindingContext.IsCompetencyNum", "BindingContext.LeftArrow", 0, root.OnTappedLeft));
                 grid.Children.Add(CreateArrow("BindingContext.IsNotCompetencyNum", "BindingContext.LeftArrowDisabled", 0, null));

                 // AddDetailRow returns the caption label, and only the Competency caption is
                 // registered and given a StyleId when it has none.
                 var competency = AddDetailRow(grid, 1, "Competency", "CompetencyDesc", TextAlignment.End);
                 ((INameScope)nameScope).RegisterName("Competency", competency);
                 if (competency.StyleId == null)
                 {
                     competency.StyleId = "Competency";
                 }
                 AddDetailRow(grid, 2, "Proficiency", "Proficiency", TextAlignment.Start);
                 AddDetailRow(grid, 3, "Importance", "Importance", TextAlignment.Start);
                 AddDetailRow(grid, 4, "Experience", "ReqExperience", TextAlignment.Start);

                 grid.Children.Add(CreateArrow("BindingContext.IsCompetencyNum", "BindingContext.RightArrow", 3, root.OnTappedRight));
                 grid.Children.Add(CreateArrow("BindingContext.IsNotCompetencyNum", "BindingContext.RightArrowDisabled", 3, null));

                 return grid;
             }

             /// <summary>
             /// Places the caption in column 1 and an end-aligned value label in column 2 of the
             /// given row. valuePath is resolved against the inherited item context, not the page.
             /// </summary>
             private Label AddDetailRow(Grid grid, int row, string caption, string valuePath, TextAlignment valueAlignment)
             {
                 var captionLabel = CreateLabel(caption, "FontSize_Options_Normal_gray");
                 Grid.SetRow(captionLabel, row);
                 Grid.SetColumn(captionLabel, 1);
                 grid.Children.Add(captionLabel);

                 var valueStack = new StackLayout
                 {
                     Orientation = StackOrientation.Horizontal,
                     HorizontalOptions = LayoutOptions.EndAndExpand
                 };
                 Grid.SetRow(valueStack, row);
                 Grid.SetColumn(valueStack, 2);
                 var valueLabel = new Label { HorizontalTextAlignment = valueAlignment };
                 valueLabel.SetBinding(Label.TextProperty, valuePath);
                 valueLabel.SetDynamicResource(VisualElement.StyleProperty, "FontSize_Options_black_Normal");
                 valueStack.Children.Add(valueLabel);
                 grid.Children.Add(valueStack);

                 return captionLabel;
             }

             /// <summary>
             /// Arrows always go in row 2, the middle detail row, in the given column. Both the
             /// stack's visibility and the image source are bound through the page, and the image
             /// source is converted with the Base64ToImage resource.
             /// </summary>
             private StackLayout CreateArrow(string visiblePath, string imagePath, int column, EventHandler tapped)
             {
                 var arrowStack = new StackLayout
                 {
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.EndAndExpand
                 };
                 BindToRoot(arrowStack, VisualElement.IsVisibleProperty, visiblePath);
                 Grid.SetRow(arrowStack, 2);
                 Grid.SetColumn(arrowStack, column);

                 var arrow = new Image
                 {
                     HeightRequest = 20,
                     WidthRequest = 20,
                     VerticalOptions = LayoutOptions.Center,
                     HorizontalOptions = LayoutOptions.Center
                 };
                 BindToRoot(arrow, Image.SourceProperty, imagePath, (IValueConverter)FindStaticResource("Base64ToImage"));
                 if (tapped != null)
                 {
                     var tap = new TapGestureRecognizer();
                     tap.Tapped += tapped;
                     arrow.GestureRecognizers.Add(tap);
                 }
                 arrowStack.Children.Add(arrow);
                 return arrowStack;
             }

             /// <summary>
             /// A null text leaves Text unset for labels filled by a binding. The style is a
             /// dynamic resource, so later changes to that resource restyle the label.
             /// </summary>
             private Label CreateLabel(string text, string styleKey)
             {
                 var label = new Label();
                 if (text != null)
                 {
                     label.Text = text;
                 }
                 label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
                 return label;
             }

             /// <summary>
             /// The path is resolved against root, not the view model: "BindingContext.LeftArrow"
             /// reads the page's BindingContext and then its LeftArrow property.
             /// </summary>
             private void BindToRoot(BindableObject target, BindableProperty property, string path, IValueConverter converter = null)
             {
                 target.SetBinding(property, new Binding(path, converter: converter));
                 target.BindingContext = root;
             }

             /// <summary>
             /// Checks each VisualElement in parentValues for the key in its own Resources in
             /// order, then the application resources. If neither has it, a KeyNotFoundException is
             /// thrown, which would stop template creation.
             /// </summary>
             private object FindStaticResource(string key)
             {
                 if (parentValues != null)
                 {
                     foreach (var value in parentValues)
                     {
                         if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                         {
                             return resource;
                         }
                     }
                 }
                 if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationResource))
                 {
                     return applicationResource;
                 }
                 throw new KeyNotFoundException("StaticResource not found for key " + key);
             }
         }
    }
}
