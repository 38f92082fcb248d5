using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Converter for formatting an ISupportLocation <see cref="ISupportLocation"/>'s location
    /// based on the LocationDisplayType given.
    /// </summary>
    public sealed class LocationDisplayTypeConverter : IMultiValueConverter
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating if this converter should mask empty address results. if true, this converter will return the Location instead of an empty address.
        /// </summary>
        public bool MaskEmptyAddress
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of an LocationDisplayTypeConverter class that will mask empty addresses.
        /// </summary>
        public LocationDisplayTypeConverter()
        {
            MaskEmptyAddress = true;
        }

        #endregion

        #region IMultiValueConverter Members
        /// <summary>
        /// Converts a tuple of LocationDisaplyType and ISupportLocation to a formatted coordinate string based on the LocationDisplayType given.
        /// </summary>
        /// <param name="values">An ordered tuple of LocationDisplayType and ISupportLocation (In this order).</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding order matters: values[0] must be the display type and values[1] the address
            // source.
            if (values.Length < 2)
            {
                return Language.STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION;
            }

            // Also catches DependencyProperty.UnsetValue, which WPF passes before a binding
            // resolves.
            if (!((values[0] is LocationDisplayType) && (values[1] is ISupportAddress)))
            {
                return Language.STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION;
            }

            var address = (ISupportAddress)values[1];

            if (!address.Location.HasValue)
            {
                return Language.STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION;
            }

            switch ((LocationDisplayType)values[0])
            {
                case LocationDisplayType.GeodecodedAddress:
                    if (string.IsNullOrEmpty(address.Address))
                    {
                        // With masking on, an unresolved address falls back to
                        // degrees-minutes-seconds rather than showing an error.
                        return MaskEmptyAddress ? address.Location.Value.ToDegreeMinutesSeconds("N", "S", "E", "W") : Language.STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION;
                    }
                    else
                    {
                        return address.Address;
                    }

                case LocationDisplayType.CoordinateDecimal:
                    // Always five decimals, ignoring the configured precision that
                    // AddressTextBlock uses; the current culture picks the decimal separator.
                    return string.Format("{0}: {1}, {2}: {3}",
                        Language.STE_LABEL_LATITUDE,
                        string.Format("{0:0.00000}", address.Location.Value.Latitude),
                        Language.STE_LABEL_LONGITUDE,
                        string.Format("{0:0.00000}", address.Location.Value.Longitude));

                case LocationDisplayType.CoordinateDms:
                    return address.Location.Value.ToDegreeMinutesSeconds("N", "S", "E", "W");

                default:
                    return Language.STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION;
            }
        }

        /// <summary>
        /// Unsupported. This converter is one-way only.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
