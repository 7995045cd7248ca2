/*
 * Builds the ViewCell template for one time-entry row of the weekly timesheet list, entirely in
 * code. The cell is a card with a coloured side stripe and a five-row grid holding project, task,
 * category, billable, status, comments, start, end and duration controls. Every control binds by
 * property name to the row item that becomes the cell's BindingContext, so the method can serve as
 * a per-row template factory. User actions go to handler methods of the same page class: project
 * tap, picker focus and selection, remove and comments taps, time picker focus and property
 * changes, and duration unfocus. Styles and images use dynamic resource keys, while grid
 * definitions and the status colour converter are read once through LookupStaticResource, which
 * prefers the page's own resources over the application's.
 */
namespace JalveTo.Views.TimeSheet {
    using System.ComponentModel;
    using Xamarin.Forms;
    
    
    public partial class TimeSheetWeekly : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Returns a fresh cell on each call with nothing cached, so every row gets its own
        /// controls and its own subscriptions to the page's handlers. In the grid, column 0 holds
        /// captions and columns 1–2 the inputs. Column 2 also carries the remove, comments and
        /// duration areas. Rows run project (0), task (1), category (2), billable/status/comments
        /// (3), then times and duration (4).
        /// </summary>
        private ViewCell CreateTimeEntryCell() {
            var cell = new ViewCell();
            // Binding the cell's IsEnabled to IsEditable lets the row item switch off interaction
            // for the whole cell; the pickers additionally bind their own IsEnabled to
            // IsEditablePicker below.
            cell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

            var card = new Frame {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 5)
            };
            // As a dynamic resource, the card restyles without rebuilding the cell if ListViewCard
            // is later replaced in a resource dictionary.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var rowLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var sideLine = new BoxView { Margin = new Thickness(0) };
            sideLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            // This 3-unit-wide BoxView sits left of the grid in the horizontal stack, drawing a
            // coloured stripe down the card's edge.
            sideLine.WidthRequest = 3;
            rowLayout.Children.Add(sideLine);

