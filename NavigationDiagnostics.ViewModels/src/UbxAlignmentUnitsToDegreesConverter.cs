/*
 * Converts alignment angles between raw hundredths of a degree and degree text with two decimals.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NavigationDiagnostics.ViewModels
{
    public class UbxAlignmentUnitsToDegreesConverter : IValueConverter
    {
        const int unitsPerDegree = 100;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double units;

            if (double.TryParse(value.ToString(), out units))
            {
                // Example: 12345 shows as 123.45.
                return (units / unitsPerDegree).ToString("F2", culture);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double degrees;
            if (double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out degrees))
            {
                // Example: "-1.5" gives -150; Convert.ToInt32 rounds the product to the nearest
                // integer.
                return System.Convert.ToInt32(degrees * unitsPerDegree);
            }

            return DependencyProperty.UnsetValue;
        }

    }
}
