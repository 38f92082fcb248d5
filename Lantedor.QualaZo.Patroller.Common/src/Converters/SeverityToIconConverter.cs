using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Lantedor.QualaZo.Resource.Images;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Converter that will map Severity <see cref="Severity"/> enumeration into an image source representing the enumeration.
    /// </summary>
    public class SeverityToIconConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Converts a severity enumeration into its associated icon.
        /// </summary>
        /// <param name="value">The severity level to convert into an icon.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>ImageSource</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or other input type falls through and yields no icon.
            if (value is Severity)
            {
                switch ((Severity)value)
                {
                    case Severity.Alert:
                        return ImageProvider.GetImageSource(PatrollerImage.Silhouette_alt);
                    case Severity.Warning:
                        // Warning takes its icon from a different image set than the other two
                        // severities.
                        return ImageProvider.GetImageSource(LargeImage.Error16);
                    case Severity.Other:
                        return ImageProvider.GetImageSource(PatrollerImage.Silhouette);
                }
            }

            // Severity values with no case here map to no icon.
            return null;
        }

        /// <summary>
        /// This converter does not implement the back conversion.
        /// </summary>
        /// <param name="value">Not implemented.</param>
        /// <param name="targetType">Not implemented.</param>
        /// <param name="parameter">Not implemented.</param>
        /// <param name="culture">Not implemented.</param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
