using System;
using System.Management;

namespace Lantedor.QualaZo.Patroller.Core.IO.Usb
{
    /// <summary>   A device containing information about a Universal Serial Bus (USB) connected to the computer. </summary>
    public class UsbDevice
    {
        /// <summary>
        /// Each field caches a value read or derived from the entity on first use. Null, empty, 0
        /// or -1 mean "not read yet", so a value that really is empty is read again on every call.
        /// </summary>
        private string m_caption;
        /// <summary>
        /// -1 marks "not computed". 0 is a real result meaning the device is not in the baud-rate
        /// table, so an unknown device is looked up only once.
        /// </summary>
        private int m_comPortBaudRate = -1;
        private short m_comPortNumber;
        private string m_description;
        private string m_deviceId;
        private string m_friendlyName;
        private string[] m_hardwareId;
        private string m_productId;
        private string m_vendorId;
        private readonly ManagementBaseObject m_win32PnPEntity;

        /// <summary>   Constructor. </summary>
        /// <param name="win32PnPEntity">   The win 32 plug-n-play entity. </param>
        public UsbDevice(ManagementBaseObject win32PnPEntity)
        {
            // Only USB entities are accepted, so the property getters can assume USB-style
            // identifiers.
            if (!IsUsbDevice(win32PnPEntity))
            {
                throw new ArgumentException("Parameter must be a USB device", "win32PnPEntity");
            }
            m_win32PnPEntity = win32PnPEntity;
        }

        /// <summary>   Gets the caption. </summary>
        public string Caption
        {
            get
            {
                if (string.IsNullOrEmpty(m_caption))
                {
                    PropertyData captionProperty = m_win32PnPEntity.Properties["Caption"];
                    m_caption = captionProperty.Value as string;
                }
                return m_caption;
            }
        }

        /// <summary>   Gets the com port baud rate. </summary>
        public int ComPortBaudRate
        {
            get
            {
                if (m_comPortBaudRate < 0)
                {
                    m_comPortBaudRate = GetComPortBaudRate();
                }

                return m_comPortBaudRate;
            }
        }

        /// <summary>   Gets the com port number. </summary>
        public short ComPortNumber
        {
            get
            {
                // 0 doubles as "not parsed". A caption without " (COM" stays 0 and is searched
                // again on each call. Example: "USB Serial Device (COM7)" gives " (COM7)", then
                // "7", then 7. Convert.ToInt16 throws if the text after COM is not a number.
                if (m_comPortNumber == 0)
                {
                    int startIndex = Caption.LastIndexOf(" (COM", StringComparison.InvariantCulture);
                    // Requiring more than 0 means some text must come before the marker.
                    if (startIndex > 0)
                    {
                        m_comPortNumber = Convert.ToInt16(Caption.Substring(startIndex)
                                                                 .Replace(" (COM", string.Empty)
                                                                 .Replace(")", string.Empty));
                    }
                }
                return m_comPortNumber;
            }
        }

