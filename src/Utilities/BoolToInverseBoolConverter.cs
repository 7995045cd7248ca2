/*
 * Inverts a bound boolean for Xamarin.Forms bindings and hands any other value back unchanged.
 * Converting back is refused, so it only suits one-way bindings.
 */
using System;
using Xamarin.Forms;

namespace JalveTo.Utilities
{
    public class BoolToInverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is Boolean)
                {
                    bool theValue = (Boolean)value;
                    return !theValue;
                }
                else
                {
                    // A null or non-boolean value reaches the target as given, not as false.
                    return value;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
