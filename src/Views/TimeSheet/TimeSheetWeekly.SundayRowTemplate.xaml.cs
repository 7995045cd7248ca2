/*
 * Builds, entirely in code, the list cell for one timesheet entry row: a card holding project,
 * task, category, billable, status, comments, start, end and duration fields. Each field is bound
 * to a property of the row item, and taps, focus changes and edits are wired to handlers on root.
 * Grid layouts and the status colour converter come from FindStaticResource. It searches
 * parentValues and then the application resources once, while the cell is being built, so those
 * keys must exist before LoadDataTemplate runs. Styles, colours and images set with
 * SetDynamicResource are looked up by key and follow later changes to those resources.
 */
using Xamarin.Forms;

namespace JalveTo.Views.TimeSheet {
    public partial class TimeSheetWeekly : ContentPage {
        private sealed partial class SundayEntryTemplate {
            /// <summary>
            /// Creates a fresh ViewCell tree on each call and returns it as object, which matches
            /// the Func&lt;object&gt; shape a Xamarin.Forms DataTemplate takes. Nothing is shared
            /// between cells except the handlers on root, so every row gets its own controls bound
            /// to its own item.
            /// </summary>
            internal object LoadDataTemplate() {
                ViewCell cell = new ViewCell();
                // Disabling the whole cell through the row's IsEditable flag blocks interaction
                // with every control inside it. The pickers below also bind their own IsEnabled to
                // a separate IsEditablePicker flag.
                cell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

                // Zero padding lets the side line and grid run to the card edge, and the 5-unit
                // top and bottom margins leave a 10-unit gap between neighbouring cards.
                Frame card = new Frame();
                card.Padding = new Thickness(0d);
                card.Margin = new Thickness(0d, 5d, 0d, 5d);
                card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

                StackLayout cardLayout = new StackLayout();
                cardLayout.Orientation = StackOrientation.Horizontal;
                cardLayout.HorizontalOptions = LayoutOptions.Fill;
                cardLayout.BackgroundColor = Color.Transparent;

                // A 3-unit-wide strip sits first in the horizontal stack, so it appears as a
                // coloured bar along the card's left edge, beside the grid.
                BoxView sideLine = new BoxView();
                sideLine.Margin = new Thickness(0d, 0d, 0d, 0d);
                sideLine.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
                sideLine.WidthRequest = 3d;
                cardLayout.Children.Add(sideLine);

                Grid entryGrid = new Grid();
                entryGrid.Padding = new Thickness(5d, 10d, 5d, 10d);
                entryGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Both definition collections are looked up only once here, not tracked. The
                // children below expect at least five rows (0–4) and three columns (0–2). If a key
                // is not found, the cast of null yields null.
                entryGrid.ColumnDefinitions = (ColumnDefinitionCollection)FindStaticResource("MyColumnSUBDefinitionCollection");
                entryGrid.RowDefinitions = (RowDefinitionCollection)FindStaticResource("MyRowSUBDefinitionCollection");

                Label projectIdLabel = new Label();
                projectIdLabel.Text = "Project ID ";
                Grid.SetRow(projectIdLabel, 0);
                Grid.SetColumn(projectIdLabel, 0);
                projectIdLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                projectIdLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                entryGrid.Children.Add(projectIdLabel);

                // The inner grid gives the project entry a star column that takes the remaining
                // width and the search icon an auto column sized to its 25-unit width. The 30-unit
                // right margin keeps it clear of the remove icon that sits in column 2 of the
                // outer grid.
                Grid projectGrid = new Grid();
                Grid.SetRow(projectGrid, 0);
                Grid.SetColumn(projectGrid, 1);
                Grid.SetColumnSpan(projectGrid, 2);
                projectGrid.Margin = new Thickness(0d, 0d, 30d, 0d);
                projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
                projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                RoundedEntry projectEntry = new RoundedEntry();
                Grid.SetRow(projectEntry, 0);
                projectEntry.Placeholder = "Select Project";
                projectEntry.HeightRequest = 37d;
                // Entry.Text binds two-way by default, so the entry shows the row's projectId and
                // would write back any typed text. In practice, taps reach the overlay label added
                // after it.
                projectEntry.SetBinding(Entry.TextProperty, "projectId");
                projectEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
                Grid.SetColumn(projectEntry, 0);
                projectEntry.FontSize = Device.GetNamedSize(NamedSize.Small, projectEntry);
                Grid.SetColumnSpan(projectEntry, 2);
                projectGrid.Children.Add(projectEntry);

