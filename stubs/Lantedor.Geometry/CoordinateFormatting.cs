// Stand-in for the maker's Lantedor.Geometry coordinate formatting: a latitude/longitude written in
// degrees, minutes and seconds with the caller's cardinal letters. Does the work for real. Kept as
// an extension in the root namespace Lantedor, so that it reads like the instance method callers
// use from any Lantedor.* namespace, with or without a using of Lantedor.Geometry.
using System;
using System.Globalization;
using Lantedor.Geometry;

namespace Lantedor
{
    public static class CoordinateFormatting
    {
        /// <summary>
        /// Writes the coordinate as, for example, 45°30'15.00"N 73°34'12.00"W; the letters are the
        /// ones given, so they can be localized.
        /// </summary>
        public static string ToDegreeMinutesSeconds(this Coordinate coordinate, string north, string south, string east, string west)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}",
                ToDms(coordinate.Latitude, coordinate.Latitude < 0 ? south : north),
                ToDms(coordinate.Longitude, coordinate.Longitude < 0 ? west : east));
        }

        private static string ToDms(double angle, string cardinal)
        {
            var totalSeconds = Math.Round(Math.Abs(angle) * 3600.0, 2);
            var degrees = (int)(totalSeconds / 3600);
            var minutes = (int)((totalSeconds - degrees * 3600) / 60);
            var seconds = totalSeconds - degrees * 3600 - minutes * 60;
            return string.Format(CultureInfo.InvariantCulture, "{0}°{1:00}'{2:00.00}\"{3}", degrees, minutes, seconds, cardinal);
        }
    }
}
