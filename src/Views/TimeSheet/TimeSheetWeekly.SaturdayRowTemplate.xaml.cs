/*
 * Builds, in code, the list cell for one Saturday time entry on the weekly timesheet page.
 * CreateTimeEntryCell nests a ViewCell, a styled Frame card, a horizontal layout with a thin
 * accent strip, and a five-row grid holding project, task, category, billable, status, comments,
 * start, end and duration controls. Each control binds by property name to the cell's binding
 * context, so the row object must expose those names. User actions go to this page's handlers: the
 * remove and comments taps pass the whole row, and the two clock icons pass its RowId.
 * FindStaticResource supplies the grid layouts and the status colour converter, looking in the
 * page first, then the application.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;

using JalveTo.Models;
using JalveTo.Strings;
using JalveTo.ViewModels.TimeSheet;
using JalveTo.Views.Shared;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {

        /// <summary>
        /// Settable text held on the page. The task label in each cell binds a path with the same
        /// name, but that path resolves against the label's own binding context.
        /// </summary>
        public string TaskText { get; set; }

        public TimeSheetWeekly()
        {
            // Loads the page from its XAML, including any resources declared there.
            // FindStaticResource looks in those resources first, so cells should only be built
            // after the constructor has run.
            InitializeComponent();
        }

        /// <summary>
        /// Returns the cell typed as object. Each call builds a fresh tree of controls with its own
        /// event subscriptions, so no control is shared between rows; only looked-up resources are
        /// reused.
        /// </summary>
        private object CreateTimeEntryCell()
        {
            var viewCell = new ViewCell();
            // Disables the whole cell when the row's IsEditable is false. The two pickers also
            // bind IsEditablePicker, so a picker can be turned off while the rest of the row stays
            // enabled.
            viewCell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

            var card = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 5)
            };
            // Uses a dynamic resource, so the card restyles if the "ListViewCard" entry is
            // replaced at run time. A missing key leaves the default style instead of throwing.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var cardLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };

            // Draws a 3-unit-wide coloured strip down the card's left edge, before the grid.
            var lineBox = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 3
            };
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            cardLayout.Children.Add(lineBox);

            // Takes its column and row definitions from static resources. If either key is missing
            // from both the page and the application, FindStaticResource throws and no cell is
            // built. A resource of the wrong type makes the cast throw.
            var entryGrid = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = (ColumnDefinitionCollection)FindStaticResource("MyColumnSUBDefinitionCollection"),
                RowDefinitions = (RowDefinitionCollection)FindStaticResource("MyRowSUBDefinitionCollection")
            };

            // Project
            var projectIdLabel = new Label
            {
                Text = "Project ID ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Grid layout: row 0 holds the project, row 1 the task, row 2 the category, row 3
            // billable, status and comments, and row 4 start, end and duration. Column 0 holds the
            // captions and columns 1–2 hold the inputs.
            Grid.SetRow(projectIdLabel, 0);
            Grid.SetColumn(projectIdLabel, 0);
            projectIdLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(projectIdLabel);

            // The 30-unit right margin leaves room in column 2 for the remove icon, which spans
            // rows 0–1. The category and task pickers use the same margin.
            var projectGrid = new Grid
            {
                Margin = new Thickness(0, 0, 30, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(projectGrid, 0);
            Grid.SetColumn(projectGrid, 1);
            Grid.SetColumnSpan(projectGrid, 2);

            var projectEntry = new RoundedEntry
            {
                Placeholder = "Select Project",
                HeightRequest = 37,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(RoundedEntry))
            };
            // Shows the row's projectId. Typing into the entry is not the intended input: the
            // transparent label added next covers it.
            projectEntry.SetBinding(Entry.TextProperty, "projectId");
            Grid.SetRow(projectEntry, 0);
            Grid.SetColumn(projectEntry, 0);
            Grid.SetColumnSpan(projectEntry, 2);
            projectGrid.Children.Add(projectEntry);

            // A transparent label spans both columns over the project entry, so a tap lands on the
            // label and raises ProjectType_S_Tapped rather than focusing the entry.
            var projectTapLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(projectTapLabel, 0);
            Grid.SetColumn(projectTapLabel, 0);
            Grid.SetColumnSpan(projectTapLabel, 2);
            var projectTap = new TapGestureRecognizer();
            projectTap.Tapped += ProjectType_S_Tapped;
            projectTapLabel.GestureRecognizers.Add(projectTap);
            // Children added later draw above earlier ones in the same grid cell. The order is
            // entry, then tap label, then search icon, so the icon is drawn on top in column 1.
            projectGrid.Children.Add(projectTapLabel);

            var searchImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            searchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
            Grid.SetRow(searchImage, 0);
            Grid.SetColumn(searchImage, 1);
            projectGrid.Children.Add(searchImage);

            entryGrid.Children.Add(projectGrid);

            // Category
            var categoryLabel = new Label
            {
                Text = "Category ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(categoryLabel, 2);
            Grid.SetColumn(categoryLabel, 0);
            categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(categoryLabel);

            var categoryPicker = new RoundedPicker
            {
                Title = "Select type",
                HeightRequest = 37,
                Margin = new Thickness(0, 0, 30, 0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(RoundedPicker))
            };
            // Items come from the row's Category, and the selection goes to SelectedCategory,
            // which is a two-way binding by default for Picker.SelectedItem. ItemsSource is bound
            // before SelectedItem, which lets a preselected value match an existing item.
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
            categoryPicker.Focused += CategoryPicker_S_FocusedEvent;
            categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
            categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            Grid.SetRow(categoryPicker, 2);
            Grid.SetColumn(categoryPicker, 1);
            Grid.SetColumnSpan(categoryPicker, 2);
            entryGrid.Children.Add(categoryPicker);

            // Remove row
            var removeStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 28,
                Margin = new Thickness(1, 0, 0, 0)
            };
            removeStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            // Spans rows 0 and 1 in column 2, giving one tall tap target beside both the project
            // and task inputs.
            Grid.SetRow(removeStack, 0);
            Grid.SetRowSpan(removeStack, 2);
            Grid.SetColumn(removeStack, 2);
            var removeTap = new TapGestureRecognizer();
            // The tap goes to AddMoreS_Tapped. The "." binding makes the CommandParameter the
            // whole row object, so the handler can tell which row's remove icon was tapped.
            removeTap.Tapped += AddMoreS_Tapped;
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
            removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
            Grid.SetColumn(removeImage, 2);
            removeStack.Children.Add(removeImage);
            entryGrid.Children.Add(removeStack);

            // Task
            var taskLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The task caption is not fixed text. It shows the row's TaskText, so each row can
            // label this field differently.
            taskLabel.SetBinding(Label.TextProperty, "TaskText");
            Grid.SetRow(taskLabel, 1);
            Grid.SetColumn(taskLabel, 0);
            taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(taskLabel);

            var taskPicker = new RoundedPicker
            {
                HeightRequest = 37,
                Margin = new Thickness(0, 0, 30, 0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(RoundedPicker))
            };
            // The picker's title, items and selection all come from the row: TaskPlaceholder,
            // TaskList and SelectedTask.
            taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
            taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
            taskPicker.Focused += Task_S_FocusedEvent;
            // Two different events are wired here. Focusing runs Task_S_FocusedEvent, while any
            // change of the selected index, including one caused by the SelectedTask binding, runs
            // TaskPicker_S_FocusedEvent.
            taskPicker.SelectedIndexChanged += TaskPicker_S_FocusedEvent;
            taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
            taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            Grid.SetRow(taskPicker, 1);
            Grid.SetColumn(taskPicker, 1);
            Grid.SetColumnSpan(taskPicker, 2);
            entryGrid.Children.Add(taskPicker);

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
            entryGrid.Children.Add(billableLabel);

            // The billable check box binds IsBillableTM two-way, so a tap writes straight back to
            // the row. AllowTap must be true for taps to toggle it.
            var billableCheckBox = new CheckBoxContentView("SList")
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(billableCheckBox, 3);
            Grid.SetColumn(billableCheckBox, 1);
            billableCheckBox.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsBillableTM", BindingMode.TwoWay);
            billableCheckBox.SetValue(CheckBoxContentView.AllowTapProperty, true);
            entryGrid.Children.Add(billableCheckBox);

            // Status
            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(27, 0, 37, 0)
            };
            // The same timeEntryStatus value sets both the text and, through "TimesheetConverter",
            // the text colour. That converter is looked up when the cell is built and throws if it
            // is missing.
            statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
            Grid.SetRow(statusLabel, 3);
            Grid.SetColumn(statusLabel, 1);
            Grid.SetColumnSpan(statusLabel, 2);
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: (IValueConverter)FindStaticResource("TimesheetConverter")));
            entryGrid.Children.Add(statusLabel);

            // Comments
            var commentsStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(commentsStack, 3);
            Grid.SetColumn(commentsStack, 2);
            commentsStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var commentsTap = new TapGestureRecognizer();
            commentsTap.Tapped += CommentsS_Tapped;
            // Like the remove icon, passes the whole row to CommentsS_Tapped. The icon itself
            // comes from the row's CommentsImg, so each row can show a different comments state.
            commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            commentsStack.GestureRecognizers.Add(commentsTap);

            var commentsImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
            commentsStack.Children.Add(commentsImage);
            entryGrid.Children.Add(commentsStack);

            // Start time
            var startStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 0, 5)
            };
            // Start, end and duration share row 4, one per column. Each sits in a vertical stack
            // with a caption above a bordered input, and the light-grey outer stack with 1-unit
            // padding forms the border around the white inner stack.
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
            // StartTime is bound to TimePicker.Time, which is two-way by default, so a picked time
            // goes back to the row. The "HH:mm" format shows 24-hour time, so quarter past one in
            // the afternoon appears as 13:15.
            startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
            startTimePicker.Focused += StartTimePicker_Focused;
            // PropertyChanged fires for every property on the picker, not only Time, so
            // MyTimePicker_PropertyChanged is called for layout and focus changes as well as new
            // times.
            startTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            startTimePicker.Format = "HH:mm";
            startInner.Children.Add(startTimePicker);

            var startTimeImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-5, 0, 1, 0)
            };
            startTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var startTimeTap = new TapGestureRecognizer();
            startTimeTap.Tapped += StartTimePicker_ImageTapped;
            // The clock icon passes only the row's RowId, not the row object, to
            // StartTimePicker_ImageTapped.
            startTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            startTimeImage.GestureRecognizers.Add(startTimeTap);
            startInner.Children.Add(startTimeImage);

            startBorder.Children.Add(startInner);
            startStack.Children.Add(startBorder);
            entryGrid.Children.Add(startStack);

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

            var endTimePicker = new BorderlessTimePicker();
            // This picker mirrors the start picker: it binds EndTime, uses its own focus handler
            // and shares MyTimePicker_PropertyChanged with the start picker.
            endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
            endTimePicker.Focused += EndTimePicker_Focused;
            endTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            endTimePicker.HeightRequest = 25;
            endTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
            endTimePicker.Format = "HH:mm";
            endInner.Children.Add(endTimePicker);

            var endTimeImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-5, 0, 1, 0)
            };
            endTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var endTimeTap = new TapGestureRecognizer();
            // This icon is wired to the same handler as the start icon, with the same RowId
            // parameter, so the handler receives nothing that tells it which of the two icons was
            // tapped.
            endTimeTap.Tapped += StartTimePicker_ImageTapped;
            endTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            endTimeImage.GestureRecognizers.Add(endTimeTap);
            endInner.Children.Add(endTimeImage);

            endBorder.Children.Add(endInner);
            endStack.Children.Add(endBorder);
            entryGrid.Children.Add(endStack);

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

            var durationEntry = new RoundedEntry
            {
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 40
            };
            // The duration text binds TotalWorkdurationString, which is two-way by default for
            // Entry.Text. The numeric keyboard limits the on-screen keys, not the text itself.
            // Duration_S_UnFocused runs when the user leaves the field, after the typed value has
            // been pushed to the row.
            durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
            // Sets the custom entry's IsRounded flag to false, unlike the rounded project entry.
            durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
            durationEntry.Unfocused += Duration_S_UnFocused;
            durationStack.Children.Add(durationEntry);
            entryGrid.Children.Add(durationStack);

            // Assembles the tree from the inside out: the grid goes into the card layout beside
            // the strip, that layout becomes the Frame's content, and the Frame becomes the cell's
            // view.
            cardLayout.Children.Add(entryGrid);
            card.Content = cardLayout;
            viewCell.View = card;
            return viewCell;
        }

        /// <summary>
        /// Looks up a resource by key in the same order a XAML StaticResource would search. For
        /// example, "TimesheetConverter" is taken from the page if the page declares it, otherwise
        /// from the application's resources.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return value;
            // Application.Current can be null, for example before an application object exists.
            // The null check skips the application lookup in that case and falls through to the
            // throw.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Fails fast with the missing key in the message, rather than returning null, which
            // would fail later in a cast or layout with no hint of the key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

    }
}
