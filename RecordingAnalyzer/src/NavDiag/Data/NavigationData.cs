/*
 * Holds one navigation fix as parsed from a recording: the time as text, position, speed and
 * heading as nullable doubles, and state and count fields as nullable unsigned ints.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class NavigationData
    {
        public NavigationData()
        {
        }

        /// <summary>
        /// The time is kept as the raw string and is not parsed into a date here.
        /// </summary>
        public String NavTime { get; set; }
        public Double? Longitude { get; set; }
        public Double? Latitude { get; set; }
        public Double? Altitude { get; set; }
        public Double? Speed { get; set; }
        public Double? Heading { get; set; }
        public UInt32? Distance { get; set; }
        public UInt32? Direction { get; set; }
        public UInt32? IgnitionState { get; set; }
        public UInt32? MobilityState { get; set; }
        public UInt32? FixType { get; set; }
        public UInt32? NumberSV { get; set; }
        public UInt32? NavState { get; set; }
    }
}
