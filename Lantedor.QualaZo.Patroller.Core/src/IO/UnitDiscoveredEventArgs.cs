using System;
using System.Collections.Generic;
using System.Net;

namespace Lantedor.QualaZo.Patroller.Core.IO
{
    /// <summary>
    /// Event arguments for when a unit is discovered.
    /// </summary>
    public class UnitDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// The three name lists are filled only in the constructor and never handed out directly.
        /// Callers reach them through the iterators below, so they cannot add or remove names.
        /// </summary>
        private readonly List<string> m_contextCameraNames = new List<string>();
        private readonly List<string> m_lprCameraNames = new List<string>();
        private readonly List<string> m_tireCameraNames = new List<string>();

        /// <summary>
        /// Creates a new event argument object for <see cref="UnitDiscoveredEventArgs"/>.
        /// </summary>
        /// <param name="ipAddress">IP Address of the computer.</param>
        /// <param name="machineName">Host name of the computer.</param>
        /// <param name="softwareVersion">Version of the software currently running on the unit (only for Patroller units).</param>
        /// <param name="serialNumber">The unit serial number (only for Patroller units).</param>
        /// <param name="firmwareVersion">The unit firmware version (only for Patroller units).</param>
        /// <param name="lprCameraNames">List of name of the LPR Cameras.</param>
        /// <param name="contextCameraNames">List of name of the Context Cameras.</param>
        /// <param name="tireCameraNames">List of name of the Tire Cameras.</param>
        /// <param name="connectionPort">The port on which the unit can be connected.</param>
        /// <param name="navBoxIpAddress">The IP Address of the NavBox, if the specified computer is a NavBox.</param>
        public UnitDiscoveredEventArgs(
            IPAddress ipAddress,
            string machineName,
            string softwareVersion,
            string serialNumber,
            string firmwareVersion,
            IEnumerable<string> lprCameraNames,
            IEnumerable<string> contextCameraNames,
            IEnumerable<string> tireCameraNames,
            int connectionPort,
            IPAddress navBoxIpAddress)
        {
            // Software, serial and firmware values are stored as given, including null, which the
            // parameter docs allow for units that are not Patroller units.
            IPAddress = ipAddress;
            MachineName = machineName;
            NavBoxIpAddress = navBoxIpAddress;
            SoftwareVersion = softwareVersion;
            SerialNumber = serialNumber;
            FirmwareVersion = firmwareVersion;

            // A null camera sequence leaves the matching list empty, so its getter yields an empty
            // sequence rather than null. AddRange copies the names now, so later changes to the
            // caller's sequence do not show here.
            if (contextCameraNames != null)
            {
                m_contextCameraNames.AddRange(contextCameraNames);
            }

            if (lprCameraNames != null)
            {
                m_lprCameraNames.AddRange(lprCameraNames);
            }

            if (tireCameraNames != null)
            {
                m_tireCameraNames.AddRange(tireCameraNames);
            }

            ConnectionPort = connectionPort;
        }

        /// <summary>
        /// Gets the names of the context cameras.
        /// </summary>
        public IEnumerable<string> ContextCameraNames
        {
            // Each enumeration walks the stored list afresh. Because of the yield, callers get an
            // iterator, not the List, so they cannot cast it back and change it.
            get
            {
                foreach (var cameraName in m_contextCameraNames)
                {
                    yield return cameraName;
                }
            }
        }

        /// <summary>
        /// Gets the IP Address of the computer.
        /// </summary>
        public IPAddress IPAddress { get; private set; }

        /// <summary>
        /// Gets the names of the LPR Cameras.
        /// </summary>
        public IEnumerable<string> LprCameraNames
        {
            // Same iterator pattern as ContextCameraNames: read-only view, empty when no names
            // were given.
            get
            {
                foreach (var cameraName in m_lprCameraNames)
                {
                    yield return cameraName;
                }
            }
        }

        /// <summary>
        /// Gets the name of the computer.
        /// </summary>
        public string MachineName { get; private set; }

        /// <summary>
        /// Gets the IP Address of the NavBox, if the specified computer is a NavBox.
        /// </summary>
        public IPAddress NavBoxIpAddress { get; private set; }

        /// <summary>
        /// Gets the names of the tire cameras.
        /// </summary>
        public IEnumerable<string> TireCameraNames
        {
            // Same iterator pattern as ContextCameraNames: read-only view, empty when no names
            // were given.
            get
            {
                foreach (var cameraName in m_tireCameraNames)
                {
                    yield return cameraName;
                }
            }
        }

        /// <summary>
        /// Gets the connection port for the unit.
        /// </summary>
        public int ConnectionPort { get; private set; }

        /// <summary>
        /// Gets the version of the software currently running on the unit (only for Patroller units).
        /// </summary>
        public string SoftwareVersion { get; private set; }

        /// <summary>
        /// Gets the serial number for the unit (only for Patroller units).
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets the firmware version for the unit (only for Patroller units).
        /// </summary>
        public string FirmwareVersion { get; private set; }
    }
}
