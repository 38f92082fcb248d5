using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.Enumerations
{
    /// <summary>
    /// Display localized strings.
    /// </summary>
    public class IntrinsicStringLocalizer : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Convert a string to its localized value.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetType">Type of target.</param>
        /// <param name="parameter">Converter parameter.</param>
        /// <param name="culture">Culture info.</param>
        /// <returns>Localized value of the string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the two manual review attribute values are translated; every other value,
            // strings included, passes through unchanged.
            if (value is string)
            {
                switch (value as string)
                {
                    case DbAttributeValues.PlateEdited:
                        return Language.STE_LABEL_PLATE_EDITED;
                    case DbAttributeValues.Misread:
                        return Language.STE_LABEL_PLATE_MISREAD;
                }
            }

            return value;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetType">Type of target.</param>
        /// <param name="parameter">Converter parameter.</param>
        /// <param name="culture">Culture info.</param>
        /// <returns>Never returns.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding is one-way only; a two-way binding would throw here.
            throw new NotImplementedException();
        }
        #endregion
    }
}
