namespace Lantedor.QualaZo.Patroller.Core.IO.Usb
{
    /// <summary>
    /// Holds constants for some well-known USB devices.
    /// </summary>
    public static class UsbKnownDevices
    {
        /// <summary>
        /// "QualaZo Navigator - GPS".
        /// </summary>
        public const string QualaZoNavBoxGpsFriendlyName = "QualaZo Navigator - GPS";

        /// <summary>
        /// "1546".
        /// </summary>
        public const string QualaZoNavBoxGpsVid = "1546";

        /// <summary>
        /// "01A5".
        /// </summary>
        public const string QualaZoNavBoxGpsPid = "01A5";

        /// <summary>
        /// "u-blox 5 GPS and GALILEO Receiver".
        /// </summary>
        public const string QualaZoNavBoxGpsDescription = "u-blox 5 GPS and GALILEO Receiver";

        /// <summary>
        /// 9600.
        /// </summary>
        public const int QualaZoNavBoxGpsBaudRate = 9600;

        /// <summary>
        /// "QualaZo Navigator - Odometry".
        /// </summary>
        public const string QualaZoNavBoxOdometryFriendlyName = "QualaZo Navigator - Odometry";

        /// <summary>
        /// "10C4".
        /// </summary>
        public const string QualaZoNavBoxOdometryVid = "10C4";

        /// <summary>
        /// "EA60".
        /// </summary>
        public const string QualaZoNavBoxOdometryPid = "EA60";

        /// <summary>
        /// "Silicon Labs CP210x USB to UART Bridge".
        /// </summary>
        public const string QualaZoNavBoxOdometryDescription = "Silicon Labs CP210x USB to UART Bridge";

        /// <summary>
        /// "QualaZo Navigator - GPS".
        /// </summary>
        public const string QualaZoNavBoxUBlox6GpsFriendlyName = "QualaZo Navigator - GPS";

        /// <summary>
        /// "1546".
        /// </summary>
        public const string QualaZoNavBoxUBlox6GpsVid = "1546";

        /// <summary>
        /// "01A6".
        /// </summary>
        public const string QualaZoNavBoxUBlox6GpsPid = "01A6";

        /// <summary>
        /// 9600.
        /// </summary>
        public const int QualaZoNavBoxUBlox6GpsBaudRate = 9600;

        /// <summary>
        /// "u-blox 6 GPS Receiver".
        /// </summary>
        public const string QualaZoNavBoxUBlox6GpsDescription = "u-blox 6 GPS Receiver";

        /// <summary>
        /// "067B".
        /// </summary>
        public const string GlobalSatBu353BoxGpsVid = "067B";

        /// <summary>
        /// "2303".
        /// </summary>
        public const string GlobalSatBu353BoxGpsPid = "2303";

        /// <summary>
        /// 4800.
        /// </summary>
        public const int GlobalSatBu353GpsBaudRate = 4800;

        /// <summary>
        /// "Prolific USB-to-Serial Comm Port".
        /// </summary>
        public const string GlobalSatBu353GpsDescription = "Prolific USB-to-Serial Comm Port";
    }
}
