/*
 * Builds in code the ViewCell used as the row template for the day's time-entry list, a job XAML
 * would otherwise do. TimesheetTemplateLoader keeps a reference to the page and calls
 * CreateTimeEntryCell once per requested row. The cell binds to properties of the row item it is
 * given as BindingContext (IsEditable, projectId, Category, TaskList, StartTime, EndTime,
 * TotalWorkdurationString and others). Its taps, focus and change events go to handlers on the
 * page, often with the row item or its RowId as the parameter. Last, the two time pickers are
 * registered by name in a name scope that belongs to the cell.
 */
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Strings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Models.TimeSheetModel;

namespace JalveTo
{
    public partial class TimeSheetSavepage : ContentPage
    {
        /// <summary>
        /// Loads the row template of the day's list (InitializeComponent) from CreateTimeEntryCell.
        /// </summary>
        private sealed class TimesheetTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose CreateTimeEntryCell builds the cells; it must be set before
            /// LoadDataTemplate is called, or that call throws a NullReferenceException.
            /// </summary>
            internal TimeSheetSavepage root;

            /// <summary>
            /// Each call builds a new ViewCell with its own controls, so every row gets separate
            /// views whose handlers all point at the same page instance.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.CreateTimeEntryCell();
            }
        }

        /// <summary>
        /// The card holds a 3-unit-wide line on the left and a grid of 6 auto-height rows by 3
        /// equal star columns. Rows are used as: 0 remove, 1 project, 2 task, 3 category, 4
        /// billable, status and comments, 5 start, end and duration. Grid.SetRow decides where a
        /// view appears, not the order of Children.Add, which is why task shows above category even
        /// though category is built first.
        /// </summary>
        private ViewCell CreateTimeEntryCell()
        {
            var cell = new ViewCell();
            // The binding path is resolved against the row item the list sets as BindingContext;
            // when IsEditable is false the whole cell is disabled.
            cell.SetBinding(Cell.IsEnabledProperty, new Binding("IsEditable"));

            var card = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 5)
            };
            // SetDynamicResource looks the style up by key and reapplies it if the resource
            // changes later; if the key is missing, the Frame keeps its default look.
            card.SetDynamicResource(VisualElement.StyleProperty, "ListViewCard");

            var cardLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cardLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var lineBox = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 3
            };
            lineBox.SetDynamicResource(BoxView.ColorProperty, "ListLineColor");
            cardLayout.Children.Add(lineBox);

            var entryGrid = new Grid
            {
                Margin = new Thickness(5, 10, 5, 10),
                RowSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            entryGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            // Auto rows size to their content, and three Star columns with the default weight of 1
            // each take one third of the width.
            for (int row = 0; row < 6; row++)
            {
                entryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            for (int column = 0; column < 3; column++)
            {
                entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            // Remove entry
            var removeLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(10, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The remove control sits in the top-right cell, row 0, column 2.
            Grid.SetRow(removeLayout, 0);
            Grid.SetColumn(removeLayout, 2);
            // Visibility follows IsEditable, so rows that cannot be edited show no remove button.
            removeLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditable", BindingMode.TwoWay));
            removeLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var removeLayoutTap = new TapGestureRecognizer();
            // The layout and the image inside it each carry a recognizer wired to the same
            // AddMore_Tapped handler with the same parameter.
            removeLayoutTap.Tapped += AddMore_Tapped;
            // Binding(".") binds to the BindingContext itself, so the handler receives the whole
            // row item as CommandParameter.
            removeLayoutTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            removeLayout.GestureRecognizers.Add(removeLayoutTap);

            var removeImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            removeImage.SetDynamicResource(Image.SourceProperty, "TimesheetremoveImage");
            var removeImageTap = new TapGestureRecognizer();
            removeImageTap.Tapped += AddMore_Tapped;
            removeImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            removeImage.GestureRecognizers.Add(removeImageTap);
            removeLayout.Children.Add(removeImage);
            entryGrid.Children.Add(removeLayout);

            // Project
            var projectLabel = new Label
            {
                Text = "Project ID ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(projectLabel, 1);
            Grid.SetColumn(projectLabel, 0);
            projectLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(projectLabel);

            // Nested grid spanning columns 1 and 2, with a star column for the field and an auto
            // column sized to the search icon.
            var projectGrid = new Grid();
            Grid.SetRow(projectGrid, 1);
            Grid.SetColumn(projectGrid, 1);
            Grid.SetColumnSpan(projectGrid, 2);
            projectGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var projectEntry = new RoundedEntry
            {
                Placeholder = "Select Project",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(projectEntry, 0);
            Grid.SetColumn(projectEntry, 0);
            // The entry spans both inner columns, so the search icon in the auto column is drawn
            // over the entry's right end.
            Grid.SetColumnSpan(projectEntry, 2);
            // Entry.Text binds two-way by default, so any text in the entry is written back to
            // projectId.
            projectEntry.SetBinding(Entry.TextProperty, new Binding("projectId"));
            projectEntry.SetDynamicResource(Entry.TextColorProperty, "LableTextBlackColor");
            projectGrid.Children.Add(projectEntry);

            // Empty label added after the entry in the same cells, so it is drawn above the entry
            // and receives the touches, which raise Project_tapped instead of starting text input.
            var projectOverlay = new Label
            {
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(projectOverlay, 0);
            Grid.SetColumn(projectOverlay, 0);
            Grid.SetColumnSpan(projectOverlay, 2);
            projectOverlay.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            var projectTap = new TapGestureRecognizer();
            projectTap.Tapped += Project_tapped;
            projectOverlay.GestureRecognizers.Add(projectTap);
            projectGrid.Children.Add(projectOverlay);

            var projectSearchImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(projectSearchImage, 0);
            Grid.SetColumn(projectSearchImage, 1);
            projectSearchImage.SetDynamicResource(Image.SourceProperty, "TimesheetsearchImage");
            projectGrid.Children.Add(projectSearchImage);
            entryGrid.Children.Add(projectGrid);

            // Category
            var categoryLabel = new Label
            {
                Text = "Category ",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Row 3, so the category controls appear below the task row built further down.
            Grid.SetRow(categoryLabel, 3);
            Grid.SetColumn(categoryLabel, 0);
            categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(categoryLabel);

            var categoryPicker = new RoundedPicker
            {
                Title = "Select type"
            };
            Grid.SetRow(categoryPicker, 3);
            Grid.SetColumn(categoryPicker, 1);
            Grid.SetColumnSpan(categoryPicker, 2);
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Category"));
            // TwoWay writes the user's choice back to SelectedCategory and also lets a change to
            // SelectedCategory move the picker.
            categoryPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedCategory", BindingMode.TwoWay));
            categoryPicker.Focused += CategoryPicker_FocusedEvent;
            // SelectedIndexChanged is raised whenever the selection changes, including when the
            // bound SelectedCategory sets it, so the handler runs for binding updates as well as
            // user picks.
            categoryPicker.SelectedIndexChanged += OnPickerSelectedIndexChanged;
            // Enabled state follows IsEditablePicker, a separate flag from the cell-level
            // IsEditable.
            categoryPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEditablePicker"));
            entryGrid.Children.Add(categoryPicker);

            // Task
            var taskLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The row label text comes from the item's TaskText instead of a fixed string like the
            // other labels.
            taskLabel.SetBinding(Label.TextProperty, new Binding("TaskText"));
            Grid.SetRow(taskLabel, 2);
            Grid.SetColumn(taskLabel, 0);
            taskLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(taskLabel);

            var taskPicker = new RoundedPicker
            {
                Title = "Select task"
            };
            taskPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("TaskList"));
            taskPicker.Focused += TaskPicker_FocusedEvent;
            // As with the category picker, this handler also runs when the bound SelectedTask
            // changes the selection.
            taskPicker.SelectedIndexChanged += TaskSelected_ChangedEvent;
            taskPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedTask", BindingMode.TwoWay));
            taskPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEditablePicker"));
            Grid.SetRow(taskPicker, 2);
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
            Grid.SetRow(billableLabel, 4);
            Grid.SetColumn(billableLabel, 0);
            billableLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            entryGrid.Children.Add(billableLabel);

            // Size by platform: iOS gives 35, Android gives 25, and any other platform gives 0,
            // which requests a zero-size check box.
            double checkBoxSize = Device.RuntimePlatform == Device.iOS ? 35d
                : Device.RuntimePlatform == Device.Android ? 25d
                : 0d;
            var billableCheckBox = new CheckBoxContentView("billable")
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = checkBoxSize,
                HeightRequest = checkBoxSize
            };
            billableCheckBox.SetValue(CheckBoxContentView.AllowTapProperty, true);
            Grid.SetRow(billableCheckBox, 4);
            Grid.SetColumn(billableCheckBox, 1);
            // Two-way, so toggling the box updates IsBillableTM on the row item.
            billableCheckBox.SetBinding(CheckBoxContentView.IsCheckedProperty, new Binding("IsBillableTM", BindingMode.TwoWay));
            entryGrid.Children.Add(billableCheckBox);

            // Status
            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(37, 0, 37, 0)
            };
            // Shares row 4 with the check box in column 1 and the comments icon in column 2; the
            // 37-unit side margins and end alignment place its text between them.
            Grid.SetRow(statusLabel, 4);
            Grid.SetColumn(statusLabel, 1);
            Grid.SetColumnSpan(statusLabel, 2);
            statusLabel.SetBinding(Label.TextProperty, new Binding("timeEntryStatus"));
            statusLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            // Looks up the colour converter in the page resources first, then in the application
            // resources.
            object statusConverter;
            if (!Resources.TryGetValue("TimesheetConverter", out statusConverter))
            {
                // The first TryGetValue already assigns statusConverter, null on a miss, so the
                // variable is definitely assigned even when Application.Current or its Resources
                // is null and this call is skipped.
                Application.Current?.Resources?.TryGetValue("TimesheetConverter", out statusConverter);
            }
            // If neither dictionary has the key, the 'as' cast yields null and the colour binding
            // has no converter; a found value that is not an IValueConverter also ends up null.
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("timeEntryStatus", converter: statusConverter as IValueConverter));
            entryGrid.Children.Add(statusLabel);

            // Comments
            var commentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Comments occupy row 4, column 2; a tap sends the row item to CommentsMonday_Tapped,
            // and the icon comes from the item's CommentsImg.
            Grid.SetRow(commentsLayout, 4);
            Grid.SetColumn(commentsLayout, 2);
            var commentsTap = new TapGestureRecognizer();
            commentsTap.Tapped += CommentsMonday_Tapped;
            commentsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            commentsLayout.GestureRecognizers.Add(commentsTap);

            var commentsImage = new Image
            {
                HeightRequest = 35,
                WidthRequest = 35,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            commentsImage.SetBinding(Image.SourceProperty, new Binding("CommentsImg"));
            commentsLayout.Children.Add(commentsImage);
            entryGrid.Children.Add(commentsLayout);

            // Times
            var timesGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The times grid spans all three outer columns in the last row.
            Grid.SetRow(timesGrid, 5);
            Grid.SetColumn(timesGrid, 0);
            Grid.SetColumnSpan(timesGrid, 3);
            timesGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            timesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star widths are relative weights, so 33.33, 33.33 and 33.34 (summing to 100) give
            // each column about a third of the width.
            timesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.33, GridUnitType.Star) });
            timesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.33, GridUnitType.Star) });
            timesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.34, GridUnitType.Star) });

            // Start time
            var startLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // No row is set, so the layout uses row 0, the only row of the times grid.
            Grid.SetColumn(startLayout, 0);
            startLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var startLabel = new Label
            {
                Text = "Start ",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            startLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            startLayout.Children.Add(startLabel);

            // The outer stack's background shows through its 1-unit padding around the inner
            // stack, drawing a thin border.
            var startBorder = new StackLayout
            {
                Padding = new Thickness(1)
            };
            startBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var startInner = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10, 1, 10)
            };
            startInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

            // The StyleId matches the name registered in the cell's name scope at the end of the
            // method.
            var startTimePicker = new BorderlessTimePicker
            {
                StyleId = "start_TimePicker",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Format = "HH:mm"
            };
            // TimePicker.Time binds two-way by default, so a picked time is written back to
            // StartTime.
            startTimePicker.SetBinding(TimePicker.TimeProperty, new Binding("StartTime"));
            startTimePicker.Focused += StartTimePicker_Focused;
            startTimePicker.Unfocused += StartTimePicker_UnFocused;
            // PropertyChanged is raised for every property of the picker, Time included, and both
            // pickers share this handler, with their StyleId values telling them apart.
            startTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            startInner.Children.Add(startTimePicker);

            var startTimeImage = new Image
            {
                Margin = new Thickness(5, 0, 3, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            startTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var startTimeImageTap = new TapGestureRecognizer();
            startTimeImageTap.Tapped += StartTimePicker_ImageTapped;
            // This parameter is the item's RowId, not the whole item as with the remove and
            // comments taps.
            startTimeImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("RowId"));
            startTimeImage.GestureRecognizers.Add(startTimeImageTap);
            startInner.Children.Add(startTimeImage);

            startBorder.Children.Add(startInner);
            startLayout.Children.Add(startBorder);
            timesGrid.Children.Add(startLayout);

            // End time
            var endLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(endLayout, 1);
            endLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");

            var endLabel = new Label
            {
                Text = "End ",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            endLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            endLayout.Children.Add(endLabel);

            var endBorder = new StackLayout
            {
                Padding = new Thickness(1)
            };
            endBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckLightgray");

            var endInner = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10, 1, 10)
            };
            endInner.SetDynamicResource(VisualElement.BackgroundColorProperty, "StckWhite");

            var endTimePicker = new BorderlessTimePicker
            {
                StyleId = "end_TimePicker",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Format = "HH:mm"
            };
            // Like the start picker, this binds two-way by default, so a picked time is written
            // back to EndTime.
            endTimePicker.SetBinding(TimePicker.TimeProperty, new Binding("EndTime"));
            endTimePicker.Focused += EndTimePicker_Focused;
            endTimePicker.PropertyChanged += MyTimePicker_PropertyChanged;
            endTimePicker.Unfocused += EndTimePicker_UnFocused;
            endInner.Children.Add(endTimePicker);

            var endTimeImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(5, 0, 3, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            endTimeImage.SetDynamicResource(Image.SourceProperty, "TimesheettimeImage");
            var endTimeImageTap = new TapGestureRecognizer();
            endTimeImageTap.Tapped += EndTimePickerImage_Tapped;
            endTimeImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("RowId"));
            endTimeImage.GestureRecognizers.Add(endTimeImageTap);
            endInner.Children.Add(endTimeImage);

            endBorder.Children.Add(endInner);
            endLayout.Children.Add(endBorder);
            timesGrid.Children.Add(endLayout);

            // Duration
            var durationLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            durationLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransperantBackgroundColor");
            Grid.SetColumn(durationLayout, 2);

            var durationLabel = new Label
            {
                Text = "Duration ",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            durationLabel.SetDynamicResource(VisualElement.StyleProperty, "LableWhiteColor");
            durationLayout.Children.Add(durationLabel);

            // Numeric keyboard for typing a duration; Entry.Text binds two-way by default, so the
            // text goes back to TotalWorkdurationString.
            var durationEntry = new RoundedEntry
            {
                IsEnabled = true,
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30
            };
            durationEntry.SetBinding(Entry.TextProperty, new Binding("TotalWorkdurationString"));
            // Turns off rounding for this entry, unlike the project entry, which keeps the
            // control's default.
            durationEntry.SetValue(RoundedEntry.IsRoundedProperty, false);
            // Focus entry and exit each have their own handler on the page.
            durationEntry.Unfocused += Duration_UnFocused;
            durationEntry.Focused += Duration_Focused;
            durationLayout.Children.Add(durationEntry);
            timesGrid.Children.Add(durationLayout);

            entryGrid.Children.Add(timesGrid);
            cardLayout.Children.Add(entryGrid);
            card.Content = cardLayout;
            cell.View = card;

            // Each cell gets its own name scope, so the same two names can be registered in every
            // row without clashing; registering one name twice in a scope would throw.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("start_TimePicker", startTimePicker);
            nameScope.RegisterName("end_TimePicker", endTimePicker);

            return cell;
        }
    }
}
