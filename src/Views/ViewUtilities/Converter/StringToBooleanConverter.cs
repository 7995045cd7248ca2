using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo.Views.ViewUtilities.Converter
{
    /// <summary>
    /// True once a text is filled in, e.g. the approver can be chosen once a project is.
    /// </summary>
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
