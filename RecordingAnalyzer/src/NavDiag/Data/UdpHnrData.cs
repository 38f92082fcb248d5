/*
 * Holds one packet's navigation solution: a sequence number, time of week and time of day,
 * position, speed, headings, distance, motion flags and fix details. Unlike NavigationData, no
 * field is nullable, so an unset field reads as zero or false instead of missing.
 */
using System;

namespace RecordingAnalyzer.NavDiag.Data
{
    class UdpHnrData
    {
        public UdpHnrData()
        {
        }

        /// <summary>
        /// This is a 16-bit value, so it ranges from 0 to 65535.
        /// </summary>
        public ushort PktSequenceNumber { get; set; }
        public UInt32 iTOW { get; set; }
        public byte Hour { get; set; }
        public byte Minute { get; set; }
        public byte Second { get; set; }
        /// <summary>
        /// Nano is a signed int, so unlike the byte time fields beside it, it can hold negative
        /// values.
        /// </summary>
        public int Nano { get; set; }
        public Double Longitude { get; set; }
        public Double Latitude { get; set; }
        public Double Height { get; set; }
        public Double HeightMSL { get; set; }
        public int GroundSpeed { get; set; }
        public double HeadingMotion { get; set; }
        public double HeadingVehicle { get; set; }
        public uint Distance { get; set; }
        public Boolean IsReverse { get; set; }
        public Boolean IsIgnitionON { get; set; }
        public Boolean IsMobile { get; set; }
        public byte FixType { get; set; }
        public uint NumberSV { get; set; }
        public UInt16 NavState { get; set; }
    }
}
