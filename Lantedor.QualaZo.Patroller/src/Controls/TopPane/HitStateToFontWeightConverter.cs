using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts hit states to style font-weight.
    /// </summary>
    [ValueConversion(typeof(HitUserAction), typeof(FontWeight))]
    internal sealed class HitStateToFontWeightConverter : IValueConverter
    {
        #region IValueConverter implementors

        /// <summary>
        /// Do not call directly.
        /// Converts a hit user action to a font weight.
        /// </summary>
        /// <param name="value">type HitUserAction</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Bold font weight if hit state is worth noticing.</returns>        
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only Confirmed turns bold. Every other action, null, or a value of another type
            // gives Normal.
            if(value is HitUserAction)
            {
                var state = (HitUserAction)value;
                if (state == HitUserAction.Confirmed)
                    return FontWeights.Bold;
                
            }
            return FontWeights.Normal;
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
