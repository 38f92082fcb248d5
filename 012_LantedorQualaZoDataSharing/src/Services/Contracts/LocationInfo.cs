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
            // No location is sent as (0, 0), which cannot be told apart from a real point at the
            // origin once received.
            if (!location.HasValue)
            {
                return new LocationInfo
                {
                    X = 0,
                    Y = 0,
                };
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
            // Always returns a point; a location sent as (0, 0) for a missing value comes back as
            // a real point at the origin.
            return new Point2D(X, Y);
        }

        #endregion
    }
}
