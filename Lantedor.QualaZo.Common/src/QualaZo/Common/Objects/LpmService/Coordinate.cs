using System;
using System.Runtime.Serialization;

namespace QualaZo.Common.Objects.LpmService
{
    /// <summary>
    /// A geographic point exchanged with the server, longitude first.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Coordinate
    {
        public Coordinate(double longitude, double latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public double Latitude { get; set; }
    }
}
