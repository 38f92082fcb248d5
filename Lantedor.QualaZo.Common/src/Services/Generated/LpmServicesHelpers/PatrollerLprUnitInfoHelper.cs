/*
 * Reads and writes one PatrollerLprUnitInfo as a camera count, then name and orientation pairs,
 * then the software and firmware version strings. PatrollerInfoHelper calls these once per unit
 * inside its own stream, so each method must consume exactly the bytes the other produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    /// <summary>
    /// Helper class for Platform owned code PatrollerLprUnitInfo that extends the generated PatrollerLprUnitInfo
    /// </summary>
    public static class PatrollerLprUnitInfoHelper
    {
        public static PatrollerLprUnitInfo Deserialize(BinaryReader stream)
        {
            var lprUnitInfo = new PatrollerLprUnitInfo
            {
                LprCamerasOrientations = new Dictionary<string, CameraOrientationType>()
            };

            var cameraCount = stream.DeserializeInt32();
            for (int i = 0; i < cameraCount; i++)
            {
                var cameraName = stream.DeserializeString();
                var orientationType = (CameraOrientationType)stream.DeserializeInt32();

                // Dictionary.Add throws on a repeated camera name, so a stream listing the same
                // name twice fails here. The orientation integer is cast without a range check.
                lprUnitInfo.LprCamerasOrientations.Add(cameraName, orientationType);
            }

            lprUnitInfo.SoftwareVersion = stream.DeserializeString();
            lprUnitInfo.FirmawareVersion = stream.DeserializeString();
            return lprUnitInfo;
        }

        public static void Serialize(this PatrollerLprUnitInfo patrollerLprUnitInfo, BinaryWriter stream)
        {
            // A null map is written as count 0 and read back as an empty dictionary, not null.
            stream.SerializeInt32(patrollerLprUnitInfo.LprCamerasOrientations == null ? 0 : patrollerLprUnitInfo.LprCamerasOrientations.Count);
            if (patrollerLprUnitInfo.LprCamerasOrientations != null)
            {
                foreach (var cameraOrientation in patrollerLprUnitInfo.LprCamerasOrientations)
                {
                    stream.SerializeString(cameraOrientation.Key);
                    stream.SerializeInt32((int)cameraOrientation.Value);
                }
            }

            stream.SerializeString(patrollerLprUnitInfo.SoftwareVersion);
            stream.SerializeString(patrollerLprUnitInfo.FirmawareVersion);
        }
    }
}
