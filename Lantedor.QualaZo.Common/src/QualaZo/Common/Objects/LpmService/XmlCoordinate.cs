using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace QualaZo.Common.Objects.LpmService
{
    /// <summary>
    /// XmlCoordinate is a point with an X and Y coordinates where X is the longitude and Y the latitude.
    /// Serialization supported.
    /// </summary>
    [DataContract]
    public class XmlCoordinate : Coordinate
    {
        /// <summary>
        /// The "x" dimension: a horizontal position. 
        /// </summary>
        public Double X
        {
            get { return Longitude; }
        }

        /// <summary>
        /// The "y" dimension: vertical position.
        /// </summary>
        public Double Y
        {
            get { return Latitude; }
        }

        /// <summary>
        /// Constructor with no parameter.
        /// </summary>
        public XmlCoordinate()
            : base(0d, 0d)
        {
        }

        /// <summary>
        /// XmlCoordinate contructor
        /// </summary>
        /// <param name="x">longitude</param>
        /// <param name="y">latitude</param>
        public XmlCoordinate(Double x, Double y)
            : base(x, y)
        {
        }

        /// <summary>
        /// Deserializes a string to a coordinate OBJECT.
        /// </summary>
        /// <param name="value">A string representation of a point following the format "{-123.45}:{6789.012}"</param>
        /// <returns>An XmlCoordinate OBJECT</returns>
        public static XmlCoordinate Deserialize(string value)
        {
            // Splitting on ":" with empty entries removed means "1.5::2" still yields two parts,
            // but input with fewer than two parts throws IndexOutOfRangeException, and any parts
            // beyond the second are ignored.
            var split = value.Split(new[] {":"}, StringSplitOptions.RemoveEmptyEntries);
            // Invariant culture keeps "." as the decimal separator so text written by Serialize
            // parses back on machines with any regional setting; Double.Parse throws on malformed
            // numbers.
            var x = Double.Parse(split[0], CultureInfo.InvariantCulture);
            var y = Double.Parse(split[1], CultureInfo.InvariantCulture);

            return new XmlCoordinate(x, y);
        }

        /// <summary>
        /// new definition because we must in order to get a new GetHashCode()
        /// </summary>
        public override bool Equals(object obj)
        {
            var c = obj as XmlCoordinate;
            // Exact double comparison: values that differ only by rounding are unequal, and a
            // subclass instance can compare equal because "as" accepts derived types.
            return c != null && c.X == X && c.Y == Y;
        }

        /// <summary>
        /// generate Hash code
        /// </summary>
        public override int GetHashCode()
        {
            // XOR makes (x, y) and (y, x) hash alike, so swapped points collide; equal points
            // still always hash alike.
            return (X.GetHashCode() ^ Y.GetHashCode());
        }

        /// <summary>
        /// Serialize into a string the current coordinate OBJECT.
        /// </summary>
        /// <returns>A string following the format "{-123.45}:{6789.012}"</returns>
        public string Serialize()
        {
            // "-123.45:6789.012" round-trips through Deserialize since both sides use invariant
            // culture.
            return string.Format("{0}:{1}", X.ToString(CultureInfo.InvariantCulture),
                Y.ToString(CultureInfo.InvariantCulture));
        }
    }
}
