using System;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Networking;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.IP.Client;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;
using Lantedor.QualaZo.Patroller.Core.IO.Usb;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Creates hardware module
    /// </summary>
    public class HardwareModuleFactory : IHardwareModuleFactory
    {
        /// <summary>
        /// Builds a hardware module from the specified settings
        /// </summary>        
        public IHardwareModule Build(HardwareSettings settings, ConnectionSettings[] lprUnitCandidates, bool simulationMode, IMessageManager messageManager)
        {
            // Each module stays null until its device is actually built, so any of them left
            // unbuilt, skipped or failed falls back to an inert default module below.
            IGpsModule hardwareGpsModule = null;
            ISerialNavBoxModule hardwareSerialNavBoxModule = null;
            IIPNavBoxModule hardwareIPNavBoxModule = null;

            // A failure part way through keeps whatever modules were already built; for example, a
            // GPS built before a failing NavBox build is still used.
            try
            {
                // Simulation returns early and never touches real ports, so a missing log file
                // throws out of here and is handled by the catch below.
                if (simulationMode)
                {
                    // Simulation mode only supports isolated gps or navbox (equipped with/out gps chipset)
                    if (settings.NavEquipmentType == NavEquipmentType.InternalNavBox)
                    {
                        return BuildIpSimulation(settings, messageManager);
                    }

                    return BuildSerialSimulation(settings, messageManager);
                }

                // Both IP and Serial NavBox have (separate) serial GPS - check both
                if (settings.HasSerialGps)
                {
                    // Runs before the NavBox branch because both NavBox kinds can sit alongside a
                    // separate serial GPS.
                    hardwareGpsModule = BuildGpsModule(settings.GpsSettings, messageManager);
                }

                // Then check NavBox
                if (settings.NavEquipmentType == NavEquipmentType.InternalNavBox)
                {
                    hardwareIPNavBoxModule = BuildIpNavBoxModule(settings.IpNavBoxSettings, lprUnitCandidates, messageManager);
                }
                else if (settings.NavEquipmentType == NavEquipmentType.ExternalNavBox)
                {
                    // A Geotab NavBox is opened only when something consumes it, either odometry
                    // or a nonzero shutdown delay; otherwise it stays the inert default.
                    if (settings.ProvideOdometry || settings.ShutdownDelay > 0)
                    {
                        // Only connect if required
                        hardwareSerialNavBoxModule = BuildSerialNavBoxModule(settings.SerialNavBoxSettings, messageManager);
                    }
                }
            }
            catch (Exception ex)
            {
                // Argument and missing-file errors are reported with a settings hint. Any other
                // exception is reported as a device failure, and the defaults are still returned.
                if (ex is ArgumentException || ex is FileNotFoundException)
                {
                    messageManager.PostError("HardwareModule", "Could not initialize the navigation module. Check your settings (GPS/NavBox) and that devices are properly connected.", ex);
                }
                else
                {
                    messageManager.PostError("HardwareModule", "Could not initialize the navigation module. The navigation devices could not be opened.", ex);
                }
            }

            // The returned HardwareModule never receives a null module; each missing one becomes a
            // parameterless placeholder.
            hardwareGpsModule ??= new GpsModule();
            hardwareSerialNavBoxModule ??= new SerialNavBoxModule();

            hardwareIPNavBoxModule ??= new IPNavBoxModule();

            return new HardwareModule(hardwareGpsModule, hardwareSerialNavBoxModule, hardwareIPNavBoxModule, messageManager);
        }

        /// <summary>
        /// Builds the gps module.
        /// </summary>
        /// <param name="settings">GPS settings.</param>
        /// <param name="messageManager">The message manager.</param>
        private IGpsModule BuildGpsModule(GpsSettings settings, IMessageManager messageManager)
        {
            // Default settings
            short portNumber = settings.PortNumber;

            // With a static port, USB discovery is skipped entirely and the configured port is
            // opened as is.
            if (!settings.StaticPortNumber)
            {
                //  Retrieve existing COM of type GPS amongst all connected USB devices.
                var usbDevices = UsbDeviceWatcher.GetInstalledUsbDevicesWithComPort();
                // usbDevices and foundDevices are counted and enumerated several times, so they
                // must be safe to enumerate repeatedly.
                messageManager.PostInfo("Hardware", $"Searching GPS in {usbDevices.Count()} COM devices:");

                foreach (var device in usbDevices)
                {
                    //  log all usb ports, hints as to why a device may not be recognized through parsing the friendly name.
                    messageManager.PostInfo("Hardware", $"\tCOM{device.ComPortNumber}: '{device.FriendlyName}' ({device.Description}), vid='{device.VendorId}', pid={device.ProductId}");
                }

                //  Actual matching criterias
                var foundDevices = usbDevices.Where(d => (settings.DeviceName.Equals("u-blox 6 GPS Receiver") || settings.DeviceName.Equals("QualaZo Navigator - GPS")) ? 
                                                                d.FriendlyName.Equals(settings.DeviceName) :   // name is sufficiently unique for builtin devices
                                                               (d.FriendlyName.Equals(settings.DeviceName) &&   //  Narrow search using vendor id, product id and auto-detected description
                                                                string.Equals(d.ProductId, settings.ProductId) && string.Equals(d.VendorId, settings.VendorId)));

                //  Should always look-up the port first, in case a device was disabled, and user is expected to switch port on some USB dongles.
                var selectedDevice = foundDevices.Where(d => d.ComPortNumber == settings.PortNumber).FirstOrDefault(); 
                // Prefers a matching device already on the configured port. If none is there, it
                // takes the first match in enumeration order.
                if (selectedDevice == null)
                {
                    //  We haven't found anything on the expected COM port, pick the first device that matches criterion.
                    selectedDevice = foundDevices.FirstOrDefault(); 
                }
                // When nothing matches, the configured PortNumber is kept, so a GPS may still be
                // opened on that port with no USB match.
                if (selectedDevice != null)
                {
                    portNumber = selectedDevice.ComPortNumber;
                    messageManager.PostInfo("Hardware", $"Using GPS on COM{portNumber} out of {foundDevices.Count()} compatible device(s)");
                }
                else
                {
                    messageManager.PostInfo("Hardware", $"Using GPS on default port (COM{portNumber}) since no USB device was found");
                }
            }
            else
            {
                messageManager.PostInfo("Hardware", $"Using GPS on configured port (COM{portNumber}) since explicit port setting is turned on.");
            }

            // The port is only described here; this method does not open it. Reads time out after
            // 1000 ms.
            ISerialPort port = new RealSerialPort { PortName = $"COM{portNumber}", BaudRate = settings.BaudRate, DtrEnable = true, RtsEnable = true, ReadTimeout = 1000 };
            return new GpsModule(port, settings);
        }

        /// <summary>
        /// Builds the ip navbox module.
        /// </summary>
        /// <param name="settings">Ip navbox settings.</param>
        /// <param name="lprUnitCandidates">Valid/probable lprUnitCandidate candidates.</param>
        /// <param name="messageManager">The message manager.</param>
        /// <returns>A new IP navbox module.</returns>
        private IIPNavBoxModule BuildIpNavBoxModule(IPNavBoxSettings settings, ConnectionSettings[] lprUnitCandidates, IMessageManager messageManager)
        {
            // The listener is bound to the module's fixed UDP port, so only one such listener can
            // hold that port at a time.
            return new IPNavBoxModule(settings, lprUnitCandidates, messageManager, new UdpClientListener(IPNavBoxModule.m_udpPort, messageManager));
        }

        /// <summary>
        /// Builds IP navbox module for simulation.
        /// </summary>
        private IHardwareModule BuildIpSimulation(HardwareSettings settings, IMessageManager messageManager)
        {
            var fileName = "NavBox.log";
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

            // The log is resolved next to the executable rather than the working directory, and
            // its absence throws FileNotFoundException, which Build reports.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"File '{path}'  not found.");
            }

            INavBoxClient client = new SimulatedNavBoxClient(path);

            var hardwareIpNavBoxModule = new IPNavBoxModule(settings.IpNavBoxSettings, messageManager, client);

            // IP simulation replays only the NavBox log; the GPS and serial NavBox are
            // placeholders.
            return new HardwareModule(new GpsModule(), new SerialNavBoxModule(), hardwareIpNavBoxModule, messageManager);
        }

        /// <summary>
        /// Builds the navbox module.
        /// </summary>
        /// <param name="settings">NavBox settings.</param>
        /// <param name="messageManager">The message manager.</param>
        private ISerialNavBoxModule BuildSerialNavBoxModule(SerialNavBoxSettings settings, IMessageManager messageManager)
        {
            //  List all existing COM ports of type NavBox
            var usbDevices = UsbDeviceWatcher.GetInstalledUsbDevicesWithComPort();
            messageManager.PostInfo("Hardware", $"Searching NavBox in {usbDevices.Count()} COM devices:");
            foreach (var device in usbDevices)
            {
                //  log all usb ports, hints as to why a device may not be recognized through parsing the friendly name.
                messageManager.PostInfo("Hardware", $"\tCOM{device.ComPortNumber}: '{device.FriendlyName}' ({device.Description}), vid='{device.VendorId}', pid={device.ProductId}");
            }

            //  Narrow search to names perfectly matching this device's, the case where more than one device might conflict happens when customer has more than one connector plugged in at a time.
            var foundDevices = usbDevices.Where(d => d.FriendlyName.Equals(settings.DeviceName));
            // Unlike GPS lookup, the configured port is not preferred here. With several
            // connectors plugged in, the first enumerated match wins.
            var selectedDevice = foundDevices.FirstOrDefault(); //  Pick first device.

            var portNumber = settings.PortNumber;
            if (selectedDevice != null)
            {
                portNumber = selectedDevice.ComPortNumber;
                messageManager.PostInfo("Hardware", $"Using NavBox on COM{portNumber} out of {foundDevices.Count()} compatible device(s)");
            }
            else
            {
                messageManager.PostInfo("Hardware", $"Using NavBox on default port (COM{portNumber}) since no USB device was found");
            }

            // No DTR/RTS or read timeout is set here, unlike the GPS port.
            ISerialPort port = new RealSerialPort { PortName = $"COM{portNumber}", BaudRate = settings.BaudRate };
            return new SerialNavBoxModule(port, settings);
        }

        /// <summary>
        /// Builds the serial simulation from settings.
        /// </summary>
        /// <param name="settings">Simulation settings.</param>
        /// <param name="messageManager">Message manager.</param>
        /// <returns>A new hardware module.</returns>
        private IHardwareModule BuildSerialSimulation(HardwareSettings settings, IMessageManager messageManager)
        {
            var gpsLogFileName = "Gps.log";
            var gpsLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, gpsLogFileName);
            var navBoxLogFileName = "NavBox.log";
            var navBoxLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, navBoxLogFileName);

            // Both logs must exist; if either is missing, neither simulated port is created.
            if (!File.Exists(gpsLogPath) || (!File.Exists(navBoxLogPath)))
            {
                throw new FileNotFoundException($"File '{gpsLogPath}' or '{navBoxLogPath}' not found.");
            }

            ISerialPort gpsPort = new SimulatedSerialPort(gpsLogPath);
            ISerialPort navBoxPort = new SimulatedSerialPort(navBoxLogPath);

            IGpsModule gpsModule = new GpsModule(gpsPort, settings.GpsSettings);
            ISerialNavBoxModule navBoxModule = new SerialNavBoxModule(navBoxPort, settings.SerialNavBoxSettings);

            return new HardwareModule(gpsModule, navBoxModule, new IPNavBoxModule(), messageManager);
        }
    }
}
