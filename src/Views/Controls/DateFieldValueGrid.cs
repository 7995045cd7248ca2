/*
 * Shows a date as dd/MM/yyyy text in the inherited value field and opens a CustomDatePicker when
 * the field or its calendar icon is tapped. Picking a date updates _date and Value, then raises
 * DatePropertyChanged. A tap also fills an empty Value with today's text, and resets Value when
 * the current text falls after today or before the profile's hire date. The picker's own range is
 * bounded the same way: from hiredDate, when present, up to today.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    public class DateFieldValueGrid : FieldValueGrid
    {
        /// <summary>
        /// Computed once, when the type is first used, so every instance shares the day on which
        /// the class was initialized.
        /// </summary>
        private static string defaultDate = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        private JalveTo.Helper.CustomDatePicker _datePicker;
        public event DatePropertyChangedEventHandler DatePropertyChanged;
        
        private static DateTime dateTime = DateTime.Now.Date;
        /// <summary>
        /// Instance initializers run in textual order: parese parses defaultDate into the static
        /// dateTime, and _date on the next line copies that result, so each new control starts on
        /// the same day as defaultDate.
        /// </summary>
        private bool parese = DateTime.TryParseExact(defaultDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);

        private DateTime _date = dateTime;
        public DateFieldValueGrid()
        {
            Initialize();
        }
        public override View GetView()
        {
            return this;
        }

        /// <summary>
        /// Once a Value exists, setting Date only moves the picker, and _date follows through the
        /// picker's DateSelected event.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (Value != null)
                {
                    _datePicker.Date = value;
                }
                else
                {
                    _date = value;
                }
            }
        }
        object GetThemeColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object containerColorOnFocus);
            return containerColorOnFocus;
        }
        void Initialize()
        {
            Color lineColor = (Color)GetThemeColor("EntryLineColor");
            string calendarIcon = (string)GetThemeColor("calendarIcon");

            _datePicker = new JalveTo.Helper.CustomDatePicker();
            _datePicker.LineColor = lineColor;
            _datePicker.DateSelected += DatePicker_DateSelected;
            // If the default text fails to parse, the picker falls back
            // to today instead of to the unparsed date.
            if (parese == false)
            {

                _datePicker.Date = DateTime.Now.Date;
            }
            else
            {
                _datePicker.Date = Date;
            }
            // hiredDate is read as text through Convert.ToDateTime, which follows the current
            // culture, so the earliest selectable date depends on how that text is formatted.
            if (!string.IsNullOrEmpty(Models.EmpProfile.MyProfile.hiredDate))
            {
                _datePicker.MinimumDate = Convert.ToDateTime(Models.EmpProfile.MyProfile.hiredDate);
            }
            _datePicker.MaximumDate = DateTime.Now.Date;
            // A zero-height row is appended and the picker placed in row 2; the picker is opened
            // from code through Focus in OnTapped.
            RowDefinitions.Add(new RowDefinition { Height = 0 });
            Grid.SetRow(_datePicker, 2);

            var icon = new Image
            {
                HeightRequest = ImageEntry.ImageSize,
                WidthRequest = ImageEntry.ImageSize,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 5)
            };
            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += OnTapped;


            icon.GestureRecognizers.Add(imageTap);
            icon.Source = ImageSource.FromFile(calendarIcon);

            // Focusing the text field is routed to the same handler as tapping the icon.
            ValueField.Focused += OnTapped;
            ValueField.ImagePosition = ImagePosition.Right;
            ValueField.Keyboard = Keyboard.Telephone;

            Grid.SetRow(icon, 1);
            Children.Add(icon);
            Children.Add(_datePicker);
        }
        /// <summary>
        /// Keeps _date and Value in step with the picker, formatting Value as dd/MM/yyyy in the
        /// invariant culture, then notifies listeners with no arguments.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            _date = e.NewDate;
            Value = e.NewDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (DatePropertyChanged != null)
                DatePropertyChanged();

        }

        private async void OnTapped(object sender, EventArgs e)
        {

            // The handler waits 100 ms after unfocusing the text field before it works with the
            // picker.
            ValueField.Unfocus();

            await System.Threading.Tasks.Task.Delay(100);
            // Unfocusing first means the Focus call below acts on an unfocused picker, even if the
            // picker already had focus.
            if (_datePicker.IsFocused)
            {
                _datePicker.Unfocus();
            }
            _datePicker.Focus();
            // An empty field is filled with defaultDate, and the picker is moved to today.
            if (string.IsNullOrEmpty(Value))
            {
                Value = defaultDate;
                _datePicker.Date = DateTime.Now.Date;
            }
            // Any exception in the parsing or range checks, such as hiredDate text that
            // Convert.ToDateTime cannot read, is swallowed, and Value stays as already set.
            try
            {
                if (!string.IsNullOrEmpty(Value))
                {
                    DateTime dateDateTime;
                    DateTimeFormatInfo siFormat = new DateTimeFormatInfo();
                    siFormat.DateSeparator = "/";
                    const DateTimeStyles styles = DateTimeStyles.AllowWhiteSpaces;
                    // Tries day-first, then month-first: 13/05/2024 parses as dd/MM; 05/13/2024
                    // fails dd/MM because 13 is not a month, then parses as MM/dd. Text valid both
                    // ways, such as 04/05/2024, is read day-first.
                    bool result = DateTime.TryParseExact(Value, "dd/MM/yyyy", siFormat, styles, out dateDateTime);
                    if (result)
                    {
                        var convertedDate = DateTime.ParseExact(Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        DateTime.TryParse(convertedDate.ToString("yyyy-MM-dd"), out dateDateTime);
                    }
                    else
                    {
                        result = DateTime.TryParseExact(Value, "MM/dd/yyyy", siFormat, styles, out dateDateTime);
                        if (result)
                        {
                            var combineConvertedDate = DateTime.ParseExact(Value, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                            DateTime.TryParse(combineConvertedDate.ToString("yyyy-MM-dd"), out dateDateTime);
                        }
                    }
                    // A date after today or before the hire date resets Value to defaultDate.
                    // Without a hire date, only the upper bound is checked. If neither pattern
                    // matched, dateDateTime is DateTime.MinValue, which lies below any hire date,
                    // so Value is reset in that case too.
                    if (!string.IsNullOrEmpty(Models.EmpProfile.MyProfile.hiredDate))
                    {
                        DateTime hiredDate = Convert.ToDateTime(Models.EmpProfile.MyProfile.hiredDate);
                        if (dateDateTime.Date > DateTime.Now.Date || dateDateTime.Date < hiredDate.Date)
                        {
                            Value = defaultDate;
                            return;
                        }
                    }
                    else if (string.IsNullOrEmpty(Models.EmpProfile.MyProfile.hiredDate))
                    {
                        if (dateDateTime.Date > DateTime.Now.Date)
                        {
                            Value = defaultDate;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //do nothing

            }

        }
    }

}
