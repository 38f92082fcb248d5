using System;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Converters;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// Text box representing an ISupportLocation object.
    /// </summary>
    public class AddressTextBlock : TextBlock
    {
        /// <summary>
        /// Those two values stores the current configuration.
        /// These configuration are stored locally in this control because we don't want to react to configuration change event.
        /// We only need to react to application start and application configuration change. This configuration change will appear
        /// when the control is loaded and when the configuration changed from the configuration tool. We don't need to put a viewer
        /// level configuration on the message because the page control won't be reconstructed when the change to repaint.
        /// </summary>
        private static readonly int LatitudePrecision;
        private static readonly int LongitudePrecision;

        #region Constructors

        /// <summary>
        /// Initializes the static members of the <see cref="AddressTextBlock" /> class.
        /// </summary>
        static AddressTextBlock()
        {
            // Defaults used when no UI configuration exists at type load.
            LatitudePrecision = 5;
            LongitudePrecision = 5;

            // Read once per process in the static constructor; later configuration changes only
            // take effect after a restart.
            var uiConfiguration = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;
            if (uiConfiguration == null)
            {
                return;
            }

            LatitudePrecision = uiConfiguration.Mapping.GpsLatitudePrecision;
            LongitudePrecision = uiConfiguration.Mapping.GpsLongitudePrecision;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressTextBlock"/> class.
        /// </summary>
        public AddressTextBlock()
        {
            // Handlers are never removed; they live as long as the control.
            Loaded += OnLoaded;
            TouchDown += OnTouchDown;
            MouseDown += OnMouseDown;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the ISupportLocation object associated with this object. This property stores the value of <see cref="AddressTextBlock.AddressSourceProperty"/>.
        /// </summary>
        public ISupportAddress AddressSource
        {
            get
            {
                return (ISupportAddress)GetValue(AddressSourceProperty);
            }
            set
            {
                SetValue(AddressSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets the formatted address. This property stores the value of <see cref="AddressTextBlock.FormattedAddressPropertyKey"/>.
        /// </summary>
        public string FormattedAddress
        {
            get
            {
                return (string)GetValue(FormattedAddressPropertyKey.DependencyProperty);
            }

            private set
            {
                SetValue(FormattedAddressPropertyKey, value);
            }
        }

        /// <summary>
        /// Gets the location of this ISupportLocation. <see cref="ISupportLocation.Location"/>. This property stores the value of <see cref="AddressTextBlock.LocationProperty"/>.
        /// </summary>
        public Coordinate Location
        {
            get
            {
                return (Coordinate)GetValue(LocationProperty);
            }

            private set
            {
                SetValue(LocationProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the location display type. This value determines how the location associated with this class should be displayed (address, GPS, etc.).
        /// This property stores the value of <see cref="AddressTextBlock.LocationDisplayTypeProperty"/>.
        /// </summary>
        public LocationDisplayType LocationDisplayType
        {
            get
            {
                return (LocationDisplayType)GetValue(LocationDisplayTypeProperty);
            }

            set
            {
                SetValue(LocationDisplayTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this TextBlock uses a geodecoding.
        /// </summary>
        public bool UsingGeodecoding
        {
            get
            {
                return (bool)GetValue(UsingGeodecodingProperty);
            }
            set
            {
                SetValue(UsingGeodecodingProperty, value);
            }
        }
        #endregion

        #region Public Static Properties

        /// <summary>
        /// Object that represents an instance of an ISupportLocation object. This value is mirrored in the human readable form in the UI.
        /// </summary>
        public static readonly DependencyProperty AddressSourceProperty = DependencyProperty.Register("AddressSource", typeof(ISupportAddress), typeof(AddressTextBlock), new PropertyMetadata(null, OnPropertyAddressSourceChanged));

        /// <summary>
        /// Determines how the user should be presented with location information.
        /// </summary>
        public static readonly DependencyProperty LocationDisplayTypeProperty = DependencyProperty.Register("LocationDisplayType", typeof(LocationDisplayType), typeof(AddressTextBlock), new PropertyMetadata(LocationDisplayType.GeodecodedAddress, OnPropertyLocationDisplayTypeChanged));

        /// <summary>
        /// Mirrors the Location property of <see cref="ISupportLocation"/> and should be used in adition to any property 
        /// that mirrors the ISupportLocation object located in <see cref="AddressTextBlock"/> to update the formatted address.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(Coordinate), typeof(AddressTextBlock), new PropertyMetadata(new Coordinate(0, 0), OnPropertyLocationChanged));

        /// <summary>
        /// Tells if this TextBlock uses a geodecoding.
        /// </summary>
        public static readonly DependencyProperty UsingGeodecodingProperty = DependencyProperty.Register("UsingGeodecoding", typeof(bool), typeof(AddressTextBlock), new PropertyMetadata(false, OnPropertyUsingGeodecodingChanged));

        /// <summary>
        /// Stores the formatted address of the ISupportLocation to display.
        /// </summary>
        private static readonly DependencyPropertyKey FormattedAddressPropertyKey = DependencyProperty.RegisterReadOnly("FormattedAddress", typeof(string), typeof(AddressTextBlock), new PropertyMetadata(string.Empty));
        #endregion


        private static void OnPropertyAddressSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddressTextBlock)
            {
                ((AddressTextBlock)d).UpdateFormattedAddress();
            }
        }

        private static void OnPropertyLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddressTextBlock)
            {
                ((AddressTextBlock)d).OnLocationChanged();
            }
        }

        private static void OnPropertyLocationDisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddressTextBlock)
            {
                ((AddressTextBlock)d).OnLocationDisplayTypeChanged();
            }
        }

        private static void OnPropertyUsingGeodecodingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddressTextBlock)
            {
                ((AddressTextBlock)d).OnUsingGeodecodingChanged();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The empty result is passed through StringToTiretConverter like any other value.
            if (AddressSource == null)
            {
                FormattedAddress = string.Empty;
            }

            // Text is bound, not set directly, so every FormattedAddress update repaints through
            // the converter.
            var binding = new Binding
            {
                Path = new PropertyPath("FormattedAddress"),
                Converter = new StringToTiretConverter(),
                Source = this,
                Mode = BindingMode.OneWay
            };
            SetBinding(TextProperty, binding);

            // Mirrors the source's Location so moving a read refreshes the text; AddressSource
            // alone only fires on replacement. This binding exists only after Loaded.
            var locationBinding = new Binding
            {
                Path = new PropertyPath("AddressSource.Location"),
                Source = this,
                Mode = BindingMode.OneWay
            };
            SetBinding(LocationProperty, locationBinding);

        }

        private void OnLocationChanged()
        {
            UpdateFormattedAddress();
        }

        private void OnLocationDisplayTypeChanged()
        {
            UpdateFormattedAddress();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ToggleDisplayType();
            // Marked handled so a parent does not act on the same press as well.
            e.Handled = true;
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            ToggleDisplayType();
            e.Handled = true;
        }

        private void OnUsingGeodecodingChanged()
        {
            UpdateFormattedAddress();
        }

        private static string GetFormattedCoordinate(Coordinate coordinate, CoordinateType type)
        {
            // The cast through GeoCoordinate lets a null coordinate be compared with Coordinate's
            // equality operator.
            if (coordinate == (Coordinate)(GeoCoordinate)null || coordinate.IsEmpty)
            {
                return string.Empty;
            }

            switch (type)
            {
                case CoordinateType.Decimal:
                    return string.Format(
                        Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_DECIMAL_GPS_LOCATION_LAT_LONG,
                        coordinate.Latitude.ToString("F" + LatitudePrecision.ToString()),
                        coordinate.Longitude.ToString("F" + LongitudePrecision.ToString()));
                case CoordinateType.Dms:
                    return coordinate.ToDegreeMinutesSeconds(
                        Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_CARDINAL_ABBR_NORTH,
                        Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_CARDINAL_ABBR_SOUTH,
                        Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_CARDINAL_ABBR_EAST,
                        Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_CARDINAL_ABBR_WEST);
                default:
                    return coordinate.ToString();
            }
        }
        /// <summary>
        /// The cycle is address, decimal, DMS and back. Without geocoding it skips the address step
        /// after DMS, though a control starting on the address type still goes to decimal first.
        /// </summary>
        private void ToggleDisplayType()
        {
            switch (LocationDisplayType)
            {
                case LocationDisplayType.GeodecodedAddress:
                    LocationDisplayType = LocationDisplayType.CoordinateDecimal;
                    break;
                case LocationDisplayType.CoordinateDecimal:
                    LocationDisplayType = LocationDisplayType.CoordinateDms;
                    break;
                case LocationDisplayType.CoordinateDms:
                    // Without geocoding DMS returns to decimal, since the address mode would only
                    // repeat decimal coordinates.
                    LocationDisplayType = UsingGeodecoding ? LocationDisplayType.GeodecodedAddress : LocationDisplayType.CoordinateDecimal;
                    break;
            }

            // Not strictly needed, since the property change already triggers an update, but it is
            // harmless.
            UpdateFormattedAddress();
        }

        private void UpdateFormattedAddress()
        {
            // Checked before the display type so a missing source or location never reaches the
            // formatters.
            if (AddressSource == null || !AddressSource.Location.HasValue)
            {
                FormattedAddress = string.Empty;
                return;
            }

            switch (LocationDisplayType)
            {
                case LocationDisplayType.GeodecodedAddress:

                    if (UsingGeodecoding)
                    {
                        if (!string.IsNullOrEmpty(AddressSource.Address))
                        {
                            FormattedAddress = AddressSource.Address;
                        }
                        else
                        {
                            // Geocoding is enabled but no address came back, so a message is shown
                            // instead of coordinates.
                            FormattedAddress = Lantedor.QualaZo.Resource.Strings.Language.STE_MESSAGE_ADDRESS_CANNOT_BE_RESOLVED;
                        }
                    }
                    else
                    {
                        // With geocoding off the address mode shows decimal coordinates.
                        FormattedAddress = GetFormattedCoordinate(AddressSource.Location.Value, CoordinateType.Decimal);
                    }

                    break;
                case LocationDisplayType.CoordinateDecimal:
                    FormattedAddress = GetFormattedCoordinate(AddressSource.Location.Value, CoordinateType.Decimal);
                    break;
                case LocationDisplayType.CoordinateDms:
                    FormattedAddress = GetFormattedCoordinate(AddressSource.Location.Value, CoordinateType.Dms);
                    break;
            }
        }

        #region Nested Types
        private enum CoordinateType
        {
            Decimal,
            Dms
        }
        #endregion
    }
}
