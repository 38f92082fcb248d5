using System.Runtime.Serialization;

using Lantedor.Geometry;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Location information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class LocationInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public double X { get; set; }

        [DataMember(IsRequired = true)]
        public double Y { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Converts a Point2D object to this class.
        /// </summary>
        /// <param name="location">The Point2D object.</param>
        /// <returns></returns>
        public static LocationInfo BuildFromPoint2D(Point2D? location)
        {
            // No location is sent as no location, so it is not taken for a real point at the
            // origin once received.
            if (!location.HasValue)
            {
                return null;
            }

            return new LocationInfo
            {
                X = location.Value.X,
                Y = location.Value.Y,
            };
        }
        /// <summary>
        /// Converts this class to a Point2D object.
        /// </summary>
        /// <returns></returns>
        public Point2D ToPoint2D()
        {
            // Always returns a point; a missing location is sent as no LocationInfo at all.
            return new Point2D(X, Y);
        }

        #endregion
    }
}
