using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Geolocation
{
    /// <summary>
    /// Settings of the serial GPS module.
    /// </summary>
    public class GpsSettings
    {
        [Settings("IO.Services.Gps.BaudRate", Invisible = true, Minimum = 0)]
        static int SettingsBaudRate = 4800;

        [Settings("IO.Services.Gps.PortNumber",
            Comment = "COM port to be used when communicating with the GPS.")]
        static short SettingsPortNumber = 2;

        [Settings("IO.Services.Gps.StaticPortNumber",
            Comment = "Set to true to open the configured COM port without searching the USB devices for the GPS.")]
        static bool SettingsStaticPortNumber = false;

        [Settings("IO.Services.Gps.DeviceName",
            Comment = "Name of the USB GPS device to search for.")]
        static string SettingsDeviceName = "QualaZo Navigator - GPS";

        [Settings("IO.Services.Gps.VendorId", Invisible = true)]
        static string SettingsVendorId = string.Empty;

        [Settings("IO.Services.Gps.ProductId", Invisible = true)]
        static string SettingsProductId = string.Empty;

        public int BaudRate { get; set; }

        public string DeviceName { get; set; }

        public short PortNumber { get; set; }

        public string ProductId { get; set; }

        public bool StaticPortNumber { get; set; }

        public string VendorId { get; set; }

        internal static GpsSettings GetSettings()
        {
            return new GpsSettings
            {
                BaudRate = SettingsBaudRate,
                DeviceName = SettingsDeviceName,
                PortNumber = SettingsPortNumber,
                ProductId = SettingsProductId,
                StaticPortNumber = SettingsStaticPortNumber,
                VendorId = SettingsVendorId
            };
        }
    }
}
