/*
 * Finds the serial port names of attached receivers by reading the Windows registry under
 * HKEY_LOCAL_MACHINE. GetComPortNames first asks IsUbloxComPortConnected whether a driver service
 * lists a USB device with a matching id. If it does, FindUbloxComPort walks the USB enumeration
 * tree for that device and reads each instance's port name. No port is opened, and an empty list
 * means no matching device was found or a needed registry key was absent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Linq;

namespace UbxUnit
{
    /// <summary>
    /// Class containing methods for retrieving open ublox COM ports.
    /// </summary>
    public static class UbxSerialPort
    {
        /// <summary>
        /// Both strings are matched as substrings of device instance paths and USB key names; a
        /// device with any other id pair is never reported.
        /// </summary>
        private const string UbloxVidPidPattern1 = @"VID_1546&PID_01A8";
        private const string UbloxVidPidPattern2 = @"VID_1BC7&PID_0021";

        /// <summary>
        /// Returns a list of the ublox COM port(s) open on the machine.
        /// </summary>
        /// <returns>List of open ublox COM ports</returns>
        public static List<string> GetComPortNames()
        {
            if (!IsUbloxComPortConnected()) return new List<string>();
            return FindUbloxComPort();
        }

        /// <summary>
        /// Returns true if a ublox device is connected.
        /// </summary>
        /// <returns></returns>
        private static bool IsUbloxComPortConnected()
        {
            // The second service key is tried only when the first is absent; the two lists are
            // never combined.
            var registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\ubloxusb\Enum");
            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\usbser\Enum");
                if (registryKey == null) return false;
            }

            using (registryKey)
            {
                var registryVal = registryKey.GetValue("Count");
                if (registryVal == null) return false;

                // Count is read as a DWORD, and the numbered values 0 to Count-1 each hold one device
                // instance path; missing numbers are skipped.
                var count = (int) registryVal;

                for (var i = 0; i < count; i++)
                {
                    var value = registryKey.GetValue(i.ToString());
                    if (value != null)
                    {
                        var usbCom = (string) value;
                        if (usbCom.Contains(UbloxVidPidPattern1) || usbCom.Contains(UbloxVidPidPattern2)) return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns a list of the ublox COM port(s) open on the machine.
        /// </summary>
        /// <returns>List of open ublox COM ports</returns>
        private static List<string> FindUbloxComPort()
        {
            var list = new List<string>();

            // The connection check is repeated here so that this method does not depend on its
            // caller having run it.
            if (!IsUbloxComPortConnected()) return list;
            using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB"))
            {
                if (registryKey == null) return list; //If Usb Enum key not present.

                var matchingSubKeyCount = registryKey.GetSubKeyNames()
                    .Count(x => x.Contains(UbloxVidPidPattern1) || x.Contains(UbloxVidPidPattern2));
                if (matchingSubKeyCount < 1) return list; //If there is no connected Ublox device.

                // Only the first matching USB key is searched, so the ports of a second device under
                // the other id pair are not listed.
                var usbConWithVidPid = registryKey.GetSubKeyNames()
                    .First(x => x.Contains(UbloxVidPidPattern1) || x.Contains(UbloxVidPidPattern2));
                using (var usbConWithVidPidKey = registryKey.OpenSubKey(usbConWithVidPid))
                {
                    if (usbConWithVidPidKey == null) return list;
                    foreach (var perPort in usbConWithVidPidKey.GetSubKeyNames())
                    {
                        using (var perPortKey = usbConWithVidPidKey.OpenSubKey(perPort))
                        using (var deviceParameterKey = perPortKey?.OpenSubKey("Device Parameters"))
                        {
                            var portName = (string) deviceParameterKey?.GetValue("PortName");
                            var retryCount = deviceParameterKey?.GetValue("EnumerationRetryCount");
                            // An instance with a port name is listed when EnumerationRetryCount is
                            // absent or non-zero, and skipped when it is 0.
                            if (portName != null && (retryCount == null || (int) retryCount != 0))
                            {
                                list.Add(portName);
                            }
                        }
                    }
                }
            }

            return list;
        }
    }
}
