// Stand-in for the maker's Lantedor.Windows.Data converters: NotConverter, the boolean negation
// used in bindings.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lantedor.Windows.Data.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b ? !b : value;
        }
    }
}
