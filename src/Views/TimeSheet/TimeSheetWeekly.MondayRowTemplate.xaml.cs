/*
 * Builds in code the list cell for one weekly time entry: a styled card with a thin accent line
 * and a five-row grid of project, task, category, billable, status, comments and start, end and
 * duration controls. Data controls bind by property name to the cell's binding context, so the
 * item type must expose those names, while taps, focus and change events go to handlers on root.
 * The grid's row and column collections and the status colour converter are resolved once through
 * FindStaticResource, which searches parentValues before the application resources. Styles,
 * colours and images use dynamic resources, so they follow later resource changes.
 */
using Xamarin.Forms;

namespace JalveTo.Views.TimeSheet
{
	public partial class TimeSheetWeekly
	{
		private sealed partial class WeeklyEntryCellTemplate
		{
			/// <summary>
			/// Returns a new ViewCell on every call, so no control instance is shared between
			/// cells. Grid rows are 0 project, 1 task, 2 category, 3 billable, status and comments,
			/// and 4 start, end and duration, in the row and column collections looked up below.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();
				// Disables the whole cell when the item's IsEditable is false. The pickers below
				// also bind IsEditablePicker, so they can be turned off while the cell itself
				// stays enabled.
				cell.SetBinding(Cell.IsEnabledProperty, "IsEditable");

				var card = new Frame
				{
					Padding = new Thickness(0),
					Margin = new Thickness(0, 5, 0, 5)
				};
				// A dynamic resource, unlike FindStaticResource, stays linked to the key, so a
				// later change to the ListViewCard style restyles cards that already exist.
				card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

				var row = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Fill,
					BackgroundColor = Color.Transparent,
					Margin = new Thickness(0, 0, 0, 0)
				};

				//Line
				var line = new BoxView
				{
					Margin = new Thickness(0, 0, 0, 0),
					WidthRequest = 3
				};
				line.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
				row.Children.Add(line);

				// Both casts throw InvalidCastException if the key holds a value of another type,
				// and the lookup fails if no dictionary holds the key.
				var grid = new Grid
				{
					Padding = new Thickness(5, 10, 5, 10),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					ColumnDefinitions = (ColumnDefinitionCollection)FindStaticResource("MyColumnSUBDefinitionCollection"),
					RowDefinitions = (RowDefinitionCollection)FindStaticResource("MyRowSUBDefinitionCollection")
				};

				var projectLabel = new Label
				{
					Text = "Project ID ",
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(projectLabel, 0);
				Grid.SetColumn(projectLabel, 0);
				projectLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				grid.Children.Add(projectLabel);

				// The 30-unit right margin, also used on both pickers, keeps this column-1-to-2
				// span clear of the 28-wide remove area that sits at the right of column 2 over
				// rows 0 and 1.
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

				var projectEntry = new RoundedEntry
				{
					Placeholder = "Select Project",
					HeightRequest = 37,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry))
				};
				Grid.SetRow(projectEntry, 0);
				Grid.SetColumn(projectEntry, 0);
				Grid.SetColumnSpan(projectEntry, 2);
				// Entry.Text binds two-way by default, so text that reaches the entry is written
				// back to projectId.
				projectEntry.SetBinding(Entry.TextProperty, "projectId");
				projectGrid.Children.Add(projectEntry);

