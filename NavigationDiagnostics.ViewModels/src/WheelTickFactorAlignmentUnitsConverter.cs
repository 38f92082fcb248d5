/*
 * Converts raw integer units to display text at one million units per displayed unit, with six
 * decimals, and back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NavigationDiagnostics.ViewModels
{
    public class WheelTickFactorAlignmentUnitsConverter : IValueConverter
    {
        const int unitsPerLsb = 1000000;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double units;

            if (double.TryParse(value.ToString(), out units))
            {
                // Example: 1234567 shows as 1.234567.
                return (units / unitsPerLsb).ToString("F6", culture);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double factor;
            if (double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out factor))
            {
                // Example: "1.5" gives 1500000; results outside the Int32 range make
                // Convert.ToInt32 throw.
                return System.Convert.ToInt32(factor * unitsPerLsb);
            }

            return DependencyProperty.UnsetValue;
        }

    }
}
