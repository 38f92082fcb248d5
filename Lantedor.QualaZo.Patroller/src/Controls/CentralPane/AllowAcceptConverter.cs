using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Entities;
using Hit = Lantedor.QualaZo.Common.Facades.Hit;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Multi Value Converter for Hit/IsAccepting.
    /// </summary>
    public sealed class AllowAcceptConverter : IMultiValueConverter
    {

        /// <summary>
        /// Converts a set of values.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The type of the target property, as a type reference (<see cref="T:System.Type"/> for Microsoft .NET, a TypeName helper struct for Microsoft Silverlight).</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used. A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value. A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly a Hit and a bool. During binding setup the values can be UnsetValue,
            // and then it falls through to true.
            if (
                (2 == values.Length)
                && values[0] is Hit
                && values[1] is bool)
            {
                var hit = (Hit)values[0];
                var isAccepting = (bool)values[1];

                // Only plate hits are limited by the accepting state. All other hit types can
                // always be accepted.
                if (hit.Type == HitType.Plate)
                {
                    return isAccepting;
                }
            }

            // The default is to allow, so a missing or wrongly typed input never blocks the
            // action.
            return true;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Nothing.</returns>
        /// <exception cref="NotSupportedException">NotSupportedException.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Used only for one-way bindings. Writing back throws.
            throw new NotSupportedException();
        }
    }
}
