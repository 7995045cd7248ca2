using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Turns true into false and back, e.g. to hide a view while another shows; a value that is not
    /// a bool counts as false.
    /// </summary>
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
