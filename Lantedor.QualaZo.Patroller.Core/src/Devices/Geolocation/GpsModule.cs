using System;
using System.Globalization;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Geolocation
{
    /// <summary>
    /// Serial GPS submodule: reads the NMEA sentences of the receiver and reports each RMC
    /// position, with the satellite count of the latest GGA sentence.
    /// </summary>
    public sealed class GpsModule : SerialSubmodule, IGpsModule
    {
        private const double KilometersPerKnot = 1.852;

        private readonly GpsSettings m_settings;
        private int? m_satelliteCount;

        /// <summary>
        /// A GPS module without hardware: it never reports a position.
        /// </summary>
        public GpsModule()
            : base(SubmoduleType.Gps)
        {
        }

        public GpsModule(ISerialPort serialPort, GpsSettings settings)
            : base(serialPort, SubmoduleType.Gps)
        {
            m_settings = settings;
        }

        public Gps LastLocation { get; private set; }

        public event EventHandler<GpsEventArgs> LocationChanged;

        public override void Initialize()
        {
            if (m_settings != null)
            {
                base.Initialize();
            }
        }

        /// <summary>
        /// Sentences look like $TALKER,fields*hh. Complete sentences are queued; a partial one
        /// stays in the buffer until its checksum arrives.
        /// </summary>
        protected override void OnBufferChanged(ref string buffer)
        {
            while (true)
            {
                var start = buffer.IndexOf('$');
                if (start < 0)
                {
                    buffer = string.Empty;
                    return;
                }

                var star = buffer.IndexOf('*', start);
                if (star < 0 || buffer.Length < star + 3)
                {
                    buffer = buffer.Substring(start);
                    return;
                }

                var sentence = buffer.Substring(start + 1, star - start - 1);
                var checksum = buffer.Substring(star + 1, 2);
                buffer = buffer.Substring(star + 3);

                if (IsChecksumValid(sentence, checksum))
                {
                    QueueParsedMessages(sentence);
                }
                else
                {
                    Tracer.TraceWarning("Invalid NMEA checksum: {0}*{1}", sentence, checksum);
                }
            }
        }

        protected override void ProcessParsedMessage(string message)
        {
            var fields = message.Split(',');
            if (fields[0].Length < 5)
            {
                return;
            }

            switch (fields[0].Substring(2))
            {
                case "GGA":
                    if (fields.Length > 7 && int.TryParse(fields[7], NumberStyles.Integer, CultureInfo.InvariantCulture, out var satellites))
                    {
                        m_satelliteCount = satellites;
                    }
                    break;

                case "RMC":
                    if (fields.Length > 8)
                    {
                        var location = new Gps(
                            DateTime.Now,
                            fields[2] == "A",
                            ParseCoordinate(fields[3], fields[4], "S"),
                            ParseCoordinate(fields[5], fields[6], "W"),
                            ParseDouble(fields[7]) * KilometersPerKnot,
                            ParseDouble(fields[8]),
                            m_satelliteCount);
                        LastLocation = location;
                        LocationChanged?.Invoke(this, new GpsEventArgs(location));
                    }
                    break;
            }
        }

        private static bool IsChecksumValid(string sentence, string checksum)
        {
            var sum = 0;
            foreach (var c in sentence)
            {
                sum ^= c;
            }

            return int.TryParse(checksum, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var expected) && sum == expected;
        }

        private static double ParseDouble(string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0;
        }

        /// <summary>
        /// NMEA coordinates are (d)ddmm.mmmm with a hemisphere letter.
        /// </summary>
        private static double ParseCoordinate(string value, string hemisphere, string negativeHemisphere)
        {
            var raw = ParseDouble(value);
            var degrees = System.Math.Floor(raw / 100);
            var result = degrees + (raw - degrees * 100) / 60;
            return hemisphere == negativeHemisphere ? -result : result;
        }
    }
}
