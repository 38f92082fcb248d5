using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Controls.Layers
{
    /// <summary>
    /// Value converter to convert a coordinate to a visibility.
    /// </summary>
    [ValueConversion(typeof(Coordinate), typeof(Visibility))]
    sealed class VehicleVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a coordinate to a visibility: visible when the coordinate is set, collapsed otherwise.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetType">Output Type expected.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Value converted.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Any value that is not a Coordinate, including null or DependencyProperty.UnsetValue,
            // gives Collapsed, so the vehicle stays hidden until a real position is bound.
            if (value is Coordinate)
            {
                Coordinate point = (Coordinate)value;
                if (!point.IsEmpty)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        /// <param name="targetType">The type to convert back to.</param>
        /// <param name="parameter">The parameter of the converter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Nothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A binding that tries to write back would throw.
            throw new NotSupportedException();
        }

        #endregion
    }
}
