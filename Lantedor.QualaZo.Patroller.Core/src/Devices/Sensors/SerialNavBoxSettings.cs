/*
 * Holds the box's serial and odometry configuration. Static fields hold the defaults registered
 * under Settings keys, and GetSettings copies their current values into a new instance for
 * SerialNavBoxModule. Vendor id, product id and device name are fixed and not read from settings.
 */
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class SerialNavBoxSettings
    {

        /// <summary>
        /// Hidden setting with a minimum of zero; defaults to 19200.
        /// </summary>
        [Settings("IO.Services.Icu.BaudRate", Invisible = true, Minimum = 0)]static int SettingsBaudRate = 19200;

        [Settings("IO.Services.Icu.PortNumber", 
            Comment = "COM port to be used when communicating with the odometry module.")]
        static short SettingsPortNumber = 1;

        [Settings("IO.Services.Odometry.Scale", 
            Comment = "Odometry scale factor.")]
        static float SettingsOdometerScale = 0.2f;

        /// <summary>
        /// Stored as int, while the module sends sensitivity as decimal.
        /// </summary>
        [Settings("IO.Services.Odometry.Sensitivity", 
            Comment = "Odometry sensitivity factor.")]
        static int SettingsOdometerSensitivity = 100;

        [Settings("IO.Services.Odometry.StopTime")]
        static float SettingsOdometerStopTime = 1.44f;

        /// <summary>
        /// True makes ReInitializeNavBox send NEGATIVE polarity, false sends POSITIVE.
        /// </summary>
        [Settings("IO.Services.Odometry.Reverse", 
            Comment = "Set to true if you want force polarity to negative")]
        static bool SettingsOdometerReverseMode = false;

        [Settings("IO.Services.Gps.UseGps", Comment="Use the GPS of the external NavBox.")]
        static bool SettingsUseGps = false;

        /// <summary>
        /// When true, the module polls distance and inertial position every second and expects data
        /// within 3 seconds instead of 12.
        /// </summary>
        [Settings("IO.Services.Odometry.UseOdometry", Comment="Use odometry to increase positioning precision.")]
        static bool SettingsUseOdometry = false;

        public int BaudRate { get; set; }
        
        public string DeviceName { get { return "QualaZo Navigator - Odometry"; } }

        public bool OdometerReverseMode { get; set; }
        public float OdometerScale { get; set; }
        public int OdometerSensitivity { get; set; }
        public float OdometerStopTime { get; set; }
        public short PortNumber { get; set; }
        
        public string ProductId { get { return "EA60"; } }

        public bool UseGps { get; set; }

        public bool UseOdometry { get; set; }

        public string VendorId { get {return "10C4";} }

        /// <summary>
        /// Each call builds a fresh instance from the static values at that moment; the copied
        /// fields are value types, so later changes to the statics don't reach an instance already
        /// returned.
        /// </summary>
        internal static SerialNavBoxSettings GetSettings()
        {
            var settings = new SerialNavBoxSettings
            {
                BaudRate = SettingsBaudRate,
                OdometerReverseMode =  SettingsOdometerReverseMode,
                OdometerScale = SettingsOdometerScale,
                OdometerSensitivity = SettingsOdometerSensitivity,
                OdometerStopTime = SettingsOdometerStopTime,
                PortNumber = SettingsPortNumber,
                UseGps = SettingsUseGps,
                UseOdometry = SettingsUseOdometry
            };

            return settings;
        }
    }
}
