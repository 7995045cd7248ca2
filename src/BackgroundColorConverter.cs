using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Colour of the status dot on the weekly form lists, from the form_status text (a WorkStatus
    /// name).
    /// </summary>
    public class BackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToString())
            {
                case nameof(WorkStatus.Active):
                    return Color.FromHex("#4CAF50");
                case nameof(WorkStatus.Completed):
                    return Color.FromHex("#4AA9E3");
                case nameof(WorkStatus.Expired):
                    return Color.FromHex("#FF633A");
                default:
                    return Color.Gray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
