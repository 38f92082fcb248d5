/*
 * Builds NavDoP dilution-of-precision values from the navigation box, either from a versioned text
 * payload or from a binary payload. Both paths fill seven values in the same order (geometric,
 * position, time, vertical, horizontal, northing, easting) and divide the raw integers by 100. The
 * text path falls back to NavDoP.Default, while the binary path returns null on failure.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Helpers;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class NavDopExtension
    {
        public static NavDoP Parse(string data, string version)
        {
            NavDoP nav = null;
            if (version == "v1")
            {
                nav = ParseV1(data);
            }

            // Covers both an unknown version and a rejected v1 payload.
            nav = nav ?? NavDoP.Default;
            return nav;
        }

        private static NavDoP ParseV1(string data)
        {
            List<string> orderedData = NavBoxParseHelper.ToOrderedList(data);
            // At least seven fields are needed; any extra trailing fields are ignored.
            if (orderedData.Count < 7)
            {
                return null;
            }

            var dop = new NavDoP();
            var index = 0;
            try
            {
                // Raw values are in hundredths, so a field of "153" becomes 1.53.
                dop.GeometricDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.PositionDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.TimeDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.VerticalDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.HorizontalDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.NorthingDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
                dop.EastingDop = NumericConverter.ToDouble(orderedData[index++], 0) / 100;
            }
            catch (Exception)
            {
                return null;
            }
            return dop;
        }

        /// <summary>
        /// Needs at least 14 bytes: seven unsigned 16-bit values at offsets 0, 2, … 12.
        /// </summary>
        public static NavDoP ParseV1HnrDop(byte[] data)
        {
            var dop = new NavDoP();
            try
            {
                // A shorter or null array makes BitConverter throw, which becomes a null return.
                // The divisor 100.0 forces floating-point division, so a raw 250 gives 2.5.
                dop.GeometricDop = BitConverter.ToUInt16(data, 0) / 100.0;
                dop.PositionDop = BitConverter.ToUInt16(data, 2) / 100.0;
                dop.TimeDop = BitConverter.ToUInt16(data, 4) / 100.0;
                dop.VerticalDop = BitConverter.ToUInt16(data, 6) / 100.0;
                dop.HorizontalDop = BitConverter.ToUInt16(data, 8) / 100.0;
                dop.NorthingDop = BitConverter.ToUInt16(data, 10) / 100.0;
                dop.EastingDop = BitConverter.ToUInt16(data, 12) / 100.0;
            }
            catch (Exception)
            {
                return null;
            }

            return dop;
        }
    }
}
