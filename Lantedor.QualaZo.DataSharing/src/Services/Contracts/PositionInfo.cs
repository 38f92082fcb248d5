using System;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Position information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class PositionInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public HeadingInfo Heading { get; set; }

        [DataMember(IsRequired = true)]
        public LocationInfo Location { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime TimestampUtc { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Converts a Position object to this class.
        /// </summary>
        /// <param name="position">The Position object.</param>
        /// <returns></returns>
        public static PositionInfo BuildFromPosition(Position position)
        {
            if (position == null)
            {
                // A null position produces heading 0, no location and DateTime.MinValue;
                // the missing location maps back to a null position.
                return new PositionInfo
                {
                    Heading = HeadingInfo.FromHeading(new Heading(0)),
                    Location = null,
                    TimestampUtc = DateTime.MinValue
                };
            }

            return new PositionInfo
            {
                Heading = HeadingInfo.FromHeading(position.Heading),
                Location = LocationInfo.BuildFromPoint2D(position.Location),
                TimestampUtc = position.Timestamp.ToUniversalTime()
            };
        }

        /// <summary>
        /// Converts this class to a Position object.
        /// </summary>
        /// <returns></returns>
        public Position ToPosition()
        {
            // Only a missing Location maps back to null; Heading is then dereferenced directly and
            // must be present.
            if (Location == null)
            {
                return null;
            }

            var location = Location.ToPoint2D();
            var heading = Heading.ToHeading();
            // Local time is restored from the UTC value carried on the wire.
            var timestampLocal = TimestampUtc.ToLocalSQLCompatible();

            return new Position(location, heading)
            {
                Timestamp = timestampLocal
            };
        }

        #endregion
    }
}