                // This transparent label spans both columns over the entry, and because it is
                // added later it is drawn on top. Taps on the project field therefore reach
                // ProjectType_SUN_Tapped instead of focusing the entry. The 1-unit margin leaves
                // the entry's rounded border visible around it.
                Label projectTapArea = new Label();
                Grid.SetRow(projectTapArea, 0);
                projectTapArea.BackgroundColor = Color.Transparent;
                projectTapArea.Margin = new Thickness(1d);
                projectTapArea.HorizontalOptions = LayoutOptions.FillAndExpand;
                Grid.SetColumn(projectTapArea, 0);
                Grid.SetColumnSpan(projectTapArea, 2);
                TapGestureRecognizer projectTap = new TapGestureRecognizer();
                projectTap.Tapped += root.ProjectType_SUN_Tapped;
                projectTapArea.GestureRecognizers.Add(projectTap);
                projectGrid.Children.Add(projectTapArea);

                // The search icon shares row 0 with the overlay but occupies only column 1, so it
                // is drawn over the right end of the entry.
                Image searchImage = new Image();
                searchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
                searchImage.HeightRequest = 25d;
                Grid.SetRow(searchImage, 0);
                searchImage.WidthRequest = 25d;
                Grid.SetColumn(searchImage, 1);
                searchImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                projectGrid.Children.Add(searchImage);
                entryGrid.Children.Add(projectGrid);

                Label categoryLabel = new Label();
                categoryLabel.Text = "Category ";
                Grid.SetRow(categoryLabel, 2);
                Grid.SetColumn(categoryLabel, 0);
                categoryLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                entryGrid.Children.Add(categoryLabel);

                RoundedPicker categoryPicker = new RoundedPicker();
                categoryPicker.Title = "Select type";
                // Each row supplies its own Category list, and SelectedCategory holds that row's
                // choice. CategoryPicker_SUN_FocusedEvent runs each time the picker gains focus,
                // before the user picks.
                categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
                categoryPicker.Focused += root.CategoryPicker_SUN_FocusedEvent;
                categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
                categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
                Grid.SetRow(categoryPicker, 2);
                Grid.SetColumn(categoryPicker, 1);
                Grid.SetColumnSpan(categoryPicker, 2);
                categoryPicker.FontSize = Device.GetNamedSize(NamedSize.Small, categoryPicker);
                categoryPicker.HeightRequest = 37d;
                // The same 30-unit right margin as the project and task fields gives all three
                // inputs a matching right edge.
                categoryPicker.Margin = new Thickness(0d, 0d, 30d, 0d);
                entryGrid.Children.Add(categoryPicker);

                // This stack spans rows 0 and 1 in column 2 at a fixed 28-unit width, giving the
                // 20-unit icon a larger tap target that reaches down beside the task picker.
                StackLayout removeLayout = new StackLayout();
                removeLayout.VerticalOptions = LayoutOptions.Fill;
                removeLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                Grid.SetRow(removeLayout, 0);
                Grid.SetRowSpan(removeLayout, 2);
                Grid.SetColumn(removeLayout, 2);
                removeLayout.WidthRequest = 28d;
                removeLayout.Margin = new Thickness(1d, 0d, 0d, 0d);
                removeLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
                TapGestureRecognizer removeTap = new TapGestureRecognizer();
                removeTap.Tapped += root.AddMoreSUN_Tapped;
                // Binding CommandParameter to "." passes the row item itself, so AddMoreSUN_Tapped
                // can tell which entry was tapped.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                removeLayout.GestureRecognizers.Add(removeTap);

                Image removeImage = new Image();
                removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
                removeImage.HeightRequest = 20d;
                Grid.SetColumn(removeImage, 2);
                removeImage.WidthRequest = 20d;
                removeImage.Margin = new Thickness(0d, 0d, 0d, 2d);
                removeImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                removeImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                removeLayout.Children.Add(removeImage);
                entryGrid.Children.Add(removeLayout);

