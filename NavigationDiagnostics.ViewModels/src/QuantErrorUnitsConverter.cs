/*
 * Converts between a raw unsigned count and display text at 1000 counts per unit, with three
 * decimals.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NavigationDiagnostics.ViewModels
{
    public class QuantErrorUnitsConverter : IValueConverter
    {
        const int unitsPerLsb = 1000;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            uint rawUnits;
            // Formats the value as eight hex digits and parses them back, which reads its 32-bit
            // pattern as unsigned: 1500 stays 1500, while an int -1000 becomes 4294966296 and
            // shows as 4294966.296.
            uint.TryParse(String.Format("{0:x8}", value), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rawUnits);
            double units;

            if (double.TryParse(rawUnits.ToString(), out units))
            {
                return (units / unitsPerLsb).ToString("F3", culture);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double quantError;
            if (double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out quantError))
            {
                // Example: "1.5" gives 1500; Convert.ToUInt32 rounds and throws for negative
                // results.
                return System.Convert.ToUInt32(quantError * unitsPerLsb);
            }

            return DependencyProperty.UnsetValue;
        }

    }
}
