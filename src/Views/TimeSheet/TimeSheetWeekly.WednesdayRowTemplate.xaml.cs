/*
 * Builds the cell shown for each entry of a weekly timesheet list. Each cell is a card with a thin
 * colored edge line and a five-row grid holding project, task, category, billable flag, status,
 * comment icon, start and end times, and duration. Every control is bound by property name to the
 * row's data object, and taps, focus and edit events go to handlers on root. Grid definitions and
 * the converter come from GetStaticResource, which searches parentValues before the application
 * dictionary. Styles, colors and images are dynamic resources, so they follow later changes to
 * those keys.
 */
using Xamarin.Essentials;
using JalveTo.Views.Navigation;
using JalveTo.Services;
using JalveTo.Models.TimeSheet;
using JalveTo.Resources;
using JalveTo.Strings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {
        private sealed partial class WeeklyEntryTemplate
        {
            /// <summary>
            /// Creates a new ViewCell and a new control tree on every call, so no row shares
            /// controls or event subscriptions with another. Grid rows are 0 project, 1 task, 2
            /// category, 3 billable/status/comments and 4 start/end/duration. Column 0 holds
            /// captions and columns 1 and 2 hold inputs. The cell is returned as object, with its
            /// binding context left to be set by whoever hosts it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // The whole cell's enabled state follows the row's IsEditable value. The pickers
                // further down have their own IsEditablePicker binding as well.
                cell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

                var card = new Frame
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 5, 0, 5)
                };
                // Dynamic resources are looked up by key and re-applied if the dictionary entry is
                // replaced later. Static lookups through GetStaticResource are read once, when the
                // cell is built.
                card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

                var outerStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent
                };

                var lineBox = new BoxView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    WidthRequest = 3
                };
                // A 3-unit-wide BoxView placed before the grid in the horizontal stack draws a
                // colored stripe down the card's left edge.
                lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                outerStack.Children.Add(lineBox);

                var mainGrid = new Grid
                {
                    Padding = new Thickness(5, 10, 5, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Both definition collections are cast directly from the resource. A key that
                // holds another type makes the cast throw while the cell is being built.
                mainGrid.ColumnDefinitions = (ColumnDefinitionCollection)GetStaticResource("MyColumnSUBDefinitionCollection");
                mainGrid.RowDefinitions = (RowDefinitionCollection)GetStaticResource("MyRowSUBDefinitionCollection");

                // Project
                var projectLabel = new Label
                {
                    Text = "Project ID ",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(projectLabel, 0);
                Grid.SetColumn(projectLabel, 0);
                projectLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                mainGrid.Children.Add(projectLabel);

                // The 30-unit right margin keeps the project controls clear of the 28-unit-wide
                // remove stack, which sits in column 2 across rows 0 and 1.
                var projectGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 30, 0)
                };
                Grid.SetRow(projectGrid, 0);
                Grid.SetColumn(projectGrid, 1);
                Grid.SetColumnSpan(projectGrid, 2);
                // Uses a single auto-height row with a star column for the entry and an auto
                // column for the search icon, so the icon takes only its own width.
                projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var projectEntry = new RoundedEntry
                {
                    Placeholder = "Select Project",
                    HeightRequest = 37,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(projectEntry, 0);
                Grid.SetColumn(projectEntry, 0);
                Grid.SetColumnSpan(projectEntry, 2);
                // Entry.Text binds two-way by default, so the row's projectId both fills the entry
                // and receives its text.
                projectEntry.SetBinding(Entry.TextProperty, "projectId");
                // GetNamedSize is given the control itself so the platform returns the small font
                // size suited to that control type.
                projectEntry.FontSize = Device.GetNamedSize(NamedSize.Small, projectEntry);
                projectGrid.Children.Add(projectEntry);

                // An empty label is laid over the entry in the same cells and added after it, so
                // it sits on top and receives the taps. Selecting a project therefore runs through
                // ProjectType_W_Tapped rather than typing into the entry.
                var projectOverlay = new Label
                {
                    Margin = new Thickness(1),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(projectOverlay, 0);
                Grid.SetColumn(projectOverlay, 0);
                Grid.SetColumnSpan(projectOverlay, 2);
                // The overlay's background is bound to the row's TransperantBackgroundColor
                // property, unlike the stacks below, which take that key as a dynamic resource.
                projectOverlay.SetBinding(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
                var projectTap = new TapGestureRecognizer();
                projectTap.Tapped += root.ProjectType_W_Tapped;
                projectOverlay.GestureRecognizers.Add(projectTap);
                projectGrid.Children.Add(projectOverlay);

                var searchImage = new Image
                {
                    HeightRequest = 25,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(searchImage, 0);
                Grid.SetColumn(searchImage, 1);
                searchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
                projectGrid.Children.Add(searchImage);

                mainGrid.Children.Add(projectGrid);

                // Category
                var categoryLabel = new Label
                {
                    Text = "Category ",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The category row is 2, placed after task in row 1, even though category is
                // created first. The order of creation does not decide the visual order; the row
                // numbers do.
                Grid.SetRow(categoryLabel, 2);
                Grid.SetColumn(categoryLabel, 0);
                categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                mainGrid.Children.Add(categoryLabel);

                var categoryPicker = new RoundedPicker
                {
                    Title = "Select type",
                    HeightRequest = 37,
                    Margin = new Thickness(0, 0, 30, 0)
                };
                // ItemsSource and SelectedItem both bind to the row. The SelectedItem binding is
                // set after ItemsSource so the selection can be matched against a list that
                // already exists.
                categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
                // Focused fires when the picker opens. This gives root a chance to react before
                // the user chooses a category.
                categoryPicker.Focused += root.CategoryPicker_W_FocusedEvent;
                categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
                categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
                Grid.SetRow(categoryPicker, 2);
                Grid.SetColumn(categoryPicker, 1);
                Grid.SetColumnSpan(categoryPicker, 2);
                categoryPicker.FontSize = Device.GetNamedSize(NamedSize.Small, categoryPicker);
                mainGrid.Children.Add(categoryPicker);

                // Remove row
                var removeStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = 28,
                    Margin = new Thickness(1, 0, 0, 0)
                };
                // Spans rows 0 and 1 in column 2, so a single tap target sits beside both the
                // project and task controls.
                Grid.SetRow(removeStack, 0);
                Grid.SetRowSpan(removeStack, 2);
                Grid.SetColumn(removeStack, 2);
                removeStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
                var removeTap = new TapGestureRecognizer();
                removeTap.Tapped += root.AddMoreW_Tapped;
                // CommandParameter bound to "." passes the whole row object, so the handler knows
                // which entry was tapped without a separate identifier.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                removeStack.GestureRecognizers.Add(removeTap);

                var removeImage = new Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Margin = new Thickness(0, 0, 0, 2),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(removeImage, 2);
                removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
                removeStack.Children.Add(removeImage);
                mainGrid.Children.Add(removeStack);

                // Task
                var taskLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The task caption is bound to TaskText instead of fixed text, so each row can
                // show its own label.
                taskLabel.SetBinding(Label.TextProperty, "TaskText");
                Grid.SetRow(taskLabel, 1);
                Grid.SetColumn(taskLabel, 0);
                taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                mainGrid.Children.Add(taskLabel);

                var taskPicker = new RoundedPicker
                {
                    HeightRequest = 37,
                    Margin = new Thickness(0, 0, 30, 0)
                };
                // The picker title is bound to TaskPlaceholder, so each row can show its own
                // placeholder text.
                taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
                taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
                taskPicker.Focused += root.Task_W_FocusedEvent;
                // The picker subscribes to both Focused and SelectedIndexChanged. The second
                // handler runs on each change of the chosen item, including changes made through
                // the SelectedTask binding.
                taskPicker.SelectedIndexChanged += root.TaskPicker_W_FocusedEvent;
                taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
                taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
                Grid.SetRow(taskPicker, 1);
                Grid.SetColumn(taskPicker, 1);
                Grid.SetColumnSpan(taskPicker, 2);
                taskPicker.FontSize = Device.GetNamedSize(NamedSize.Small, taskPicker);
                mainGrid.Children.Add(taskPicker);

                // Billable
                var billableLabel = new Label
                {
                    Text = "Billable",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(billableLabel, 3);
                Grid.SetColumn(billableLabel, 0);
                billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                mainGrid.Children.Add(billableLabel);

                // The "WList" argument is passed to CheckBoxContentView's constructor as is.
                // AllowTapProperty is set to true just below so the box reacts to taps.
                var billableCheckBox = new CheckBoxContentView("WList")
                {
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetRow(billableCheckBox, 3);
                Grid.SetColumn(billableCheckBox, 1);
                // The binding is made two-way explicitly so that checking the box writes back to
                // IsBillableTM.
                billableCheckBox.SetBinding(CheckBoxContentView.IsCheckedProperty, new Binding("IsBillableTM", BindingMode.TwoWay));
                billableCheckBox.SetValue(CheckBoxContentView.AllowTapProperty, true);
                mainGrid.Children.Add(billableCheckBox);

                // Status
                var statusLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(27, 0, 37, 0)
                };
                // Text and text color both read timeEntryStatus. The color goes through the
                // TimesheetConverter resource, so the same status string decides both what is
                // shown and how it is colored.
                statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
                Grid.SetRow(statusLabel, 3);
                Grid.SetColumn(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 2);
                statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                // The converter is fetched once through GetStaticResource when the cell is built.
                // A missing key throws at that point, not at binding time.
                statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: (IValueConverter)GetStaticResource("TimesheetConverter")));
                mainGrid.Children.Add(statusLabel);

                // Comments
                var commentsStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // The comments tap target shares row 3 with the billable box and the status label.
                // The status label spans columns 1–2, and its 37-unit right margin leaves room for
                // this column-2 stack.
                Grid.SetRow(commentsStack, 3);
                Grid.SetColumn(commentsStack, 2);
                commentsStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
                var commentsTap = new TapGestureRecognizer();
                commentsTap.Tapped += root.CommentsW_Tapped;
                // As with remove, the whole row object is passed to CommentsW_Tapped.
                commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                commentsStack.GestureRecognizers.Add(commentsTap);

                var commentsImage = new Image
                {
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The icon is bound to the row's CommentsImg, so it can differ per row, for
                // example to show that a comment exists.
                commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
                commentsStack.Children.Add(commentsImage);
                mainGrid.Children.Add(commentsStack);

                // Start time
                var startStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 60,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                // Start, end and duration each fill one column of row 4. Each is a vertical stack
                // with a caption over its input.
                Grid.SetRow(startStack, 4);
                Grid.SetColumn(startStack, 0);
                startStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                var startLabel = new Label
                {
                    Text = "Start ",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                startLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                startStack.Children.Add(startLabel);

                // A light-gray stack with 1-unit padding around a white inner stack draws a 1-unit
                // border around the time picker and its icon.
                var startBorder = new StackLayout
                {
                    HeightRequest = 38,
                    Padding = new Thickness(1),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                startBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

                var startInner = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5),
                    HeightRequest = 28
                };
                startInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

                var startTimePicker = new BorderlessTimePicker
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 25
                };
                // TimePicker.Time binds two-way by default, so a picked time is written back to
                // StartTime.
                startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
                startTimePicker.Focused += root.StartTimePicker_Focused;
                // PropertyChanged fires for every property change on the picker, not only Time.
                // The shared handler receives both the start and end pickers as sender.
                startTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
                // The 24-hour format shows 14:05 rather than 2:05 PM.
                startTimePicker.Format = "HH:mm";
                startInner.Children.Add(startTimePicker);

                var startImage = new Image
                {
                    HeightRequest = 25,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(-5, 0, 1, 0)
                };
                startImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
                var startImageTap = new TapGestureRecognizer();
                startImageTap.Tapped += root.StartTimePicker_ImageTapped;
                // Only RowId is passed here, not the whole row object as in remove and comments.
                startImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
                startImage.GestureRecognizers.Add(startImageTap);
                startInner.Children.Add(startImage);

                startBorder.Children.Add(startInner);
                startStack.Children.Add(startBorder);
                mainGrid.Children.Add(startStack);

                // End time
                var endStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 60,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                Grid.SetRow(endStack, 4);
                Grid.SetColumn(endStack, 1);
                endStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                var endLabel = new Label
                {
                    Text = "End ",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                endLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                endStack.Children.Add(endLabel);

                var endBorder = new StackLayout
                {
                    HeightRequest = 38,
                    Padding = new Thickness(1),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                endBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

                var endInner = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5),
                    HeightRequest = 28,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                endInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

                // Unlike the start picker, this one sets its layout options after construction and
                // leaves VerticalOptions at the default. HeightRequest and HorizontalOptions match
                // the start picker.
                var endTimePicker = new BorderlessTimePicker();
                endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
                endTimePicker.Focused += root.EndTimePicker_Focused;
                endTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
                endTimePicker.HeightRequest = 25;
                endTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
                endTimePicker.Format = "HH:mm";
                endInner.Children.Add(endTimePicker);

                var endImage = new Image
                {
                    HeightRequest = 25,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(-5, 0, 1, 0)
                };
                endImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
                var endImageTap = new TapGestureRecognizer();
                // The end icon subscribes to the same StartTimePicker_ImageTapped handler and
                // passes the same RowId parameter as the start icon. From the arguments alone, the
                // handler cannot tell which of the two was tapped.
                endImageTap.Tapped += root.StartTimePicker_ImageTapped;
                endImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
                endImage.GestureRecognizers.Add(endImageTap);
                endInner.Children.Add(endImage);

                endBorder.Children.Add(endInner);
                endStack.Children.Add(endBorder);
                mainGrid.Children.Add(endStack);

                // Duration
                var durationStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Orientation = StackOrientation.Vertical,
                    HeightRequest = 58,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                Grid.SetRow(durationStack, 4);
                Grid.SetColumn(durationStack, 2);
                durationStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                var durationLabel = new Label
                {
                    Text = "Duration ",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                durationLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                durationStack.Children.Add(durationLabel);

                // A numeric keyboard limits what most platforms offer for input. The bound string
                // still passes through unchanged, so the row property receives the raw text.
                var durationEntry = new RoundedEntry
                {
                    Keyboard = Keyboard.Numeric,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 40
                };
                durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
                // IsRoundedProperty is set to false, so this entry is drawn without the rounded
                // style that the project entry uses.
                durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
                // The handler runs when focus leaves the field, not on each keystroke. The
                // TotalWorkdurationString binding is updated as the text changes.
                durationEntry.Unfocused += root.Duration_W_UnFocused;
                durationStack.Children.Add(durationEntry);
                mainGrid.Children.Add(durationStack);

                // The order of assembly is grid into the outer stack beside the edge line, then
                // the stack into the card, then the card into the cell.
                outerStack.Children.Add(mainGrid);
                card.Content = outerStack;
                cell.View = card;
                return cell;
            }

            /// <summary>
            /// Searches parentValues in order and returns the value of the first VisualElement
            /// whose own Resources contain the key. Earlier entries therefore shadow later ones and
            /// the application dictionary. Entries that are not VisualElements, or have null
            /// Resources, are skipped.
            /// </summary>
            private object GetStaticResource(string key)
            {
                // When parentValues is null, the search skips straight to the application-level
                // dictionary.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // This is the fallback when no parent holds the key. The ResourceDictionary
                // indexer throws for a missing key, so an unknown key fails here instead of
                // returning null.
                return Application.Current.Resources[key];
            }
        }
    }
}