                Label taskLabel = new Label();
                // Unlike the other captions, the task caption text comes from the row's TaskText,
                // and the picker title from TaskPlaceholder, so both can differ per row.
                taskLabel.SetBinding(Label.TextProperty, "TaskText");
                Grid.SetRow(taskLabel, 1);
                Grid.SetColumn(taskLabel, 0);
                taskLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                entryGrid.Children.Add(taskLabel);

                RoundedPicker taskPicker = new RoundedPicker();
                taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
                taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
                taskPicker.Focused += root.Task_SUN_FocusedEvent;
                // This handler is attached to SelectedIndexChanged, not Focused, so it runs
                // whenever the chosen task changes. Focus itself goes to Task_SUN_FocusedEvent.
                taskPicker.SelectedIndexChanged += root.TaskPicker_SUN_FocusedEvent;
                taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
                taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
                Grid.SetRow(taskPicker, 1);
                Grid.SetColumn(taskPicker, 1);
                Grid.SetColumnSpan(taskPicker, 2);
                taskPicker.FontSize = Device.GetNamedSize(NamedSize.Small, taskPicker);
                taskPicker.HeightRequest = 37d;
                taskPicker.Margin = new Thickness(0d, 0d, 30d, 0d);
                entryGrid.Children.Add(taskPicker);

                Label billableLabel = new Label();
                billableLabel.Text = "Billable";
                Grid.SetRow(billableLabel, 3);
                Grid.SetColumn(billableLabel, 0);
                billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                billableLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                billableLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                entryGrid.Children.Add(billableLabel);

                // The checkbox sits in column 1 of row 3, the same cell the status label spans.
                // Its StartAndExpand alignment keeps it at the left, while the status text aligns
                // to the right.
                CheckBoxContentView billableCheckBox = new CheckBoxContentView("SUNList");
                Grid.SetRow(billableCheckBox, 3);
                Grid.SetColumn(billableCheckBox, 1);
                // Two-way mode is stated explicitly so a tap writes the new value back to the
                // row's IsBillableTM. AllowTap is set just below so the view reacts to taps.
                billableCheckBox.SetBinding(CheckBoxContentView.IsCheckedProperty, new Binding("IsBillableTM", BindingMode.TwoWay));
                billableCheckBox.SetValue(CheckBoxContentView.AllowTapProperty, true);
                billableCheckBox.HeightRequest = 30d;
                billableCheckBox.WidthRequest = 30d;
                billableCheckBox.HorizontalOptions = LayoutOptions.StartAndExpand;
                entryGrid.Children.Add(billableCheckBox);

                Label statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
                Grid.SetRow(statusLabel, 3);
                Grid.SetColumn(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 2);
                statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                // Text and colour both come from timeEntryStatus: the text shows the value
                // directly, and the colour passes it through the TimesheetConverter resource. If
                // that key is missing, the cast gives a null converter and the raw value is bound
                // to TextColor.
                statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: (IValueConverter)FindStaticResource("TimesheetConverter")));
                statusLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                statusLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The 37-unit right margin keeps the status text out of column 2, where the
                // 30-unit comments icon sits in the same row.
                statusLabel.Margin = new Thickness(27d, 0d, 37d, 0d);
                entryGrid.Children.Add(statusLabel);

                StackLayout commentsLayout = new StackLayout();
                commentsLayout.VerticalOptions = LayoutOptions.Fill;
                commentsLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                Grid.SetRow(commentsLayout, 3);
                Grid.SetColumn(commentsLayout, 2);
                commentsLayout.Margin = new Thickness(0d, 0d, 0d, 0d);
                commentsLayout.SetDynamicResource(VisualElement.StyleProperty, "TransperantBackgroundColor");
                TapGestureRecognizer commentsTap = new TapGestureRecognizer();
                commentsTap.Tapped += root.CommentsSUN_Tapped;
                // As with the remove icon, the whole row item is passed to CommentsSUN_Tapped.
                commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                commentsLayout.GestureRecognizers.Add(commentsTap);

