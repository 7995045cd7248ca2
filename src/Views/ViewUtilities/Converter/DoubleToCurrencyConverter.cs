using System;
using System.Globalization;
using JalveTo.Models;
using Xamarin.Forms;

namespace JalveTo.Views.ViewUtilities.Converter
{
    /// <summary>
    /// Shows an amount with the user's base currency in front, as the expense totals are shown.
    /// </summary>
    public class DoubleToCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return User.CurrencyCode + " " + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
