using System;
using System.IO;
using System.Runtime.Serialization;
using Lantedor.Serialization;
using System.Globalization;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// A 2D geographical coordinate system used to output location information
    /// instead of using a google specific object type.
    /// </summary>
    [DataContract]
    public sealed class Location
    {
        #region Public Properties

        /// <summary>
        /// The number associated with this civic address.
        /// </summary>
        [DataMember]
        public int CivicNumber { get; set; }

        /// <summary>
        /// The longitude position of the snapped point to a road's centerline.
        /// </summary>
        [DataMember]
        public double SnappedX { get; set; }

        /// <summary>
        /// The latitude position of the snapped point to a road's centerline.
        /// </summary>
        [DataMember]
        public double SnappedY { get; set; }

        /// <summary>
        /// The name of the street.
        /// </summary>
        [DataMember]
        public string StreetName { get; set; }

        /// <summary>
        /// Longitude (x) Position
        /// </summary>
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Latitude (y) Position
        /// </summary>
        [DataMember]
        public double Y { get; set; }
        #endregion

        /// <summary>
        /// Basic Constructor
        /// </summary>
        /// <param name="longitude">The longitude coordinate.</param>
        /// <param name="latitude">The latitude coordinate.</param>
        public Location(double longitude, double latitude)
        {
            // The snapped point starts equal to the raw point, so a location that was never
            // snapped to a road still carries usable SnappedX and SnappedY values.
            X = longitude;
            Y = latitude;
            SnappedX = longitude;
            SnappedY = latitude;
        }

        /// <summary>
        /// Builds a Location from a serialized BinaryReader.
        /// </summary>
        /// <param name="stream">Binary stream to deserialize.</param>
        /// <returns>A Location.</returns>
        public static Location Deserialize(BinaryReader stream)
        {
            // The argument order fixes the read order: longitude first, then latitude, then civic
            // number, then street name, then the snapped point. This must stay in step with
            // Serialize.
            return new Location(SerializationHelper.DeserializeDouble(stream), SerializationHelper.DeserializeDouble(stream))
            {
                CivicNumber = SerializationHelper.DeserializeInt32(stream),
                StreetName = SerializationHelper.DeserializeString(stream),
                SnappedX = SerializationHelper.DeserializeDouble(stream),
                SnappedY = SerializationHelper.DeserializeDouble(stream)
            };
        }

        /// <summary>
        /// Extract only the street name word. Removes info between parenthesis.
        /// </summary>
        /// <param name="streetName">The fullname of the street</param>
        /// <returns>The first word of the address</returns>
        public static string ExtractStreetName(string streetName)
        {
            if (string.IsNullOrEmpty(streetName))
                return string.Empty;

            // Only the text before the first '(' is kept. For example, "Main St (North)" becomes
            // "Main St " with its trailing space kept.
            int index = streetName.IndexOf('(');

            // An index of 0 means the string starts with '(', and -1 means there is no '('. In
            // both cases the whole string is returned unchanged.
            if (streetName.Length > index && index > 0)
            {
                return new string(streetName.ToCharArray(0, index));
            }

            return streetName;
        }

        #region Overrided methods
        /// <summary>
        /// Equality covers the raw and snapped coordinates, the civic number and the street name.
        /// Doubles are compared exactly, so two NaN coordinates never compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var location = obj as Location;
            if (location != null)
            {
                if (X != location.X)
                {
                    return false;
                }
                else if (Y != location.Y)
                {
                    return false;
                }
                else if (SnappedX != location.SnappedX)
                {
                    return false;
                }
                else if (SnappedY != location.SnappedY)
                {
                    return false;
                }
                else if (CivicNumber != location.CivicNumber)
                {
                    return false;
                }
                else if (!CompareObjects.CompareStringNullEmptySame(StreetName, location.StreetName, 255))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extract only the street name word. Removes info between parenthesis.
        /// </summary>
        public string ExtractStreetName()
        {
            return ExtractStreetName(StreetName);
        }

        public override int GetHashCode()
        {
            // The hash covers the raw and snapped coordinates and the civic number. The street
            // name is left out because Equals does not compare it exactly.
            unchecked
            {
                int hash = X.GetHashCode();
                hash = (hash * 397) ^ Y.GetHashCode();
                hash = (hash * 397) ^ SnappedX.GetHashCode();
                hash = (hash * 397) ^ SnappedY.GetHashCode();
                hash = (hash * 397) ^ CivicNumber;
                return hash;
            }
        }

        /// <summary>
        /// Serialize to a binary stream.
        /// </summary>
        /// <param name="stream">The stream to serialize this object in.</param>
        public void Serialize(BinaryWriter stream)
        {
            // X, Y, CivicNumber and StreetName are written, then SnappedX and SnappedY, so a round
            // trip gives back an equal location.
            SerializationHelper.SerializeDouble(stream, X);
            SerializationHelper.SerializeDouble(stream, Y);
            SerializationHelper.SerializeInt32(stream, CivicNumber);
            SerializationHelper.SerializeString(stream, StreetName);
            SerializationHelper.SerializeDouble(stream, SnappedX);
            SerializationHelper.SerializeDouble(stream, SnappedY);
        }

        /// <summary>
        /// Returns a Readable string representation of the Location object
        /// </summary>
        /// <returns>A string containing the latitude and logitude coordinates or the full address.</returns>
        public override string ToString()
        {
            // With no street name the coordinates are shown with latitude first, for example
            // "Lat:45.5, Long:-73.6". Otherwise it shows "civic number, street", and numbers
            // follow the current culture.
            return string.IsNullOrEmpty(StreetName)
                   ? string.Format(CultureInfo.CurrentCulture, "Lat:{0}, Long:{1}", Y, X)
                   : string.Format(CultureInfo.CurrentCulture, "{0} {1}", CivicNumber, StreetName);
        }
        #endregion
    }
}
