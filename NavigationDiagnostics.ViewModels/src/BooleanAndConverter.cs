/*
 * Multi-binding converter that gives true only when every bound value is a bool set to true.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace NavigationDiagnostics.ViewModels
{
    public class BooleanAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (object value in values)
            {
                // Non-bool inputs, such as unset binding values, count as false, and an empty
                // values array yields true.
                if (!(value is bool))
                    return false;
                if (!(bool)value)
                    return false;
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