        /// <summary>   Gets the description. </summary>
        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(m_description))
                {
                    PropertyData descriptionProperty = m_win32PnPEntity.Properties["Description"];
                    m_description = descriptionProperty.Value as string;
                }
                return m_description;
            }
        }

        /// <summary>   Gets the identifier of the device. </summary>
        public string DeviceId
        {
            get
            {
                if (string.IsNullOrEmpty(m_deviceId))
                {
                    PropertyData deviceIdProperty = m_win32PnPEntity.Properties["DeviceId"];
                    m_deviceId = deviceIdProperty.Value as string;
                }
                return m_deviceId;
            }
        }

        /// <summary>   Gets the friendly name. </summary>
        public string FriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(m_friendlyName))
                {
                    m_friendlyName = GetFriendlyName();
                }
                return m_friendlyName;
            }
        }

        /// <summary>   Gets the identifier of the hardware. </summary>
        public string[] HardwareId
        {
            get
            {
                if (m_hardwareId == null)
                {
                    TryGetHardwareId(m_win32PnPEntity, out m_hardwareId);
                }
                return m_hardwareId;
            }
        }

        /// <summary>   Gets a value indicating whether this object has com port number. </summary>
        public bool HasComPortNumber
        {
            get
            {
                // Depends on ComPortNumber returning 0 when the caption holds no COM port.
                return ComPortNumber > 0;
            }
        }

        /// <summary>   Gets the identifier of the product. </summary>
        public string ProductId
        {
            get
            {
                // ExtractPidAndVid fills both ids in one call, so the vendor id serves as the
                // cache test here too.
                if (string.IsNullOrEmpty(m_vendorId))
                {
                    ExtractPidAndVid();
                }
                return m_productId;
            }
        }

        /// <summary>   Gets the identifier of the vendor. </summary>
        public string VendorId
        {
            get
            {
                if (string.IsNullOrEmpty(m_vendorId))
                {
                    ExtractPidAndVid();
                }
                return m_vendorId;
            }
        }

        /// <summary>
        /// Checks whether the specified entity is an USB device.
        /// </summary>
        /// <param name="win32PnPEntity">   The win 32 plug-n-play entity. </param>
        /// <returns>   True if USB device, false if not. </returns>
        public static bool IsUsbDevice(ManagementBaseObject win32PnPEntity)
        {
            string[] hardwareId;
            if (TryGetHardwareId(win32PnPEntity, out hardwareId))
            {
                // Only the first hardware id is checked. TryGetHardwareId returns true only for a
                // non-empty array, so index 0 exists.
                return hardwareId[0].StartsWith("USB\\");
            }

            // As a backup we have to try to determine the device by other means.
            var deviceIdProperty = win32PnPEntity.Properties["DeviceID"];
            var deviceId = deviceIdProperty.Value as string;

            return !string.IsNullOrWhiteSpace(deviceId) && deviceId.StartsWith("USB\\");
        }

        /// <summary>   Converts this object to a string representation of MOF format. </summary>
        /// <returns>   A string that represents this object in MOF format. </returns>
        public override string ToString()
        {
            return m_win32PnPEntity.GetText(TextFormat.Mof);
        }

        private void ExtractPidAndVid()
        {
            // The first hardware id is preferred and DeviceId is the fallback. Example:
            // "USB\VID_1546&PID_01A6\..." splits to "VID_1546&PID_01A6", giving vendor "1546" and
            // product "01A6".
            string hardwareId = HardwareId != null ? HardwareId[0] : DeviceId;
            string[] idParts = hardwareId.Split(new[] { '\\' });

            // With no backslash there is no id segment, so both ids stay null.
            if (idParts.Length < 2)
            {
                return;
            }
            string ids = idParts[1];

            // Each id is the four characters after its marker. If a marker is missing or fewer than
            // four characters follow it, both ids stay null.
            int vidIndex = ids.LastIndexOf("VID_", StringComparison.InvariantCulture);
            int pidIndex = ids.LastIndexOf("PID_", StringComparison.InvariantCulture);
            if (vidIndex < 0 || pidIndex < 0 || vidIndex + 8 > ids.Length || pidIndex + 8 > ids.Length)
            {
                return;
            }
            m_vendorId = ids.Substring(vidIndex + 4, 4);
            m_productId = ids.Substring(pidIndex + 4, 4);
        }

        /// <summary>
        /// Matches on description, product and vendor together. Returns 0 for any other device, and
        /// ComPortBaudRate caches that 0.
        /// </summary>
        private int GetComPortBaudRate()
        {
            if (Description.Equals("u-blox 6 GPS Receiver") && ProductId.Equals("01A6") && VendorId.Equals("1546"))
            {
                return UsbKnownDevices.QualaZoNavBoxUBlox6GpsBaudRate;
            }
            if (Description.Equals("u-blox 5 GPS and GALILEO Receiver") && ProductId.Equals("01A5") && VendorId.Equals("1546"))
            {
                return UsbKnownDevices.QualaZoNavBoxGpsBaudRate;
            }
            if (Description.Equals("Prolific USB-to-Serial Comm Port") && ProductId.Equals("2303") && VendorId.Equals("067B"))
            {
                return UsbKnownDevices.GlobalSatBu353GpsBaudRate;
            }

            return 0;
        }

        /// <summary>
        /// Known receivers get a fixed display name. Any other device falls back to its
        /// Description.
        /// </summary>
        private string GetFriendlyName()
        {
            if (Description.Equals("u-blox 6 GPS Receiver") && ProductId.Equals("01A6") && VendorId.Equals("1546"))
            {
                return "QualaZo Navigator - GPS";
            }
            if (Description.Equals("u-blox 5 GPS and GALILEO Receiver") && ProductId.Equals("01A5") && VendorId.Equals("1546"))
            {
                return "QualaZo Navigator - GPS";
            }
            if (Description.Equals("Silicon Labs CP210x USB to UART Bridge") && ProductId.Equals("EA60") && VendorId.Equals("10C4"))
            {
                return "QualaZo Navigator - Odometry";
            }

            return Description;
        }

        /// <summary>
        /// HardwareID can be absent for some devices, and reading it then throws
        /// ManagementException, which is treated as "no id". An empty array is also treated as "no
        /// id", so callers may safely index [0] on true.
        /// </summary>
        private static bool TryGetHardwareId(ManagementBaseObject win32PnPEntity, out string[] hardwareId)
        {
            hardwareId = null;

            if (win32PnPEntity == null)
            {
                return false;
            }

            try
            {
                var hardwareIdProperty = win32PnPEntity.Properties["HardwareID"];
                var hardwareIds = hardwareIdProperty.Value as string[];
                if (hardwareIds != null && hardwareIds.Length > 0)
                {
                    hardwareId = hardwareIds;
                }
            }
            catch (ManagementException)
            {
                // HardwareID is not a valid property for this usb device, continue
            }
            return hardwareId != null;
        }
    }
}