				// Covers the same cells as the entry and is added after it, so it is drawn above
				// the entry and takes touches first. Tapping the project field therefore raises
				// ProjectType_M_Tapped instead of focusing the entry for typing.
				var projectTapArea = new Label
				{
					Margin = new Thickness(1),
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetRow(projectTapArea, 0);
				Grid.SetColumn(projectTapArea, 0);
				Grid.SetColumnSpan(projectTapArea, 2);
				projectTapArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
				var projectTap = new TapGestureRecognizer();
				projectTap.Tapped += root.ProjectType_M_Tapped;
				projectTapArea.GestureRecognizers.Add(projectTap);
				projectGrid.Children.Add(projectTapArea);

				var searchImage = new Image
				{
					HeightRequest = 25,
					WidthRequest = 25,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				Grid.SetRow(searchImage, 0);
				Grid.SetColumn(searchImage, 1);
				searchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
				// The search icon is added last, so it sits above the tap overlay in column 1.
				projectGrid.Children.Add(searchImage);
				grid.Children.Add(projectGrid);

				var categoryLabel = new Label
				{
					Text = "Category ",
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(categoryLabel, 2);
				Grid.SetColumn(categoryLabel, 0);
				categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				grid.Children.Add(categoryLabel);

				var categoryPicker = new RoundedPicker
				{
					Title = "Select type",
					HeightRequest = 37,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker)),
					Margin = new Thickness(0, 0, 30, 0)
				};
				// ItemsSource is bound before SelectedItem, so the item list is in place when the
				// selected category is applied.
				categoryPicker.SetBinding(Picker.ItemsSourceProperty, "Category");
				categoryPicker.Focused += root.CategoryPicker_M_FocusedEvent;
				categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
				categoryPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
				Grid.SetRow(categoryPicker, 2);
				Grid.SetColumn(categoryPicker, 1);
				Grid.SetColumnSpan(categoryPicker, 2);
				grid.Children.Add(categoryPicker);

				var removeArea = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					WidthRequest = 28,
					Margin = new Thickness(1, 0, 0, 0)
				};
				Grid.SetRow(removeArea, 0);
				Grid.SetRowSpan(removeArea, 2);
				Grid.SetColumn(removeArea, 2);
				removeArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
				var removeTap = new TapGestureRecognizer();
				removeTap.Tapped += root.AddMoreMonday_Tapped;
				// Binding to "." sets the parameter to the cell's whole binding context item. The
				// handler can then read the tapped item from the recognizer's CommandParameter.
				removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				removeArea.GestureRecognizers.Add(removeTap);

