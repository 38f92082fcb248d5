/*
 * A map position that an option holds (the map's initial position): latitude and longitude, empty
 * when both are zero, written to its setting as "latitude,longitude" in invariant text.
 */
using System.Globalization;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Module
{
    public sealed class XmlSerializableCoordinate
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool IsEmpty => Latitude == 0 && Longitude == 0;

        public Coordinate ToCoordinate() => new Coordinate(Latitude, Longitude);

        /// <summary>The position of "latitude,longitude"; empty for empty text.</summary>
        public static XmlSerializableCoordinate Parse(string text)
        {
            var parts = string.IsNullOrEmpty(text) ? new[] { "0", "0" } : text.Split(',');
            return new XmlSerializableCoordinate
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
            };
        }

        public override string ToString() => Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture);
    }
}