                Image commentsImage = new Image();
                // The icon source is bound per row, so each item decides which comments image it
                // shows.
                commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
                commentsImage.HeightRequest = 30d;
                commentsImage.WidthRequest = 30d;
                commentsImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                commentsImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                commentsLayout.Children.Add(commentsImage);
                entryGrid.Children.Add(commentsLayout);

                // Row 4 holds three equal-structure blocks (start, end, duration), each a caption
                // above an input, one per column. The 60-unit height fits the caption plus the
                // 38-unit field.
                StackLayout startLayout = new StackLayout();
                startLayout.Orientation = StackOrientation.Vertical;
                Grid.SetRow(startLayout, 4);
                Grid.SetColumn(startLayout, 0);
                startLayout.HorizontalOptions = LayoutOptions.Fill;
                startLayout.HeightRequest = 60d;
                startLayout.Margin = new Thickness(0d, 0d, 0d, 5d);
                startLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                Label startLabel = new Label();
                startLabel.Text = "Start ";
                startLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                startLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                startLabel.HorizontalTextAlignment = TextAlignment.Center;
                startLayout.Children.Add(startLabel);

                // A light grey outer stack with 1-unit padding around a white inner stack draws a
                // one-unit grey border around the time picker and its icon.
                StackLayout startBorder = new StackLayout();
                startBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");
                startBorder.HeightRequest = 38d;
                startBorder.Padding = new Thickness(1d);
                startBorder.VerticalOptions = LayoutOptions.StartAndExpand;
                startBorder.HorizontalOptions = LayoutOptions.Fill;

                StackLayout startInner = new StackLayout();
                startInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");
                startInner.Orientation = StackOrientation.Horizontal;
                startInner.Padding = new Thickness(5d);
                startInner.HeightRequest = 28d;

                BorderlessTimePicker startTimePicker = new BorderlessTimePicker();
                startTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
                startTimePicker.VerticalOptions = LayoutOptions.Center;
                startTimePicker.HeightRequest = 25d;
                startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
                startTimePicker.Focused += root.StartTimePicker_Focused;
                // PropertyChanged fires for every property of the picker, not only Time, so
                // MyTimePicker_PropertyChanged is shared by the start and end pickers and runs for
                // layout and focus changes too.
                startTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
                // "HH:mm" shows 24-hour time with leading zeros, for example 09:05 or 17:30,
                // independent of the device's 12/24-hour setting.
                startTimePicker.Format = "HH:mm";
                startInner.Children.Add(startTimePicker);

                Image startTimeImage = new Image();
                startTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
                startTimeImage.HeightRequest = 25d;
                startTimeImage.WidthRequest = 25d;
                startTimeImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                // The negative left margin pulls the clock icon 5 units towards the time picker,
                // offsetting the stack's default child spacing.
                startTimeImage.Margin = new Thickness(-5d, 0d, 1d, 0d);
                TapGestureRecognizer startTimeTap = new TapGestureRecognizer();
                startTimeTap.Tapped += root.StartTimePicker_ImageTapped;
                // The icon passes the row's RowId rather than the whole item, unlike the remove
                // and comments taps.
                startTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
                startTimeImage.GestureRecognizers.Add(startTimeTap);
                startInner.Children.Add(startTimeImage);
                startBorder.Children.Add(startInner);
                startLayout.Children.Add(startBorder);
                entryGrid.Children.Add(startLayout);

                StackLayout endLayout = new StackLayout();
                endLayout.Orientation = StackOrientation.Vertical;
                Grid.SetRow(endLayout, 4);
                Grid.SetColumn(endLayout, 1);
                endLayout.HorizontalOptions = LayoutOptions.Fill;
                endLayout.HeightRequest = 60d;
                endLayout.Margin = new Thickness(0d, 0d, 0d, 5d);
                endLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                Label endLabel = new Label();
                endLabel.Text = "End ";
                endLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                endLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                endLabel.HorizontalTextAlignment = TextAlignment.Start;
                endLayout.Children.Add(endLabel);

                StackLayout endBorder = new StackLayout();
                endBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");
                endBorder.HeightRequest = 38d;
                endBorder.Padding = new Thickness(1d);
                endBorder.VerticalOptions = LayoutOptions.StartAndExpand;
                endBorder.HorizontalOptions = LayoutOptions.Fill;