				var removeImage = new Image
				{
					HeightRequest = 20,
					WidthRequest = 20,
					Margin = new Thickness(0, 0, 0, 2),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
				// This sets the Grid column on a child of a StackLayout, where the value has no
				// effect on layout. The image's placement comes from removeArea.
				Grid.SetColumn(removeImage, 2);
				removeArea.Children.Add(removeImage);
				grid.Children.Add(removeArea);

				var taskLabel = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				// Both the task caption and the picker title come from the item, so each entry can
				// label its task field in its own way.
				taskLabel.SetBinding(Label.TextProperty, "TaskText");
				Grid.SetRow(taskLabel, 1);
				Grid.SetColumn(taskLabel, 0);
				taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				grid.Children.Add(taskLabel);

				var taskPicker = new RoundedPicker
				{
					HeightRequest = 37,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker)),
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(0, 0, 30, 0)
				};
				taskPicker.SetBinding(Picker.TitleProperty, "TaskPlaceholder");
				taskPicker.SetBinding(Picker.ItemsSourceProperty, "TaskList");
				taskPicker.Focused += root.Task_M_FocusedEvent;
				// The selection change is routed to a handler whose name reads as a focus handler.
				// Name and wiring are kept as they stand.
				taskPicker.SelectedIndexChanged += root.TaskPicker_M_FocusedEvent;
				taskPicker.SetBinding(Picker.SelectedItemProperty, "SelectedTask");
				taskPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEditablePicker");
				Grid.SetRow(taskPicker, 1);
				Grid.SetColumn(taskPicker, 1);
				Grid.SetColumnSpan(taskPicker, 2);
				grid.Children.Add(taskPicker);

				var billableLabel = new Label
				{
					Text = "Billable",
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(billableLabel, 3);
				Grid.SetColumn(billableLabel, 0);
				billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				grid.Children.Add(billableLabel);

				// TwoWay makes a tap on the check box write IsBillableTM back to the item, and
				// AllowTap lets the control react to taps.
				var billableCheck = new CheckBoxContentView("MList")
				{
					HeightRequest = 30,
					WidthRequest = 30,
					HorizontalOptions = LayoutOptions.StartAndExpand
				};
				Grid.SetRow(billableCheck, 3);
				Grid.SetColumn(billableCheck, 1);
				billableCheck.SetBinding(CheckBoxContentView.IsCheckedProperty, "IsBillableTM", BindingMode.TwoWay);
				billableCheck.SetValue(CheckBoxContentView.AllowTapProperty, true);
				grid.Children.Add(billableCheck);

				var statusLabel = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Margin = new Thickness(27, 0, 37, 0)
				};
				statusLabel.SetBinding(Label.TextProperty, "timeEntryStatus");
				Grid.SetRow(statusLabel, 3);
				Grid.SetColumn(statusLabel, 1);
				Grid.SetColumnSpan(statusLabel, 2);
				statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
				// The same timeEntryStatus value drives both the text and, through
				// TimesheetConverter, the text colour. This converter is looked up once, when the
				// template loads.
				statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: (IValueConverter)FindStaticResource("TimesheetConverter")));
				grid.Children.Add(statusLabel);

				var commentsArea = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Margin = new Thickness(0, 0, 0, 0)
				};
				Grid.SetRow(commentsArea, 3);
				Grid.SetColumn(commentsArea, 2);
				commentsArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
				var commentsTap = new TapGestureRecognizer();
				commentsTap.Tapped += root.CommentsMonday_Tapped;
				// As with the remove tap, the whole item is passed so the comments handler knows
				// which entry was tapped. The icon itself comes from the item's CommentsImg.
				commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				commentsArea.GestureRecognizers.Add(commentsTap);

				var commentsImage = new Image
				{
					HeightRequest = 30,
					WidthRequest = 30,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				commentsImage.SetBinding(Image.SourceProperty, "CommentsImg");
				commentsArea.Children.Add(commentsImage);
				grid.Children.Add(commentsArea);

				var startStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.Fill,
					HeightRequest = 60,
					Margin = new Thickness(0, 0, 0, 5)
				};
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

				// The outer stack uses a light-grey background and 1-unit padding, and the inner
				// stack uses white. Together they draw a one-unit border around the time picker
				// without a Frame.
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
					HeightRequest = 25,
					Format = "HH:mm"
				};
				// TimeProperty binds two-way by default, and MyTimePicker_PropertyChanged below
				// fires for every property change on the picker, including Time updates that come
				// from the binding.
				startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
				startTimePicker.Focused += root.StartTimePicker_Focused;
				startTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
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
				startTimeTap.Tapped += root.StartTimePicker_ImageTapped;
				// This passes the item's RowId rather than the whole item. The end-time icon below
				// is wired the same way, with the same handler and parameter.
				startTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
				startTimeImage.GestureRecognizers.Add(startTimeTap);
				startInner.Children.Add(startTimeImage);

				startBorder.Children.Add(startInner);
				startStack.Children.Add(startBorder);
				grid.Children.Add(startStack);

				var endStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.Fill,
					HeightRequest = 60,
					Margin = new Thickness(0, 0, 0, 5)
				};
				// The end stack has no transparent background resource, unlike the start stack, so
				// it keeps the default background.
				Grid.SetRow(endStack, 4);
				Grid.SetColumn(endStack, 1);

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

				var endTimePicker = new BorderlessTimePicker
				{
					HeightRequest = 25,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Format = "HH:mm"
				};
				endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
				endTimePicker.PropertyChanged += root.MyTimePicker_PropertyChanged;
				endTimePicker.Focused += root.EndTimePicker_Focused;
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
				endTimeTap.Tapped += root.StartTimePicker_ImageTapped;
				endTimeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "RowId");
				endTimeImage.GestureRecognizers.Add(endTimeTap);
				endInner.Children.Add(endTimeImage);

				endBorder.Children.Add(endInner);
				endStack.Children.Add(endBorder);
				grid.Children.Add(endStack);

				//Time Duration
				var durationStack = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Fill,
					Orientation = StackOrientation.Vertical,
					HeightRequest = 58,
					Margin = new Thickness(0, 0, 0, 5)
				};
				Grid.SetRow(durationStack, 4);
				Grid.SetColumn(durationStack, 2);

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
					VerticalTextAlignment = TextAlignment.Center,
					HeightRequest = 40
				};
				// Typed text flows back to TotalWorkdurationString through the two-way Entry.Text
				// binding. Duration_M_UnFocused then runs once the field loses focus.
				durationEntry.SetBinding(Entry.TextProperty, "TotalWorkdurationString");
				// Set through SetValue on RoundedEntry.IsRoundedProperty, so this field is drawn
				// without rounding, unlike the project entry above.
				durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
				durationEntry.Unfocused += root.Duration_M_UnFocused;
				durationStack.Children.Add(durationEntry);
				grid.Children.Add(durationStack);

				// The card holds the 3-wide accent line and then the grid in one horizontal row.
				// This whole tree becomes the view of the cell.
				row.Children.Add(grid);
				card.Content = row;
				cell.View = card;
				return cell;
			}

			/// <summary>
			/// Checks each element of parentValues in order and returns the value from the first
			/// VisualElement whose Resources holds the key. Entries that are not VisualElements are
			/// skipped. If none match, it reads Application.Current.Resources, whose indexer throws
			/// KeyNotFoundException for an unknown key. For example, if the second element defines
			/// MyColumnSUBDefinitionCollection and the first does not, the second element's
			/// collection is used.
			/// </summary>
			private object FindStaticResource(string key)
			{
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
						return value;
				}
				return Application.Current.Resources[key];
			}
		}
	}
}
