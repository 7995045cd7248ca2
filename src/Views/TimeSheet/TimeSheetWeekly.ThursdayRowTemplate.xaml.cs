/*
 * Builds in code a card-style list cell for one time entry: project, task, category, billable
 * flag, status, comments, start and end times, and duration. Every data binding is a path on the
 * cell's BindingContext, so one template serves every row item. Taps, focus changes, selection
 * changes and value changes go to the page's own handlers, such as ProjectType_TH_Tapped and
 * MyTimePicker_PropertyChanged. Styles, colours and icons use dynamic resources, so they follow
 * later resource changes. The grid row and column layouts and the status colour converter are
 * fetched once per cell through GetStaticResource.
 */
using System.ComponentModel;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {
        /// <summary>
        /// Looks up a resource the way a StaticResource markup lookup would: the page's own
        /// dictionary first, then the application-wide one. It is called while the cell is built,
        /// so it resolves the value once rather than tracking later changes.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // The null check lets pages without their own Resources fall straight through to the
            // application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // The ResourceDictionary indexer throws KeyNotFoundException when the key is absent,
            // so a key missing from both dictionaries fails at cell creation rather than returning
            // null.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns a new, fully wired cell on each call, so no controls are shared between rows.
        /// Every binding below uses the same row item as its source. The control tree is ViewCell,
        /// then Frame, then a horizontal StackLayout holding a colour stripe and the main grid.
        /// </summary>
        private ViewCell CreateTimeEntryCell()
        {
            var cell = new ViewCell();
            // Disabling the cell when the row's IsEditable is false disables the whole row,
            // independently of the IsEditablePicker binding used on the pickers.
            cell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

            var card = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 5)
            };
            // SetDynamicResource, not a one-time lookup, so the card picks up a replacement
            // "ListViewCard" style if the resource changes later.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var cardLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };

            // Narrow 3-unit stripe drawn at the card's left edge, coloured by the "ListLineColor"
            // resource.
            var lineBox = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 3
            };
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            cardLayout.Children.Add(lineBox);

            var grid = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Both casts throw InvalidCastException if the resource under that key is of another
            // type. Controls below are placed in rows 0 to 4 and columns 0 to 2 of these
            // definitions.
            grid.ColumnDefinitions = (ColumnDefinitionCollection)GetStaticResource("MyColumnSUBDefinitionCollection");
            grid.RowDefinitions = (RowDefinitionCollection)GetStaticResource("MyRowSUBDefinitionCollection");

            // Project
            var projectLabel = new Label
            {
                Text = "Project ID ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(projectLabel, 0);
            Grid.SetColumn(projectLabel, 0);
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(projectLabel);

            // Nested grid for the project field: a star column for the entry and an auto column
            // for the search icon. The right margin of 30 keeps it clear of the add/remove button
            // that also sits in column 2.
            var projectGrid = new Grid
            {
                Margin = new Thickness(0, 0, 30, 0)
            };
            Grid.SetRow(projectGrid, 0);
            Grid.SetColumn(projectGrid, 1);
            Grid.SetColumnSpan(projectGrid, 2);
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The entry spans both nested columns, so the search icon in the auto column overlays
            // its right end instead of shrinking it.
            var projectEntry = new RoundedEntry
            {
                Placeholder = "Select Project",
                HeightRequest = 37,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(projectEntry, 0);
            // The text shows the row's projectId; the entry itself is not what handles the tap
            // (see the overlay label below).
            projectEntry.SetBinding(Entry.TextProperty, "projectId");
            Grid.SetColumn(projectEntry, 0);
            projectEntry.FontSize = Device.GetNamedSize(NamedSize.Small, projectEntry);
            Grid.SetColumnSpan(projectEntry, 2);
            projectGrid.Children.Add(projectEntry);

            // Transparent label laid over the entry across both columns. Because it is added after
            // the entry, it is drawn above it and receives the taps. Tapping the field therefore
            // runs ProjectType_TH_Tapped rather than placing the cursor in the text.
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
            projectTap.Tapped += ProjectType_TH_Tapped;
            projectTapLabel.GestureRecognizers.Add(projectTap);
            projectGrid.Children.Add(projectTapLabel);

            // Icon added last in the auto column, so it is drawn on top of both the entry and the
            // overlay label.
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
            grid.Children.Add(projectGrid);

            // Category
            var categoryLabel = new Label
            {
                Text = "Category ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Category sits in grid row 2 while the task controls below use row 1, so the
            // on-screen order is project, task, category, not the order of this code.
            Grid.SetRow(categoryLabel, 2);
            Grid.SetColumn(categoryLabel, 0);
            categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(categoryLabel);

            var categoryPicker = new RoundedPicker
            {
                Title = "Select type"
            };
            // Items come from the row's Category list, and the chosen item is bound to
            // SelectedCategory. Focus goes to CategoryPicker_TH_FocusedEvent.
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
            categoryPicker.Focused += CategoryPicker_TH_FocusedEvent;
            categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
            // The picker's own IsEditablePicker flag can lock it even while the cell as a whole is
            // enabled.
            categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            Grid.SetRow(categoryPicker, 2);
            Grid.SetColumn(categoryPicker, 1);
            Grid.SetColumnSpan(categoryPicker, 2);
            categoryPicker.FontSize = Device.GetNamedSize(NamedSize.Small, categoryPicker);
            categoryPicker.HeightRequest = 37;
            categoryPicker.Margin = new Thickness(0, 0, 30, 0);
            grid.Children.Add(categoryPicker);

            // Add / remove row
            var addMoreLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 28,
                Margin = new Thickness(1, 0, 0, 0)
            };
            // Spans rows 0 and 1 in column 2, so one tap target covers the height of both the
            // project and task rows.
            Grid.SetRow(addMoreLayout, 0);
            Grid.SetRowSpan(addMoreLayout, 2);
            Grid.SetColumn(addMoreLayout, 2);
            addMoreLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var addMoreTap = new TapGestureRecognizer();
            addMoreTap.Tapped += AddMoreTH_Tapped;
            // Binding CommandParameter to "." passes the row item itself, so AddMoreTH_Tapped can
            // tell which entry was tapped.
            addMoreTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            addMoreLayout.GestureRecognizers.Add(addMoreTap);

            var removeImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(0, 0, 0, 2),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The icon shown here comes from the "TimesheetremoveImage" resource; the tap belongs
            // to the surrounding layout, not to the image.
            removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
            Grid.SetColumn(removeImage, 2);
            addMoreLayout.Children.Add(removeImage);
            grid.Children.Add(addMoreLayout);

            // Task
            var taskLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Unlike the other captions, the task caption is bound to the row's TaskText rather
            // than fixed.
            taskLabel.SetBinding(Label.TextProperty, "TaskText");
            Grid.SetRow(taskLabel, 1);
            Grid.SetColumn(taskLabel, 0);
            taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(taskLabel);

            var taskPicker = new RoundedPicker();
            // The placeholder title also comes from the row (TaskPlaceholder), so it can differ
            // per entry.
            taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
            taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
            taskPicker.Focused += Task_TH_FocusedEvent;
            // Selection changes, not only focus, also run TaskPicker_TH_FocusedEvent, after
            // SelectedTask has been updated by the binding.
            taskPicker.SelectedIndexChanged += TaskPicker_TH_FocusedEvent;
            taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
            taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            Grid.SetRow(taskPicker, 1);
            Grid.SetColumn(taskPicker, 1);
            Grid.SetColumnSpan(taskPicker, 2);
            taskPicker.FontSize = Device.GetNamedSize(NamedSize.Small, taskPicker);
            taskPicker.HeightRequest = 37;
            taskPicker.Margin = new Thickness(0, 0, 30, 0);
            grid.Children.Add(taskPicker);

            // Billable
            var billableLabel = new Label
            {
                Text = "Billable"
            };
            Grid.SetRow(billableLabel, 3);
            Grid.SetColumn(billableLabel, 0);
            billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            billableLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            billableLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            grid.Children.Add(billableLabel);

            // The "THList" argument is passed to the CheckBoxContentView constructor as is.
            var billableCheck = new CheckBoxContentView("THList");
            Grid.SetRow(billableCheck, 3);
            Grid.SetColumn(billableCheck, 1);
            // TwoWay, so a tap on the box writes the new state back to the row's IsBillableTM, and
            // AllowTap set next enables that tapping.
            billableCheck.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsBillableTM", BindingMode.TwoWay);
            billableCheck.SetValue(CheckBoxContentView.AllowTapProperty, true);
            billableCheck.HeightRequest = 30;
            billableCheck.WidthRequest = 30;
            billableCheck.HorizontalOptions = LayoutOptions.StartAndExpand;
            grid.Children.Add(billableCheck);

            // Status
            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
            // Shares row 3 with the billable box but spans columns 1 and 2 with end alignment. Its
            // right margin of 37 keeps the text from overlapping the comments icon in column 2.
            Grid.SetRow(statusLabel, 3);
            Grid.SetColumn(statusLabel, 1);
            Grid.SetColumnSpan(statusLabel, 2);
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            // The text colour is derived from the same timeEntryStatus value through the
            // "TimesheetConverter" converter, fetched once when the cell is built.
            statusLabel.SetBinding(Label.TextColorProperty,
                new Binding("timeEntryStatus", converter: (IValueConverter)GetStaticResource("TimesheetConverter")));
            statusLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            statusLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            statusLabel.Margin = new Thickness(27, 0, 37, 0);
            grid.Children.Add(statusLabel);

            // Comments
            var commentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Comments button in row 3, column 2, the same column used by the add/remove button
            // above it.
            Grid.SetRow(commentsLayout, 3);
            Grid.SetColumn(commentsLayout, 2);
            commentsLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var commentsTap = new TapGestureRecognizer();
            commentsTap.Tapped += CommentsTH_Tapped;
            // As with the add/remove button, the whole row item is passed, so CommentsTH_Tapped
            // knows which entry's comments to open.
            commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            commentsLayout.GestureRecognizers.Add(commentsTap);

            var commentsImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Bound per row, so each entry can show a different icon through CommentsImg.
            commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
            commentsLayout.Children.Add(commentsImage);
            grid.Children.Add(commentsLayout);

            // Start time
            var startLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 0, 5)
            };
            // The start, end and duration blocks fill columns 0, 1 and 2 of row 4, the bottom row.
            Grid.SetRow(startLayout, 4);
            Grid.SetColumn(startLayout, 0);
            startLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var startLabel = new Label
            {
                Text = "Start "
            };
            startLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            startLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            startLabel.HorizontalTextAlignment = TextAlignment.Center;
            startLayout.Children.Add(startLabel);

            // A light-grey outer layout with 1-unit padding around a white inner layout. The grey
            // shows only in that 1-unit gap, which draws a thin outline around the picker.
            var startBorder = new StackLayout
            {
                HeightRequest = 38,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            startBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var startInner = new StackLayout();
            startInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");
            startInner.Orientation = StackOrientation.Horizontal;
            startInner.Padding = new Thickness(5);
            startInner.HeightRequest = 28;

            var startTimePicker = new BorderlessTimePicker
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 25
            };
            // Xamarin's TimePicker.Time binds TwoWay by default, so a picked time flows back to
            // the row's StartTime.
            startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
            startTimePicker.Focused += StartTimePicker_Focused;
            // PropertyChanged fires for every property of the picker, not only Time, so the shared
            // handler sees layout and focus changes too.
            startTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            // "HH:mm" shows a 24-hour clock with leading zeros, e.g. 2:05 pm shows as 14:05.
            startTimePicker.Format = "HH:mm";
            startInner.Children.Add(startTimePicker);

            var startTimeImage = new Image();
            startTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            startTimeImage.HeightRequest = 25;
            startTimeImage.WidthRequest = 25;
            startTimeImage.HorizontalOptions = LayoutOptions.StartAndExpand;
            startTimeImage.Margin = new Thickness(-5, 0, 1, 0);
            var startTimeTap = new TapGestureRecognizer();
            startTimeTap.Tapped += StartTimePicker_ImageTapped;
            // This button passes only the row's RowId, not the whole item as the add/remove and
            // comments buttons do.
            startTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            startTimeImage.GestureRecognizers.Add(startTimeTap);
            startInner.Children.Add(startTimeImage);

            startBorder.Children.Add(startInner);
            startLayout.Children.Add(startBorder);
            grid.Children.Add(startLayout);

            // End time
            var endLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetRow(endLayout, 4);
            Grid.SetColumn(endLayout, 1);
            endLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var endLabel = new Label
            {
                Text = "End "
            };
            endLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            endLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            endLabel.HorizontalTextAlignment = TextAlignment.Start;
            endLayout.Children.Add(endLabel);

            var endBorder = new StackLayout
            {
                HeightRequest = 38,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            endBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var endInner = new StackLayout();
            endInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");
            endInner.Orientation = StackOrientation.Horizontal;
            endInner.Padding = new Thickness(5);
            endInner.HeightRequest = 28;
            endInner.VerticalOptions = LayoutOptions.StartAndExpand;
            endInner.HorizontalOptions = LayoutOptions.Fill;

            var endTimePicker = new BorderlessTimePicker();
            // Bound to the row's EndTime and uses the same PropertyChanged handler as the start
            // picker, so that handler must tell the two apart by sender.
            endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
            endTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            endTimePicker.Focused += EndTimePicker_Focused;
            endTimePicker.HeightRequest = 25;
            endTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
            // Same 24-hour format as the start picker, so both times read alike.
            endTimePicker.Format = "HH:mm";
            endInner.Children.Add(endTimePicker);

            var endTimeImage = new Image();
            endTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            endTimeImage.HeightRequest = 25;
            endTimeImage.WidthRequest = 25;
            endTimeImage.HorizontalOptions = LayoutOptions.StartAndExpand;
            endTimeImage.Margin = new Thickness(-5, 0, 1, 0);
            var endTimeTap = new TapGestureRecognizer();
            // The end icon is also routed to StartTimePicker_ImageTapped with the same RowId
            // parameter. The parameter alone does not tell a start tap from an end tap; only the
            // sender does.
            endTimeTap.Tapped += StartTimePicker_ImageTapped;
            endTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            endTimeImage.GestureRecognizers.Add(endTimeTap);
            endInner.Children.Add(endTimeImage);

            endBorder.Children.Add(endInner);
            endLayout.Children.Add(endBorder);
            grid.Children.Add(endLayout);

            // Duration
            var durationLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                HeightRequest = 58,
                Margin = new Thickness(0, 0, 0, 5)
            };
            // Duration sits in column 2 of the bottom row, next to the two time pickers.
            Grid.SetRow(durationLayout, 4);
            Grid.SetColumn(durationLayout, 2);
            durationLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var durationLabel = new Label
            {
                Text = "Duration "
            };
            durationLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            durationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            durationLabel.HorizontalTextAlignment = TextAlignment.Start;
            durationLayout.Children.Add(durationLabel);

            var durationEntry = new RoundedEntry();
            // Entry.Text binds TwoWay by default, so edits are written to the row's
            // TotalWorkdurationString as they are typed.
            durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
            // Turns off the rounded look here, so this entry matches the square-cornered
            // time-picker boxes beside it.
            durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
            // Numeric only selects the on-screen keyboard layout; the bound string still receives
            // whatever text the entry holds.
            durationEntry.Keyboard = Keyboard.Numeric;
            durationEntry.VerticalOptions = LayoutOptions.FillAndExpand;
            durationEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            durationEntry.HorizontalTextAlignment = TextAlignment.Start;
            durationEntry.HeightRequest = 40;
            // Duration_TH_UnFocused runs when the user leaves the field, after the typed text has
            // already reached the bound property.
            durationEntry.Unfocused += Duration_TH_UnFocused;
            durationLayout.Children.Add(durationEntry);
            grid.Children.Add(durationLayout);

            // The grid is added after the stripe, so it takes the remaining width to the stripe's
            // right.
            cardLayout.Children.Add(grid);
            card.Content = cardLayout;
            // The finished card becomes the cell's view; the caller owns the returned cell.
            cell.View = card;
            return cell;
        }
    }
}
