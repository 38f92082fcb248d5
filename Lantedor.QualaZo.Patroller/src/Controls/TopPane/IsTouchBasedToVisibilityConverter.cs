using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converter from bool to scroll bar visibility.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(ScrollBarVisibility))]
    internal sealed class IsTouchBasedToVisibilityConverter : IValueConverter
    {
        #region Properties

        public bool Inverted { get; set; }

        #endregion

        #region IValueConverter Members 

        /// <summary>
        /// Do not call directly.
        /// Converts bool to a scroll bar visibility option.
        /// </summary>
        /// <param name="value">type bool</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Hidden on true, Auto on false.</returns>        
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A direct cast, so a null or non-bool value throws. Inverted is never read here: true
            // always gives Hidden and false gives Auto.
            var currentValue = (bool)value;
            if (currentValue)
                return ScrollBarVisibility.Hidden;
            
            return ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Do not call directly.
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
