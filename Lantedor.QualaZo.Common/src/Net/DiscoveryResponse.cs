/*
 * Turns a unit's discovery reply from raw bytes into a DiscoveryResponse. Parse checks for the
 * "AVUnitResp" prefix and splits the text into lines. It then matches each line by its leading tag
 * and stores the rest of the line in a property or appends it to one of three camera lists. Any
 * exception during line parsing turns the whole result into null. The camera lists can only be
 * filled by Parse, and callers read them through iterator properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Lantedor.QualaZo.Common.Net
{
    /// <summary>
    /// Model of an QualaZo unit discovery response message.
    /// </summary>
    public class DiscoveryResponse
    {
        #region Properties

        public string ActiveExtension { get; private set; }

        public IEnumerable<string> ContextCameraNames
        {
            get
            {
                // Each enumeration walks the private list afresh, so callers can read the names
                // but cannot add to or change the list.
                foreach (string contextCameraName in m_contextCameraNames)
                    yield return contextCameraName;
            }
        }

        public int ControlPort { get; private set; }

        public string FirmwareVersion { get; private set; }

        public Guid InstanceId { get; private set; }

        public IEnumerable<string> LprCameraNames
        {
            get
            {
                foreach (var lprCameraName in m_lprCameraNames)
                    yield return lprCameraName;
            }
        }

        /// <summary>
        /// Unlike most properties here, this one and NavBoxIpAddress have public setters, so code
        /// outside Parse can overwrite them.
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// IP address of the Navigation Box, this information is sent by a unit if it is available
        /// </summary>
        public string NavBoxIpAddress { get; set; }

        public string SerialNumber { get; private set; }

        public string SoftwareVersion { get; private set; }

        public IEnumerable<string> TireCameraNames
        {
            get
            {
                foreach (var tireCameraName in m_tireCameraNames)
                    yield return tireCameraName;
            }
        }

        #endregion Properties

        #region Attributes

        private readonly List<string> m_contextCameraNames = new List<string>();
        private readonly List<string> m_lprCameraNames = new List<string>();
        private readonly List<string> m_tireCameraNames = new List<string>();

        #endregion Attributes

        #region Methods

        /// <summary>
        /// Returns a DiscoveryResponse object from the received bytes.
        /// Returns null if the input doesn't have the right format.
        /// </summary>
        /// <param name="receivedBytes">The bytes of the received response.</param>
        public static DiscoveryResponse Parse(byte[] receivedBytes)
        {
            // Bytes above 0x7F decode to '?'. A null array throws here, outside the try, instead
            // of returning null.
            var receivedString = Encoding.ASCII.GetString(receivedBytes);

            // Verify the beginning of the string received to see if it fits an QualaZo Control Center response
            if (!receivedString.StartsWith("AVUnitResp", StringComparison.Ordinal))
                return null;

            var response = new DiscoveryResponse();

            try
            {
                // Each character of Environment.NewLine is a separator, and empty entries are
                // dropped. On Windows, "\r\n", a lone "\r" and a lone "\n" all end a line, and
                // blank lines vanish.
                string[] lines = receivedString.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                // Tags are matched case-sensitively at the start of a line, and lines with no
                // known tag are ignored. If a scalar tag repeats, the later line overwrites the
                // earlier value. If a camera tag repeats, the names are appended.
                foreach (var line in lines)
                {
                    // Process and split all the info received about the unit
                    if (line.StartsWith("FW:", StringComparison.Ordinal))
                    {
                        // StartsWith has already matched, so IndexOf returns 0 and the value is
                        // everything after the tag. For example, "FW:1.2" gives "1.2".
                        response.FirmwareVersion = line.Substring(line.IndexOf("FW:", StringComparison.Ordinal) + "FW:".Length);
                    }
                    else if (line.StartsWith("SW:", StringComparison.Ordinal))
                    {
                        response.SoftwareVersion = line.Substring(line.IndexOf("SW:", StringComparison.Ordinal) + "SW:".Length);
                    }
                    else if (line.StartsWith("NVIP:", StringComparison.Ordinal))
                    {
                        response.NavBoxIpAddress = line.Substring(line.IndexOf("NVIP:", StringComparison.Ordinal) + "NVIP:".Length);
                    }
                    else if (line.StartsWith("N:", StringComparison.Ordinal))
                    {
                        response.MachineName = line.Substring(line.IndexOf("N:", StringComparison.Ordinal) + "N:".Length);
                    }
                    else if (line.StartsWith("P:", StringComparison.Ordinal))
                    {
                        String portText = line.Substring(line.IndexOf("P:", StringComparison.Ordinal) + "P:".Length);
                        // Text that is not an integer, or is out of Int32 range, throws and makes
                        // Parse return null. For example, "P:8080" gives 8080.
                        response.ControlPort = Convert.ToInt32(portText, CultureInfo.InvariantCulture);
                    }
                    else if (line.StartsWith("ID:", StringComparison.Ordinal))
                    {
                        String instanceIdText = line.Substring(line.IndexOf("ID:", StringComparison.Ordinal) + "ID:".Length);
                        // A malformed GUID throws here, and the catch below then discards the
                        // whole response.
                        response.InstanceId = new Guid(instanceIdText);
                    }
                    else if (line.StartsWith("X:", StringComparison.Ordinal))
                    {
                        response.ActiveExtension = line.Substring(line.IndexOf("X:", StringComparison.Ordinal) + "X:".Length);
                    }
                    else if (line.StartsWith("S:", StringComparison.Ordinal))
                    {
                        response.SerialNumber = line.Substring(line.IndexOf("S:", StringComparison.Ordinal) + "S:".Length);
                    }
                    else if (line.StartsWith("LPR:", StringComparison.Ordinal))
                    {
                        String lprCameraList = line.Substring(line.IndexOf("LPR:", StringComparison.Ordinal) + "LPR:".Length);
                        // Empty entries are kept. "LPR:a||b" gives "a", "" and "b", and a bare
                        // "LPR:" adds a single empty name.
                        var lprCameraNames = lprCameraList.Split("|".ToCharArray());
                        response.m_lprCameraNames.AddRange(lprCameraNames);
                    }
                    else if (line.StartsWith("CON:", StringComparison.Ordinal))
                    {
                        String contextCameraList = line.Substring(line.IndexOf("CON:", StringComparison.Ordinal) + "CON:".Length);
                        var contextCameraNames = contextCameraList.Split("|".ToCharArray());
                        response.m_contextCameraNames.AddRange(contextCameraNames);
                    }
                    else if (line.StartsWith("TIR:", StringComparison.Ordinal))
                    {
                        String tireCameraList = line.Substring(line.IndexOf("TIR:", StringComparison.Ordinal) + "CON:".Length);
                        var tireCameraNames = tireCameraList.Split("|".ToCharArray());
                        response.m_tireCameraNames.AddRange(tireCameraNames);
                    }
                }

                // Tags missing from the reply leave their properties at default values, with null
                // for strings, and leave the camera lists empty.
                return response;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion Methods
    }
}
