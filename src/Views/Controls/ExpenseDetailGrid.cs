/*
 * Builds a three-row card for one expense item: a Date caption with the bound Date, an Amount
 * caption with the bound Currency and Amount side by side, and a Remove label spanning both
 * columns. Values come from the BindingContext by property name, and ID is bound to its ID
 * property. Tapping the card runs TapCommand with the BindingContext. Tapping Remove awaits a tap
 * effect and then runs ClearCommand with the same object. Each command is skipped when null.
 */
using System;
using System.Windows.Input;
using JalveTo.Views.ViewUtilities;
using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    public class ExpenseDetailGrid : Grid
    {
        /// <summary>
        /// Defaults to new Guid() and flows one way, from the binding source into this grid.
        /// </summary>
        public static BindableProperty IDProperty = BindableProperty.Create("ID", typeof(Guid), typeof(ExpenseDetailGrid), new Guid(), BindingMode.OneWay);
        public Guid ID
        {
            get { return (Guid)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }

        /// <summary>
        /// Both commands receive the BindingContext as their parameter, not the grid itself.
        /// </summary>
        public ICommand TapCommand { get; set; }
        public ICommand ClearCommand { get; set; }

        object GetThemeColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object resourceValue);
            return resourceValue;
        }
        /// <summary>
        /// Every theme key read here must exist in Application.Current.Resources with the type it
        /// is cast to, because a missing key yields null. The background is set after the layout is
        /// built.
        /// </summary>
        public ExpenseDetailGrid()
        {
            InitializeCompoents();
            Color pageHighlited = (Color)GetThemeColor("PageHighlited");
            BackgroundColor = pageHighlited;
        }
        void InitializeCompoents()
        {
            Color lableTextWhiteColor = (Color)GetThemeColor("LableTextWhiteColor");
            Color primaryColor = (Color)GetThemeColor("PageHighlited");
            Color SecondaryColor = (Color)GetThemeColor("LableTextWhiteColor");
            Color lableTextGrayColor = (Color)GetThemeColor("LableTextGrayColor");

            HorizontalOptions = LayoutOptions.Center;

            // A fixed 120-unit height holds the three auto-sized rows with 20 units between them.
            HeightRequest = 120;
            RowSpacing = 20;
            ColumnSpacing = 10;
            Padding = JalveTo.Resources.MarginsAndPaddings.ExpenseGridPadding;
            // Clears rows, columns and children, so the definitions added below are the only ones.
            ResetRowsAndColumns();

            // Binds to the context's ID property, so ID changes whenever the BindingContext
            // changes.
            this.SetBinding(IDProperty, "ID");
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 sizes to its captions; column 1 takes the remaining width, where the date
            // and amount values sit aligned to the end.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var removeLabel = new Label
            {
                TextColor = JalveTo.Resources.Colors.BrandColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = JalveTo.Resources.Constants.Remove,
                HeightRequest = 40,
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += async (s, e) =>
            {
                // ClearCommand runs only after the awaited ShowTapEffect call finishes on the
                // tapped label.
                await ViewEffects.ShowTapEffect(s as View);
                ClearCommand?.Execute(BindingContext);
            };
            removeLabel.GestureRecognizers.Add(tapGesture);

            var txtDate = new Label
            {
                TextColor = lableTextWhiteColor
            };

            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                TextColor = lableTextWhiteColor
            };

            var amountLabel = new Label
            {
                TextColor = lableTextWhiteColor
            };

            var valueLabel = new Label
            {
                TextColor = lableTextWhiteColor
            };
            var valueCurrencyLabel = new Label
            {
                TextColor = lableTextWhiteColor
            };

            // Currency and Amount go into this horizontal stack in that order, so they read as one
            // value in row 1, column 1.
            var horizontalGrid = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            txtDate.Text = JalveTo.Resources.Constants.Date;
            dateLabel.SetBinding(Label.TextProperty, "Date");

            amountLabel.Text = JalveTo.Resources.Constants.Amount;
            valueCurrencyLabel.SetBinding(Label.TextProperty, "Currency");
            valueLabel.SetBinding(Label.TextProperty, "Amount");


            txtDate.FontSize = JalveTo.Resources.Fonts.FontSize_Options;
            txtDate.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;
            valueCurrencyLabel.FontSize = JalveTo.Resources.Fonts.FontSize_Options;
            valueCurrencyLabel.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;

            dateLabel.FontSize = JalveTo.Resources.Fonts.FontSize_Options;
            dateLabel.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;

            amountLabel.FontSize = JalveTo.Resources.Fonts.FontSize_Options;
            amountLabel.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;

            valueLabel.FontSize = JalveTo.Resources.Fonts.FontSize_Options;
            valueLabel.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;

            Grid.SetRow(txtDate, 0);
            Grid.SetColumn(txtDate, 0);
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);

            // amountLabel gets no column and so stays in the default column 0.
            Grid.SetRow(amountLabel, 1);
            Grid.SetColumn(valueLabel, 0);
            Grid.SetRow(horizontalGrid, 1);
            Grid.SetColumn(horizontalGrid, 1);
            Grid.SetRow(removeLabel, 2);
            Grid.SetColumn(removeLabel, 0);
            Grid.SetColumnSpan(removeLabel, 2);
            // The whole card is tappable and hands its BindingContext to TapCommand.
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += (s, e) =>
            {
                TapCommand?.Execute(BindingContext);

            };
            GestureRecognizers.Add(gesture);
            horizontalGrid.Children.Add(valueCurrencyLabel);
            horizontalGrid.Children.Add(valueLabel);
            Children.Add(txtDate);
            Children.Add(dateLabel);
            Children.Add(amountLabel);
            Children.Add(horizontalGrid);
            Children.Add(removeLabel);
        }
        /// <summary>
        /// Called only from InitializeCompoents, before any row, column or child is added there.
        /// </summary>
        void ResetRowsAndColumns()
        {
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            Children.Clear();
        }

    }
}
