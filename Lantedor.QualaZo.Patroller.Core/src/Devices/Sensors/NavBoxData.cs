/*
 * Turns one text navigation record into a NavBoxData. Parse handles only the "v1" format, which
 * ParseV1 splits with NavBoxParseHelper.ToOrderedList and then converts in a fixed field order,
 * using the helper's extension methods for enums and flags. At least 13 fields are required; any
 * further fields are joined back into DiagnosticBlob. A record that is too short, that throws
 * while converting, or that has another version yields an instance flagged as default. RawData
 * always carries the input text.
 */
namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Common.Entities.Navigation;
    using Common.Helpers;

    public class NavBoxData
    {
        private static readonly NavBoxData Default = new NavBoxData();

        private bool isDefault;

        /// <summary>
        /// True for the instances Parse builds when no record could be read, so callers can tell an
        /// empty result from a parsed one.
        /// </summary>
        public bool IsDefault { get { return isDefault || Equals(Default); } }
        public double Altitude { get; set; }
        /// <summary>
        /// Fields beyond the thirteenth, joined back with FieldsDelimiter; empty when the record
        /// has exactly 13 fields.
        /// </summary>
        public string DiagnosticBlob { get; set; }
        public Direction Direction { get; set; }
        public long Distance { get; set; }
        public FixQuality FixQuality { get; set; }
        public float Heading { get; set; }
        public bool IgnitionState { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool MobilityState { get; set; }
        public int NumberOfSatellitesInView { get; set; }
        public string RawData { get; set; }
        public float Speed { get; set; }
        public NavigationState State { get; set; }
        public DateTime TimeUtc { get; set; }

        /// <summary>
        /// With version "v1", a null data throws from ToOrderedList, because that call sits outside
        /// ParseV1's try block; with any other version the data is not read at all.
        /// </summary>
        public static NavBoxData Parse(string data, string version)
        {
            var navBoxData = default(NavBoxData);
            if (version == "v1")
            {
                navBoxData = ParseV1(data);
            }

            // A failed or unknown-version parse returns a new instance marked as default, so
            // each call keeps its own RawData and IsDefault holds for it.
            navBoxData = navBoxData ?? new NavBoxData { isDefault = true };
            navBoxData.RawData = data;
            return navBoxData;
        }

        private static NavBoxData ParseV1(string data)
        {
            var fields = NavBoxParseHelper.ToOrderedList(data);

            //Expected fields
            //  1. Time UTC
            //  2. Longitude
            //  3. Latitude
            //  4. Altitude
            //  5. Speed
            //  6. Heading
            //  7. Distance
            //  8. Direction
            //  9. Ignition State
            //  10. Mobility State
            //  11. Fix Quality
            //  12. Number of satellites
            //  13. State
            //
            //  14. Diagnostics blob : Optional
            if (fields.Count < 13)
            {
                return null;
            }

            var navBoxData = new NavBoxData();
            try
            {
                var i = 0;

                navBoxData.TimeUtc = DateTime.MinValue;
                // "HH:mm:ss.ff" is 11 characters long, so a shorter or empty field leaves TimeUtc
                // at MinValue instead of failing the whole record.
                if (fields[i].Length >= 11)
                {
                    // The formats hold only a time of day, so .NET fills in the current date.
                    // AssumeUniversal makes the result local time, and ToUniversalTime converts it
                    // back; for example, "12:30:05.25" becomes 12:30:05.250 UTC today.
                    navBoxData.TimeUtc = DateTime.ParseExact(fields[i], new[] { "HH:mm:ss.ff", "HH:mm:ss.fff" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();
                }
                i++;
                navBoxData.Longitude = fields[i++].ToDouble();
                navBoxData.Latitude = fields[i++].ToDouble();
                navBoxData.Altitude = fields[i++].ToDouble();
                navBoxData.Speed = fields[i++].ToFloat();
                navBoxData.Heading = fields[i++].ToFloat();
                navBoxData.Distance = fields[i++].ToInt();
                navBoxData.Direction = fields[i++].ToDirection();
                navBoxData.IgnitionState = fields[i++].ToByte() != 0;
                navBoxData.MobilityState = fields[i++].ToByte() != 0;
                navBoxData.FixQuality = fields[i++].ToFixQuality();
                navBoxData.NumberOfSatellitesInView = fields[i++].ToInt();
                navBoxData.State = fields[i++].ToState();

                // The extra fields are rejoined with the delimiter so the blob keeps its original
                // text: fields "x" and "y" become "x;y".
                var diagnosticBlob = new StringBuilder();
                while (i < fields.Count)
                {
                    if (diagnosticBlob.Length > 0)
                    {
                        diagnosticBlob.Append(NavBoxParseHelper.FieldsDelimiter);
                    }
                    diagnosticBlob.Append(fields[i++]);
                }
                navBoxData.DiagnosticBlob = diagnosticBlob.ToString();
            }
            catch (Exception)
            {
                //Any complain about a field format will lead to the entire data to be dropped.
                return null;
            }

            return navBoxData;
        }
    }

    internal static class NavBoxParseHelper
    {
        /// <summary>
        /// Split treats each character of these strings as a separate delimiter. ToOrderedList
        /// strips exactly one trailing character, so FieldsDelimiter must stay one character long.
        /// </summary>
        public static string FieldsDelimiter = ";";
        public static string KeyValueDelimiter = ":";

        /// <summary>
        /// Keeps only the entries that split into exactly two non-empty parts. For "a:1;b;c:2:3"
        /// the result is {a:1}. A repeated key makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> ToDictionary(string data)
        {
            var result = new Dictionary<string, string>();
            var kvpStrings = data.Split(FieldsDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var kvpString in kvpStrings)
            {
                var kvpField = kvpString.Split(KeyValueDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (kvpField.Length == 2)
                {
                    result.Add(kvpField[0], kvpField[1]);
                }
            }
            return result;
        }

        public static List<string> ToOrderedList(string data)
        {
            // "\\r\\n" is the four-character escaped text, not a real line break; each occurrence
            // becomes a field delimiter.
            var fieldsString = data.Trim().Replace("\\r\\n", FieldsDelimiter);
            if (data.EndsWith("\\r\\n"))
            {
                // Drops the delimiter that the trailing sequence became, so "a;b\\r\\n" gives
                // ["a","b"] rather than an extra empty field.
                fieldsString = fieldsString.Substring(0, fieldsString.Length - 1);
            }
            var fields = fieldsString.Split(FieldsDelimiter.ToCharArray());
            return fields.ToList();
        }

        public static Direction ToDirection(this string value)
        {
            var direction = NumericConverter.ToInt(value);

            //Genesis2 and Genesis3 have different values for reverse (-1 or 255). Treat both the same.
            if (direction == -1 || direction == 255)
            {
                return Direction.Reverse;
            }

            if (direction == 1)
            {
                return Direction.Forward;
            }

            // Zero and every value other than -1, 1 and 255 map here.
            return Direction.Unknown;
        }

        public static FixQuality ToFixQuality(this string value)
        {
            // Device codes 2 and 5 map to GpsFix, 3 and 6 to DgpsFix, 1 to Init, and 4 to RtkFix;
            // 0 and any other value give Unknown.
            var fixQuality = NumericConverter.ToByte(value);
            if (fixQuality == 1) return FixQuality.Init;
            if (fixQuality == 2 || fixQuality == 5) return FixQuality.GpsFix;
            if (fixQuality == 3 || fixQuality == 6) return FixQuality.DgpsFix;
            if (fixQuality == 4) return FixQuality.RtkFix;

            return FixQuality.Unknown;
        }

        public static NavigationState ToState(this string value)
        {
            var state = NumericConverter.ToInt(value);
            // The cast does not check the range, so a number with no named NavigationState member
            // passes through as an unnamed enum value.
            return (NavigationState)(state);
        }

        internal static SetupState ToSetupState(this string value)
        {
            var state = NumericConverter.ToByte(value);
            return (SetupState)(state);
        }

        internal static SetupInstruction ToSetupInstruction(this string value)
        {
            var instruction = NumericConverter.ToByte(value);
            return (SetupInstruction)(instruction);
        }

        internal static SetupOutcome ToSetupOutcome(this string value)
        {
            var outcome = NumericConverter.ToInt(value);
            return (SetupOutcome)(outcome);
        }

        internal static GpsSensorCalibration ToSetupSensorState(this string value)
        {
            var sensorState = NumericConverter.ToInt(value);
            return new GpsSensorCalibration(sensorState);
        }
    }
}
