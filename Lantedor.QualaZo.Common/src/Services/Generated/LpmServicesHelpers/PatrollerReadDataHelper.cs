/*
 * Reads and writes PatrollerReadData. The ReadData fields are handled first through
 * ReadDataHelper, then come the patroller-specific ids, flags, address, camera orientation,
 * optional image and a nested PositionData. HitDataHelper uses these methods for Read1 and Read2,
 * so the read and write sides must keep an identical field order.
 */
using System.IO;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helpers class for Platform owned code PatrollerReadData that extend ReadData from generated proxy: PatrollerReadData.cs
    /// </summary>
    public static class PatrollerReadDataHelper
    {
        /// <summary>
        /// Decode a PatrollerReadData from a stream
        /// </summary>
        public static void Deserialize(this PatrollerReadData patrollerReadData, BinaryReader stream)
        {
            // The base fields come first. Moving this call would shift every later field on the
            // wire.
            ReadDataHelper.Deserialize(patrollerReadData, stream);
            patrollerReadData.UserId = stream.DeserializeGuid();
            patrollerReadData.RuleId = stream.DeserializeGuid();
            patrollerReadData.LotId = stream.DeserializeGuid();
            patrollerReadData.PermitId = stream.DeserializeGuid();
            patrollerReadData.IsManualEntry = stream.DeserializeBoolean();
            patrollerReadData.IsProtected = stream.DeserializeBoolean();
            patrollerReadData.CivicNumber = stream.DeserializeInt32();
            patrollerReadData.StreetName = stream.DeserializeString();
            patrollerReadData.CameraOrientation = (CameraOrientationType)stream.DeserializeInt32();
            patrollerReadData.OverviewOrTireImage = stream.DeserializeByteArray();
            // An empty array read back becomes null, so callers see null both when no image was
            // sent and when a zero-length one was.
            if (patrollerReadData.OverviewOrTireImage.Length == 0)
            {
                patrollerReadData.OverviewOrTireImage = null;
            }
            // PositionData is always replaced with a new instance before reading, so any previous
            // value is discarded.
            patrollerReadData.PositionData = new PositionData();
            patrollerReadData.PositionData.Deserialize(stream);
        }

        /// <summary>
        /// Encode the current data into a stream
        /// </summary>
        public static void Serialize(this PatrollerReadData patrollerReadData, BinaryWriter stream)
        {
            ReadDataHelper.Serialize(patrollerReadData, stream);
            stream.SerializeGuid(patrollerReadData.UserId);
            stream.SerializeGuid(patrollerReadData.RuleId);
            stream.SerializeGuid(patrollerReadData.LotId);
            stream.SerializeGuid(patrollerReadData.PermitId);
            stream.SerializeBoolean(patrollerReadData.IsManualEntry);
            stream.SerializeBoolean(patrollerReadData.IsProtected);
            stream.SerializeInt32(patrollerReadData.CivicNumber);
            stream.SerializeString(patrollerReadData.StreetName);
            stream.SerializeInt32((int)patrollerReadData.CameraOrientation);
            stream.SerializeByteArray(patrollerReadData.OverviewOrTireImage);
            // A null PositionData is replaced on the object itself before writing. Serialize
            // therefore changes its argument, writing default position values so the reader's
            // PositionData read stays aligned.
            patrollerReadData.PositionData = patrollerReadData.PositionData ?? new PositionData();
            patrollerReadData.PositionData.Serialize(stream);
        }
    }
}
