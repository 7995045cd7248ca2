using System;
using System.Globalization;
using JalveTo.Models;
using Xamarin.Forms;

namespace JalveTo.Views.ViewUtilities.Converter
{
    /// <summary>
    /// The exchange rate and amount are shown only for a line in a currency other than the
    /// user's base currency.
    /// </summary>
    public class ExchangeAmountVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var currency = value as string;
            return !string.IsNullOrEmpty(currency) && currency != User.CurrencyCode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
