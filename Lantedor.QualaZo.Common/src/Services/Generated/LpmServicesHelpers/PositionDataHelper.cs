using System.IO;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helper class for Platform owned code for PositionData that extend generated PositionData.
    /// </summary>
    public static class PositionDataHelper
    {
        /// <summary>
        /// Decode a PositionData from a stream
        /// </summary>
        public static void Deserialize(this PositionData positionData, BinaryReader stream)
        {
            // The order is fixed and must match Serialize: id, time, X, Y, heading, speed.
            positionData.PositionId = stream.DeserializeGuid();
            positionData.TimestampUtc = stream.DeserializeDateTime();
            positionData.X = stream.DeserializeDouble();
            positionData.Y = stream.DeserializeDouble();
            positionData.Heading = stream.DeserializeDouble();
            positionData.Speed = stream.DeserializeDouble();
        }

        /// <summary>
        /// Encode the current data into a stream
        /// </summary>
        public static void Serialize(this PositionData positionData, BinaryWriter stream)
        {
            // Six fixed fields with no presence flags or version marker.
            stream.SerializeGuid(positionData.PositionId);
            stream.SerializeDateTime(positionData.TimestampUtc);
            stream.SerializeDouble(positionData.X);
            stream.SerializeDouble(positionData.Y);
            stream.SerializeDouble(positionData.Heading);
            stream.SerializeDouble(positionData.Speed);
        }
    }
}