                StackLayout endInner = new StackLayout();
                endInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");
                endInner.Orientation = StackOrientation.Horizontal;
                endInner.Padding = new Thickness(5d);
                endInner.HeightRequest = 28d;
                endInner.VerticalOptions = LayoutOptions.StartAndExpand;
                endInner.HorizontalOptions = LayoutOptions.Fill;

                BorderlessTimePicker endTimePicker = new BorderlessTimePicker();
                endTimePicker.HeightRequest = 25d;
                endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
                endTimePicker.Focused += root.EndTimePicker_Focused;
                endTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
                endTimePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
                endTimePicker.Format = "HH:mm";
                endInner.Children.Add(endTimePicker);

                Image endTimeImage = new Image();
                endTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
                endTimeImage.HeightRequest = 25d;
                endTimeImage.WidthRequest = 25d;
                endTimeImage.HorizontalOptions = LayoutOptions.StartAndExpand;
                endTimeImage.Margin = new Thickness(-5d, 0d, 1d, 0d);
                TapGestureRecognizer endTimeTap = new TapGestureRecognizer();
                // The end-time icon is wired to the same handler with the same RowId parameter as
                // the start icon, so the handler receives only the row id and not which of the two
                // icons raised it.
                endTimeTap.Tapped += root.StartTimePicker_ImageTapped;
                endTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
                endTimeImage.GestureRecognizers.Add(endTimeTap);
                endInner.Children.Add(endTimeImage);
                endBorder.Children.Add(endInner);
                endLayout.Children.Add(endBorder);
                entryGrid.Children.Add(endLayout);

                // The duration block has a 58-unit height against the 60 of its neighbours, and
                // its entry fills the block instead of sitting inside a bordered stack.
                StackLayout durationLayout = new StackLayout();
                durationLayout.HorizontalOptions = LayoutOptions.Fill;
                durationLayout.Orientation = StackOrientation.Vertical;
                Grid.SetRow(durationLayout, 4);
                Grid.SetColumn(durationLayout, 2);
                durationLayout.HeightRequest = 58d;
                durationLayout.Margin = new Thickness(0d, 0d, 0d, 5d);
                durationLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

                Label durationLabel = new Label();
                durationLabel.Text = "Duration ";
                durationLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
                durationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                durationLabel.HorizontalTextAlignment = TextAlignment.Start;
                durationLayout.Children.Add(durationLabel);

                RoundedEntry durationEntry = new RoundedEntry();
                durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
                // Rounding is switched off so this entry keeps square corners, matching the
                // bordered time fields beside it.
                durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
                durationEntry.Keyboard = Keyboard.Numeric;
                durationEntry.VerticalOptions = LayoutOptions.FillAndExpand;
                durationEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
                durationEntry.HorizontalTextAlignment = TextAlignment.Start;
                durationEntry.HeightRequest = 40d;
                // The duration text is handled when the entry loses focus, not on each keystroke.
                // Duration_SUN_UnFocused therefore sees the complete value typed into
                // TotalWorkdurationString.
                durationEntry.Unfocused += root.Duration_SUN_UnFocused;
                durationLayout.Children.Add(durationEntry);
                entryGrid.Children.Add(durationLayout);

                // The tree is assembled bottom-up: the grid joins the horizontal stack after the
                // side line, the stack becomes the frame's content, and the frame becomes the
                // cell's view.
                cardLayout.Children.Add(entryGrid);
                card.Content = cardLayout;
                cell.View = card;
                return cell;
            }

            /// <summary>
            /// Mirrors a static resource lookup: it returns the first value found for key and
            /// stops. For example, if a parent and the application both define
            /// "TimesheetConverter", the parent's value is returned.
            /// </summary>
            private object FindStaticResource(string key) {
                object value;
                // Entries in parentValues are checked in their stored order. Entries that are not
                // VisualElements, or that have no resource dictionary, are skipped.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        VisualElement element = parent as VisualElement;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                // Application-level resources are searched only after no parent defines the key,
                // and only when an application is running.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A key found nowhere yields null rather than an exception, so callers receive
                // null through their casts.
                return null;
            }
        }
    }
}
