/*
 * Holds the firmware identification sent by the navigation box. Parse reads a key/value payload
 * through NavBoxParseHelper.ToDictionary and copies recognised keys into the matching properties,
 * ignoring any others. Every property starts as an empty string, so a missing key simply stays
 * empty. Any exception during parsing is swallowed, and the fields filled before it are kept.
 */
namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavBoxVersion
    {
        /// <summary>
        /// The switch below matches these keys exactly and case-sensitively, including the embedded
        /// spaces.
        /// </summary>
        private const string ApiField = "api";
        private const string AssemblyIdField = "assy id";
        private const string BoardIdField = "board id";
        private const string BuiltOnField = "built on";
        private const string FirmwareField = "firmware";

        public string Api { get; private set; }

        public string AssemblyId { get; private set; }

        public string BoardId { get; private set; }

        public string BuiltOn { get; private set; }

        public string Firmware { get; private set; }

        public NavBoxVersion()
        {
            Api = string.Empty;
            AssemblyId = string.Empty;
            BoardId = string.Empty;
            BuiltOn = string.Empty;
            Firmware = string.Empty;
        }

        public static NavBoxVersion Parse(string data)
        {
            var version = new NavBoxVersion();
            try
            {
                var dictionary = NavBoxParseHelper.ToDictionary(data);
                foreach (var keyValuePair in dictionary)
                {
                    switch (keyValuePair.Key)
                    {
                        case ApiField:
                            version.Api = keyValuePair.Value;
                            break;
                        case AssemblyIdField:
                            version.AssemblyId = keyValuePair.Value;
                            break;
                        case BoardIdField:
                            version.BoardId = keyValuePair.Value;
                            break;
                        case BuiltOnField:
                            version.BuiltOn = keyValuePair.Value;
                            break;
                        case FirmwareField:
                            version.Firmware = keyValuePair.Value;
                            break;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // An instance is always returned, never null, even when parsing failed part way.
            return version;
        }
    }
}
