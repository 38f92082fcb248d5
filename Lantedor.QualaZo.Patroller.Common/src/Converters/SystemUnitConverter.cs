using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Converts from one system unit to another.
    /// </summary>
    public class SystemUnitConverter : IValueConverter
    {
        #region Static Object

        /// <summary>
        /// Conversion factor for converting inches to centimeters.
        /// </summary>
        private static readonly decimal InchesToCentimeters = 2.54m;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets source type of the conversion. The type that the value is currently in.
        /// </summary>
        public SystemUnitType SourceType { get; set; }

        /// <summary>
        /// Gets or sets target type of the conversion. The type that the value will be converted to.
        /// </summary>
        public SystemUnitType TargetType { get; set; }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts the value of the source unit system to the target unit system
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">This property is unused by the converter.</param>
        /// <param name="parameter">This property is unused by the converter.</param>
        /// <param name="culture">This property is unused by the converter.</param>
        /// <returns>Converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack swaps the two types, so a two-way binding converts values back into the
            // source unit.
            return InternalConvert(value, SourceType, TargetType);
        }

        /// <summary>
        /// Converts the value of the target unit system to the source unit system.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">This property is unused by the converter.</param>
        /// <param name="parameter">This property is unused by the converter.</param>
        /// <param name="culture">This property is unused by the converter.</param>
        /// <returns>Converted value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InternalConvert(value, TargetType, SourceType);
        }

        #endregion

        private object InternalConvert(object value, SystemUnitType conversionSourceType, SystemUnitType conversionTargetType)
        {
            // Equal units pass the value through untouched, whatever its type.
            if (conversionSourceType == conversionTargetType)
            {
                return value;
            }

            // Only decimal values are scaled; double, int or string pass through unconverted. Any
            // non-metric target is taken as inches, e.g. 10 in to 25.4 cm and 25.4 cm back to 10
            // in.
            if (value is decimal)
            {
                return conversionTargetType == SystemUnitType.Metric ? (decimal)value * InchesToCentimeters : (decimal)value / InchesToCentimeters;
            }

            return value;
        }
    }
}
