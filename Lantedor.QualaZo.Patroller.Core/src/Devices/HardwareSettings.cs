using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Lists the settings relevant to the hardware devices used by the patroller.
    /// </summary>
    public class HardwareSettings
    {
        /// <summary>
        /// Gets or sets the NavEquipmentType setting.
        /// </summary>
        [Settings("Mobile.Patroller.Navigation.NavEquipmentType")]
        public static NavEquipmentType SettingNavEquipmentType { get; set; } = NavEquipmentType.None;

        /// <summary>
        /// Gets the GPS settings.
        /// </summary>
        public GpsSettings GpsSettings { get { return GpsSettings.GetSettings(); } }

        /// <summary>
        /// Gets a value indicating whether a true serial GPS should be connected.
        /// </summary>
        public bool HasSerialGps
        {
            get
            {
                // Derived from the static setting rather than the NavEquipmentType snapshot, so it
                // reflects the value at read time, which can differ from the captured type.
                switch (SettingNavEquipmentType)
                {
                    case NavEquipmentType.GpsOnly:
                        return true;

                    case NavEquipmentType.ExternalNavBox:
                        // A Geotab NavBox reports GPS through a separate serial GPS only when its
                        // UseGps option is set.
                        return SerialNavBoxSettings.UseGps;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the system should prefer to refreshed location information for overlays
        /// </summary>
        public bool ProvideLocation
        {
            get
            {
                switch (SettingNavEquipmentType)
                {
                    case NavEquipmentType.GpsOnly:
                        return true;

                    case NavEquipmentType.InternalNavBox:
                        // The Location simulator forces location updates on, whatever the
                        // equipment's own positioning option says.
                        return IpNavBoxSettings.UsePositioning || (SettingsManager.SettingUseSimulatorType == SimulatorType.Location);

                    case NavEquipmentType.ExternalNavBox:
                        return SerialNavBoxSettings.UseGps || (SettingsManager.SettingUseSimulatorType == SimulatorType.Location);

                    // This covers None and any other type: location then comes only from the
                    // simulator.
                    default:
                        // Simulation always provide location updates
                        return (SettingsManager.SettingUseSimulatorType == SimulatorType.Location);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the settings indicate a navbox type of device.
        /// </summary>
        /// <remarks>NavBox might be IP or Geotab</remarks>
        public bool IsNavBox
        {
            get
            {
                switch (SettingNavEquipmentType)
                {
                    case NavEquipmentType.ExternalNavBox:
                    case NavEquipmentType.InternalNavBox:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets the NavBox settings.
        /// </summary>
        public SerialNavBoxSettings SerialNavBoxSettings { get { return SerialNavBoxSettings.GetSettings(); } }

        /// <summary>
        /// Gets the Ip NavBox settings.
        /// </summary>
        public IPNavBoxSettings IpNavBoxSettings { get { return IPNavBoxSettings.GetSettings(); } }

        /// <summary>
        /// Gets or sets the NavEquipmentType.
        /// </summary>
        public NavEquipmentType NavEquipmentType { get; private set; }

        /// <summary>
        /// Gets or sets the ShutdownDelay.
        /// </summary>
        public int ShutdownDelay { get; private set; }

        /// <summary>
        /// Number of seconds to wait after an ignition off event before shutting down.
        /// </summary>
        [Settings("IO.Services.Icu.ShutdownDelay", Comment = "Number of seconds to wait after an ignition off event before shutting down.")]
        public static int SettingsIcuShutdownDelay = 120;

        /// <summary>
        /// Gets flag if the device should produce odometry events
        /// </summary>
        public bool ProvideOdometry
        {
            get
            {
                var nav = SettingNavEquipmentType;
                // The LPR2Numeric installation flag disables odometry for IP NavBoxes only; it
                // does not affect Geotab odometry.
                var byPassOdometry = SettingsManager.InstallationType.HasFlag(PatrollerInstallationType.LPR2Numeric);
                // Odometry needs positioning or GPS enabled as well as the device type. For
                // example, Geotab with UseGps on but UseOdometry off gives false.
                return ((nav == NavEquipmentType.InternalNavBox) &&
                        (IpNavBoxSettings.UsePositioning) && !byPassOdometry) ||
                       ((nav == NavEquipmentType.ExternalNavBox) &&
                        (SerialNavBoxSettings.UseGps) && SerialNavBoxSettings.UseOdometry);
            }
        }

        /// <summary>
        /// Returns current serial port and channel settings.
        /// </summary>
        public static HardwareSettings GetSettings()
        {
            // Only equipment type and shutdown delay are captured at this point. The sub-settings
            // and derived flags are read live on each access.
            var hardwareSettings = new HardwareSettings
            {
                NavEquipmentType = SettingNavEquipmentType,
                ShutdownDelay = SettingsIcuShutdownDelay
            };

            return hardwareSettings;
        }
    }
}