            var grid = new Grid {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // These definitions are read once when the cell is built and are not tracked
            // afterwards. The casts throw InvalidCastException if the keys hold another type, and
            // LookupStaticResource throws if neither dictionary has the key. Child placements
            // below use rows 0–4 and columns 0–2.
            grid.ColumnDefinitions = (ColumnDefinitionCollection)LookupStaticResource("MyColumnSUBDefinitionCollection");
            grid.RowDefinitions = (RowDefinitionCollection)LookupStaticResource("MyRowSUBDefinitionCollection");

            // Project
            var projectIdLabel = new Label {
                Text = "Project ID ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(projectIdLabel, 0);
            Grid.SetColumn(projectIdLabel, 0);
            projectIdLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(projectIdLabel);

            // In this inner grid, column 0 takes the remaining width and column 1 auto-sizes to
            // the 25-wide search icon. The right margin of 30 leaves room for the 28-wide remove
            // strip placed in column 2 of the outer grid over rows 0 and 1.
            var projectGrid = new Grid { Margin = new Thickness(0, 0, 30, 0) };
            Grid.SetRow(projectGrid, 0);
            Grid.SetColumn(projectGrid, 1);
            Grid.SetColumnSpan(projectGrid, 2);
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var projectEntry = new RoundedEntry {
                Placeholder = "Select Project",
                HeightRequest = 37,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The binding path is lowercase projectId; paths must match property names exactly, so
            // the row item has to expose that spelling.
            projectEntry.SetBinding(Entry.TextProperty, "projectId");
            projectEntry.FontSize = Device.GetNamedSize(NamedSize.Small, projectEntry);
            Grid.SetRow(projectEntry, 0);
            Grid.SetColumn(projectEntry, 0);
            Grid.SetColumnSpan(projectEntry, 2);
            projectGrid.Children.Add(projectEntry);

            // This text-less label spans both inner columns and is added after the entry, so it
            // lies on top of the entry and receives the taps. A tap therefore runs
            // ProjectType_T_Tapped instead of putting the entry into typing mode.
            var projectTapArea = new Label {
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            projectTapArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            Grid.SetRow(projectTapArea, 0);
            Grid.SetColumn(projectTapArea, 0);
            Grid.SetColumnSpan(projectTapArea, 2);
            var projectTap = new TapGestureRecognizer();
            projectTap.Tapped += ProjectType_T_Tapped;
            projectTapArea.GestureRecognizers.Add(projectTap);
            projectGrid.Children.Add(projectTapArea);

            var searchImage = new Image {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            searchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
            Grid.SetRow(searchImage, 0);
            Grid.SetColumn(searchImage, 1);
            // The icon shares column 1 with the right part of the entry and the tap area; being
            // added last, it is drawn above them.
            projectGrid.Children.Add(searchImage);
            grid.Children.Add(projectGrid);

            // Category
            var categoryLabel = new Label {
                Text = "Category ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Category goes in row 2 while the task controls further down go in row 1, so task
            // appears above category on screen despite the order here.
            Grid.SetRow(categoryLabel, 2);
            Grid.SetColumn(categoryLabel, 0);
            categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(categoryLabel);

            var categoryPicker = new RoundedPicker {
                Title = "Select type",
                HeightRequest = 37,
                Margin = new Thickness(0, 0, 30, 0)
            };
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
            // Focused is raised when the picker opens, letting CategoryPicker_T_FocusedEvent act
            // before a choice is made; the chosen value flows back through the SelectedItem
            // binding.
            categoryPicker.Focused += CategoryPicker_T_FocusedEvent;
            categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
            categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            categoryPicker.FontSize = Device.GetNamedSize(NamedSize.Small, categoryPicker);
            Grid.SetRow(categoryPicker, 2);
            Grid.SetColumn(categoryPicker, 1);
            Grid.SetColumnSpan(categoryPicker, 2);
            grid.Children.Add(categoryPicker);

            // Remove row
            var removeLayout = new StackLayout {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 28,
                Margin = new Thickness(1, 0, 0, 0)
            };
            // The strip spans rows 0 and 1 in column 2, overlapping the right edge of the project
            // grid and the task picker. Their 30-unit right margins keep them clear of this
            // 28-wide strip.
            Grid.SetRow(removeLayout, 0);
            Grid.SetRowSpan(removeLayout, 2);
            Grid.SetColumn(removeLayout, 2);
            removeLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var removeTap = new TapGestureRecognizer();
            removeTap.Tapped += AddMoreT_Tapped;
            // The path "." binds CommandParameter to the row item itself, so AddMoreT_Tapped can
            // read which entry was tapped from the gesture's parameter.
            removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            removeLayout.GestureRecognizers.Add(removeTap);

            var removeImage = new Image {
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(0, 0, 0, 2),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
            Grid.SetColumn(removeImage, 2);
            removeLayout.Children.Add(removeImage);
            grid.Children.Add(removeLayout);

            // Task
            var taskLabel = new Label { VerticalOptions = LayoutOptions.CenterAndExpand };
            // The caption text is bound to TaskText rather than fixed like the other captions, so
            // each row item decides its own caption.
            taskLabel.SetBinding(Label.TextProperty, "TaskText");
            Grid.SetRow(taskLabel, 1);
            Grid.SetColumn(taskLabel, 0);
            taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(taskLabel);

            var taskPicker = new RoundedPicker {
                HeightRequest = 37,
                Margin = new Thickness(0, 0, 30, 0)
            };
            taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
            taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
            taskPicker.Focused += Task_T_FocusedEvent;
            // SelectedIndexChanged goes to TaskPicker_T_FocusedEvent, which is separate from
            // Task_T_FocusedEvent on Focused. The former runs after every selection change,
            // including changes arriving through the SelectedTask binding.
            taskPicker.SelectedIndexChanged += TaskPicker_T_FocusedEvent;
            taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
            taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
            taskPicker.FontSize = Device.GetNamedSize(NamedSize.Small, taskPicker);
            Grid.SetRow(taskPicker, 1);
            Grid.SetColumn(taskPicker, 1);
            Grid.SetColumnSpan(taskPicker, 2);
            grid.Children.Add(taskPicker);

            // Billable and status
            var billableLabel = new Label {
                Text = "Billable",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(billableLabel, 3);
            Grid.SetColumn(billableLabel, 0);
            billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            grid.Children.Add(billableLabel);

            var billableCheckbox = new CheckBoxContentView("TList");
            Grid.SetRow(billableCheckbox, 3);
            Grid.SetColumn(billableCheckbox, 1);
            // TwoWay makes a toggle on screen write back to IsBillableTM on the row item, rather
            // than only displaying it.
            billableCheckbox.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsBillableTM", BindingMode.TwoWay);
            billableCheckbox.SetValue(CheckBoxContentView.AllowTapProperty, true);
            billableCheckbox.HeightRequest = 30;
            billableCheckbox.WidthRequest = 30;
            billableCheckbox.HorizontalOptions = LayoutOptions.StartAndExpand;
            grid.Children.Add(billableCheckbox);

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
            // The status label shares row 3, column 1 with the checkbox and spans into column 2.
            // The checkbox keeps to the left (StartAndExpand) while the label is pushed right
            // (EndAndExpand). The right margin of 37 keeps the text left of the 30-wide comments
            // icon in column 2.
            Grid.SetRow(statusLabel, 3);
            Grid.SetColumn(statusLabel, 1);
            Grid.SetColumnSpan(statusLabel, 2);
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            // Both text and colour come from timeEntryStatus; the converter maps the status value
            // to a TextColor and is fetched once when the cell is built.
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: (IValueConverter)LookupStaticResource("TimesheetConverter")));
            statusLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            statusLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            statusLabel.Margin = new Thickness(27, 0, 37, 0);
            grid.Children.Add(statusLabel);

            // Comments
            var commentsLayout = new StackLayout {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0)
            };
            Grid.SetRow(commentsLayout, 3);
            Grid.SetColumn(commentsLayout, 2);
            commentsLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var commentsTap = new TapGestureRecognizer();
            commentsTap.Tapped += CommentsT_Tapped;
            // This uses the same "." parameter as the remove tap, so CommentsT_Tapped receives the
            // row item.
            commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            commentsLayout.GestureRecognizers.Add(commentsTap);

            var commentsImage = new Image {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The source is bound per item through CommentsImg, so each row can show a different
            // comments icon, unlike the fixed dynamic-resource icons elsewhere.
            commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
            commentsLayout.Children.Add(commentsImage);
            grid.Children.Add(commentsLayout);

            // Start time
            var startLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 0, 5)
            };
            // Start, end and duration share row 4, in columns 0, 1 and 2 respectively.
            Grid.SetRow(startLayout, 4);
            Grid.SetColumn(startLayout, 0);
            startLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var startLabel = new Label { Text = "Start " };
            startLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            startLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            startLabel.HorizontalTextAlignment = TextAlignment.Center;
            startLayout.Children.Add(startLabel);

            // Two nested stacks draw the border: the outer stack's 1-unit padding over
            // StckLightgray shows as a thin grey frame around the StckWhite inner stack.
            var startBorder = new StackLayout {
                HeightRequest = 38,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            startBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var startInner = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                HeightRequest = 28
            };
            startInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

            var startTimePicker = new BorderlessTimePicker {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 25
            };
            startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
            startTimePicker.Focused += StartTimePicker_Focused;
            // PropertyChanged is raised for every bindable property that changes on the picker,
            // not only Time, and both time pickers share MyTimePicker_PropertyChanged.
            startTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            // "HH:mm" shows 24-hour time with zero padding; for example, 9:05 pm appears as 21:05.
            startTimePicker.Format = "HH:mm";
            startInner.Children.Add(startTimePicker);

            var startTimeImage = new Image {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-5, 0, 1, 0)
            };
            startTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var startTimeTap = new TapGestureRecognizer();
            startTimeTap.Tapped += StartTimePicker_ImageTapped;
            // The parameter here is the item's RowId, not the item itself as with the remove and
            // comments taps.
            startTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            startTimeImage.GestureRecognizers.Add(startTimeTap);
            startInner.Children.Add(startTimeImage);

            startBorder.Children.Add(startInner);
            startLayout.Children.Add(startBorder);
            grid.Children.Add(startLayout);

            // End time
            var endLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 60
            };
            Grid.SetRow(endLayout, 4);
            Grid.SetColumn(endLayout, 1);
            endLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            endLayout.Margin = new Thickness(0, 0, 0, 5);

            var endLabel = new Label { Text = "End " };
            endLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            endLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            endLabel.HorizontalTextAlignment = TextAlignment.Start;
            endLayout.Children.Add(endLabel);

            var endBorder = new StackLayout {
                HeightRequest = 38,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            endBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var endInner = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                HeightRequest = 28,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            endInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

            var endTimePicker = new BorderlessTimePicker();
            endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
            endTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            endTimePicker.Focused += EndTimePicker_Focused;
            endTimePicker.HeightRequest = 25;
            endTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
            endTimePicker.Format = "HH:mm";
            endInner.Children.Add(endTimePicker);

            var endTimeImage = new Image {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-5, 0, 1, 0)
            };
            endTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var endTimeTap = new TapGestureRecognizer();
            // The end-time icon uses the same StartTimePicker_ImageTapped handler and RowId
            // parameter as the start icon, so the two icons cannot be told apart from the
            // parameter alone; only the sender differs.
            endTimeTap.Tapped += StartTimePicker_ImageTapped;
            endTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
            endTimeImage.GestureRecognizers.Add(endTimeTap);
            endInner.Children.Add(endTimeImage);

            endBorder.Children.Add(endInner);
            endLayout.Children.Add(endBorder);
            grid.Children.Add(endLayout);

            // Duration
            var durationLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                HeightRequest = 58
            };
            Grid.SetRow(durationLayout, 4);
            Grid.SetColumn(durationLayout, 2);
            durationLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            durationLayout.Margin = new Thickness(0, 0, 0, 5);

            var durationLabel = new Label { Text = "Duration " };
            durationLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            durationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            durationLabel.HorizontalTextAlignment = TextAlignment.Start;
            durationLayout.Children.Add(durationLabel);

            var durationEntry = new RoundedEntry();
            // Duration is shown and edited as text through TotalWorkdurationString.
            // Duration_T_UnFocused runs when the field loses focus, so typed values reach that
            // handler on focus loss rather than on every keystroke.
            durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
            durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
            // The numeric keyboard only shapes on-screen input; the value still travels as a
            // string through the binding.
            durationEntry.Keyboard = Keyboard.Numeric;
            durationEntry.VerticalOptions = LayoutOptions.FillAndExpand;
            durationEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            durationEntry.HorizontalTextAlignment = TextAlignment.Start;
            durationEntry.HeightRequest = 40;
            durationEntry.Unfocused += Duration_T_UnFocused;
            durationLayout.Children.Add(durationEntry);
            grid.Children.Add(durationLayout);

            // Assembly runs inside out: the grid joins the horizontal row after the side stripe,
            // the row becomes the card's content, and the card becomes the cell's view.
            rowLayout.Children.Add(grid);
            card.Content = rowLayout;
            cell.View = card;
            return cell;
        }

        /// <summary>
        /// Looks in this page's Resources first and falls back to the application dictionary, whose
        /// indexer throws KeyNotFoundException when the key is missing there too. A page-level
        /// entry with the same key therefore overrides the app-wide one.
        /// </summary>
        private object LookupStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
