/*
 * Builds a form row for a currency amount: a title, a currency code box with an image, and a
 * numeric amount field that is kept in step with Value. A transparent overlay sits on top of the
 * currency cell, and tapping it hands off to the base picker flow. The Currency property and the
 * currency box are kept in line through OnPropertyChanged, which also sets placeholders for empty
 * or zero amounts when HasErrors changes.
 */
using System;
using Xamarin.Forms;
using JalveTo.Resources;
using System.Threading.Tasks;

namespace JalveTo.Views.Controls
{
    public class CurrencyFieldValueGrid : PickerFieldValueGrid
    {
        protected ImageEntry _currencyEntry;
        /// <summary>
        /// Two-way bindable currency code that starts as "INR".
        /// </summary>
        public static BindableProperty CurrencyProperty =
        BindableProperty.Create("Currency",
                                typeof(string),
                                typeof(CurrencyFieldValueGrid)
                                , propertyChanged: null
                                , defaultValue: "INR"
                                , defaultBindingMode: BindingMode.TwoWay);

        public string Currency
        {
            get
            {
                return (string)GetValue(CurrencyProperty);
            }
            set
            {
                SetValue(CurrencyProperty, value);

            }
        }

        /// <summary>
        /// Gives null when the key is missing, so each cast in Initialize needs its key to exist
        /// and hold a Color.
        /// </summary>
        object GetThemeColor(string key)
        {
            object color;
            Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out color);
            return color;
        }
       
        protected override void Initialize()
        {
            base.Initialize();
            // Rows and children set up by base.Initialize are dropped so the layout below replaces
            // them.
            RowDefinitions.Clear();
            Children.Clear();
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition());
            // A zero-height third row holds the picker, keeping it out of sight.
            RowDefinitions.Add(new RowDefinition() { Height = 0 });
            
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            _currencyEntry = new ImageEntry()
            {
                LineColor = (Xamarin.Forms.Color)GetThemeColor("EntryLineColor"),
                TextColor = (Xamarin.Forms.Color)GetThemeColor("LableTextWhiteColor"),
                Text = "INR",
                WidthRequest = 100,
                ImagePosition = ImagePosition.Right,
                BackgroundColor = (Xamarin.Forms.Color)GetThemeColor("PageSecondaryColor")

            };

            _currencyEntry.FontFamily = JalveTo.Resources.Fonts.DefaultFontFamily;
            _currencyEntry.FontSize = JalveTo.Resources.Fonts.FontSize_Options;

            // Focusing the amount field clears a zero value instead of opening the picker.
            ValueField.Focused -= OnTapped;
            ValueField.Focused += ValueField_Focused;

            _image.GestureRecognizers.Clear();
            // The empty grid shares row 1, column 0 with the image and currency box. It is added
            // last, so it sits on top and catches taps there.
            Grid gridImg = new Grid();
            TapGestureRecognizer imageTapped = new TapGestureRecognizer();
            imageTapped.Tapped += OnTapped;
            gridImg.GestureRecognizers.Add(imageTapped);

            TitleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            ValueField.HorizontalOptions = LayoutOptions.FillAndExpand;
           
            ValueField.TextChanged += ValueField_TextChanged;
            ValueField.Keyboard = Keyboard.Numeric;

            Grid.SetRow(TitleLabel, 0);
            Grid.SetColumn(TitleLabel, 0);
            Grid.SetColumnSpan(TitleLabel, 2);

            Grid.SetRow(_image, 1);
            Grid.SetColumn(_image, 0);

            Grid.SetRow(_picker, 2);
            Grid.SetColumn(_picker, 0);

            Grid.SetRow(_currencyEntry, 1);
            Grid.SetColumn(_currencyEntry, 0);

            Grid.SetRow(ValueField, 1);
            Grid.SetColumn(ValueField, 1);

            Grid.SetRow(gridImg, 1);
            Grid.SetColumn(gridImg, 0);
            Children.Add(TitleLabel);
            Children.Add(_picker);
            Children.Add(_currencyEntry);
            Children.Add(_image);
            Children.Add(ValueField);
            Children.Add(gridImg);


        }

        void ValueField_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the write when Value already matches.
            if (Value != e.NewTextValue)
            {
                Value = e.NewTextValue;
            }
        }

        protected async override void OnTapped(object sender, EventArgs e)
        {
            _currencyEntry.Unfocus();
            _picker.Title = "Select Country";
            // Waits 100 ms after unfocusing the currency box before base.OnTapped runs.
            await Task.Delay(100);
            base.OnTapped(sender, e);

        }

        void ValueField_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            double val;
            // A failed parse leaves val at 0, so text such as "abc" is cleared along with "0" or
            // "0.00", while "12" is kept.
            double.TryParse(ValueField.Text, out val);
            if (val.Equals(0.0)) { ValueField.Text = string.Empty; }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]  string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(Currency))
            {
                if (Currency != default(string))
                {
                    _currencyEntry.Text = Currency;
                    OnItemSelected(Currency);
                }
                else
                {
                    // A null Currency is reset to "INR", which calls this method again and then
                    // takes the branch above. An empty string is not null and is applied as it is.
                    Currency = "INR";
                }
            }

            if (propertyName == nameof(HasErrors))
            {
                // A missing or blank amount only sets the placeholder and stops here.
                if (string.IsNullOrEmpty(Value) || string.IsNullOrWhiteSpace(Value)) { ValueField.Placeholder = "Amount can not be empty"; return; }
                double val;
                // Clearing the text raises TextChanged, which sets Value to empty.
                if (double.TryParse(Value, out val) && val.Equals(0.0)) { ValueField.Text = string.Empty; ValueField.Placeholder = "Amount can not be zero"; }
            }
        }

        protected override void OnPickerItemSelected(string selectedItem)
        {
            // Keeps the text before the first comma, so "USD,Dollar" gives "USD". An item with no
            // comma is used whole.
            Currency = selectedItem.Split(',')[0];
            OnItemSelected(Currency);
        }
        public override View GetView()
        {
            return this;
        }


    }
}
