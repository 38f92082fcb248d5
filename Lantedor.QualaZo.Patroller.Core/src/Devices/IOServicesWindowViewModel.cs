/*
 * Shows a live table of readings from three hardware sources. GPS location changes, serial
 * odometry updates and IP navigation updates each become one row of preformatted strings, inserted
 * at the top of DataItems. The constructor attaches six handlers to the hardware module's
 * submodules, and Dispose detaches the same six, so an instance keeps receiving events until it is
 * disposed. The three commands are plain RoutedCommand objects with no logic of their own, so the
 * public Execute methods run only when bound to them from outside.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QualaZo.Common.Settings;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using System.Globalization;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// IOServicesWindow View Model
    /// </summary>
    public class IOServicesWindowViewModel : IDisposable
    {
        private readonly IHardwareModule m_hardwareModule;

        public string SpeedHeader
        {
            // Rebuilt on every read from the current unit setting. Nothing raises a change notice,
            // so a bound header shows the unit in effect when it was last read.
            get => $"Speed ({SystemUnitManager.GetSpeedUnit(SettingsManager.SettingSystemUnit)})";
        }

        /// <summary>
        /// Set once in the constructor. Later changes to the module's operational state do not
        /// update it.
        /// </summary>
        public bool IsMenuEnabled { get; set; }

        public ObservableCollection<DataItem> DataItems { get; set; }

        public ICommand CalibrateOdometry { get; set; }

        public ICommand ClearList { get; set; }

        public ICommand TogglePolarity { get; set; }



        public IOServicesWindowViewModel(IHardwareModule hardwareModule, HardwareSettings settings)
        {
            DataItems = new ObservableCollection<DataItem>();

            m_hardwareModule = hardwareModule;
            // The menu is enabled only when odometry is enabled in settings and the serial nav box
            // is operational at construction time.
            IsMenuEnabled = settings.ProvideOdometry && m_hardwareModule.SerialNavBoxModule.IsOperational;

            // Every subscription here has a matching removal in Dispose. Keep the two lists in
            // step, or a disposed view model will still receive events.
            m_hardwareModule.GpsModule.LocationChanged += OnLocationChanged;
            m_hardwareModule.SerialNavBoxModule.OdometryUpdated += OnOdometryUpdated;
            m_hardwareModule.GpsModule.RawDataReceived += OnGpsRawDataReceived;
            m_hardwareModule.SerialNavBoxModule.RawDataReceived += OnOdometryRawDataReceived;
            m_hardwareModule.IpNavBoxModule.NavigationDataUpdated += OnNavigationDataUpdated;
            m_hardwareModule.IpNavBoxModule.RawDataReceived += OnNavigationRawDataReceived;

            // A RoutedCommand only identifies the command; the Execute methods below supply the
            // behaviour once they are bound to these commands.
            CalibrateOdometry = new RoutedCommand();
            ClearList = new RoutedCommand();
            TogglePolarity = new RoutedCommand();
        }

        public void ExecuteClearListCommand(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Removes the rows from all three sources at once.
            DataItems.Clear();
        }

        public void ExecuteTogglePolarity(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            ISerialNavBoxModule odometerModule = m_hardwareModule.SerialNavBoxModule;
            // True only when Polarity has a value and that value is false; a null or true polarity
            // gives false. For example, Polarity false gives SetPolarity(true), and Polarity null
            // gives SetPolarity(false).
            bool reverse = odometerModule.Polarity.HasValue && !odometerModule.Polarity.Value;
            odometerModule.SetPolarity(reverse);
            // The persisted value is the negation of the argument just passed to SetPolarity. With
            // Polarity false, the module gets true and the setting gets false.
            SettingsInterop.SetSettingValue("IO.Services.Odometry.Reverse", !reverse, true);
        }

        public void ExecuteCalibrateOdometry(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var viewModel = new OdometrySettingsWindowViewModel(m_hardwareModule.SerialNavBoxModule);
            // ShowDialog blocks until the window closes, and the using block then disposes the
            // window.
            using (var window = new OdometrySettingsWindow(viewModel))
            {
                window.ShowDialog();
            }
        }

        /// <summary>
        /// This handler and the two other raw-data handlers are subscribed but do nothing, so rows
        /// come only from parsed updates.
        /// </summary>
        private void OnNavigationRawDataReceived(string data)
        {
        }

        private void OnNavigationDataUpdated(NavigationData navigationData)
        {
            // A null update adds no row.
            if (navigationData != null)
            {
                // Numbers use the invariant culture, so the decimal separator does not depend on
                // the UI culture. Speed is printed in the current unit without a suffix, because
                // SpeedHeader carries the unit. Time looks like 14:03:07.1234. This is the only
                // row type that fills Altitude and FixQuality.
                var navigationDataViewModel = new DataItem()
                {
                    ModuleType = "QualaZo Navigation",
                    Time = navigationData.ReceptionTime.ToString("HH:mm:ss.ffff"),
                    Longitude = navigationData.Coordinates.Longitude.ToString(CultureInfo.InvariantCulture),
                    Latitude = navigationData.Coordinates.Latitude.ToString(CultureInfo.InvariantCulture),
                    Altitude = navigationData.Altitude.ToString(CultureInfo.InvariantCulture),
                    Speed = SystemUnitManager.PrintSpeed(navigationData.SignedSpeed, SettingsManager.SettingSystemUnit, includeUnit: false),
                    Heading = navigationData.Heading.MapDegree.ToString(CultureInfo.InvariantCulture),
                    Satellite = navigationData.NumberOfSatellitesInView.ToString(CultureInfo.InvariantCulture),
                    ArcLength = navigationData.Distance.ToString(CultureInfo.InvariantCulture),
                    FixQuality = navigationData.FixQuality.ToString()
                };
                // Inserting at index 0 keeps the newest row first. Rows accumulate until ClearList
                // runs.
                DataItems.Insert(0, navigationDataViewModel);
            }
        }

        private void OnOdometryRawDataReceived(string data)
        {
        }

        private void OnGpsRawDataReceived(string data)
        {
        }

        private void OnOdometryUpdated(object sender, OdometryEventArgs odometryEventArgs)
        {
            Odometry odometry = odometryEventArgs.Odometry;
            // A null Odometry payload adds no row.
            if (odometry != null)
            {
                // The odometry X and Y values go into the Longitude and Latitude columns. Altitude
                // and Satellite are empty strings, and FixQuality stays null.
                var odometryViewModel = new DataItem()
                {
                    ModuleType = "Odometry",
                    Time = odometry.ReceptionTime.ToString("HH:mm:ss.ffff"),
                    Longitude = odometry.X.ToString(CultureInfo.InvariantCulture),
                    Latitude = odometry.Y.ToString(CultureInfo.InvariantCulture),
                    Altitude = string.Empty,
                    Speed = SystemUnitManager.PrintSpeed(odometry.Speed, SettingsManager.SettingSystemUnit, includeUnit: false),
                    Heading = odometry.Heading.ToString(CultureInfo.InvariantCulture),
                    Satellite = string.Empty,
                    ArcLength = odometry.ArcLength.ToString(CultureInfo.InvariantCulture),
                };
                DataItems.Insert(0, odometryViewModel);
            }
        }

        private void OnLocationChanged(object sender, GpsEventArgs e)
        {
            // Unlike the other two handlers, this one does not check its payload for null.
            // ArcLength and FixQuality stay null on GPS rows.
            var lastLocation = new DataItem()
            {
                ModuleType = "GPS",
                Time = e.Location.ReceptionTime.ToString("HH:mm:ss.ffff"),
                Longitude = e.Location.Longitude.ToString(CultureInfo.InvariantCulture),
                Latitude = e.Location.Latitude.ToString(CultureInfo.InvariantCulture),
                Altitude = string.Empty,
                Speed = SystemUnitManager.PrintSpeed(e.Location.Speed, SettingsManager.SettingSystemUnit, includeUnit: false),
                Heading = e.Location.Heading.ToString(CultureInfo.InvariantCulture),
                Satellite = e.Location.SatelliteCount?.ToString(CultureInfo.InvariantCulture) ?? "",
            };

            DataItems.Insert(0, lastLocation);
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose the view model
        /// </summary>
        public void Dispose()
        {
            // Detaches the six handlers added in the constructor. The rows in DataItems are left
            // in place.
            m_hardwareModule.GpsModule.LocationChanged -= OnLocationChanged;
            m_hardwareModule.SerialNavBoxModule.OdometryUpdated -= OnOdometryUpdated;
            m_hardwareModule.GpsModule.RawDataReceived -= OnGpsRawDataReceived;
            m_hardwareModule.SerialNavBoxModule.RawDataReceived -= OnOdometryRawDataReceived;
            m_hardwareModule.IpNavBoxModule.NavigationDataUpdated -= OnNavigationDataUpdated;
            m_hardwareModule.IpNavBoxModule.RawDataReceived -= OnNavigationRawDataReceived;
        }

        #endregion


        /// <summary>
        /// A data item in the datagrid
        /// </summary>
        public class DataItem
        {
            /// <summary>
            /// Module type
            /// </summary>
            public string ModuleType { get; set; }

            /// <summary>
            /// Time
            /// </summary>
            public string Time { get; set; }

            /// <summary>
            /// Longitude
            /// </summary>
            public string Longitude { get; set; }

            /// <summary>
            /// Latitude
            /// </summary>
            public string Latitude { get; set; }

            /// <summary>
            /// Altitude
            /// </summary>
            public string Altitude { get; set; }

            /// <summary>
            /// Speed
            /// </summary>
            public string Speed { get; set; }

            /// <summary>
            /// Heading
            /// </summary>
            public string Heading { get; set; }

            /// <summary>
            /// Satellite
            /// </summary>
            public string Satellite { get; set; }

            /// <summary>
            /// ArcLength
            /// </summary>
            public string ArcLength { get; set; }

            /// <summary>
            /// FixQuality
            /// </summary>
            public string FixQuality { get; set; }
        }
    }
}
